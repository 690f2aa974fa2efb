// Stand-in for Unity's UnityEngine.EventSystems.EventSystem (no input modules: handlers are called directly).
namespace UnityEngine.EventSystems
{
	public class EventSystem : UIBehaviour
	{
		static EventSystem s_Current;

		public static EventSystem current
		{
			get { return s_Current != null ? s_Current : null; }
			set { s_Current = value; }
		}

		protected override void OnEnable()
		{
			if (s_Current == null)
			{
				s_Current = this;
			}
		}

		protected override void OnDisable()
		{
			if (s_Current == this)
			{
				s_Current = null;
			}
		}
	}
}
