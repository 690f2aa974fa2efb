// Stand-in for Unity's UnityEngine.ScriptableObject: a data asset, with Awake/OnEnable when it comes into being.
using System;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject so = (ScriptableObject)Serializer.New(type);
			so.name = "";
			Serializer.FillPlaceholders(so);
			so.Wake();
			return so;
		}

		/// <summary>Awake and OnEnable; what they create belongs to the world, even while a prefab or scene is being built.</summary>
		internal void Wake()
		{
			int building = EngineHost.building, defer = EngineHost.defer;
			EngineHost.building = EngineHost.defer = 0;
			try
			{
				Messages.Send(this, "Awake");
				Messages.Send(this, "OnEnable");
			}
			finally
			{
				EngineHost.building = building;
				EngineHost.defer = defer;
			}
		}

		internal override void DestroyNow()
		{
			Messages.Send(this, "OnDisable");
			Messages.Send(this, "OnDestroy");
			destroyed = true;
		}
	}
}
