// Stand-in for Unity's UnityEngine.Behaviour: a component that can be enabled and disabled.
using System;

namespace UnityEngine
{
	public class Behaviour : Component
	{
		[NonSerialized]
		internal bool enabledFlag = true, awoken, onEnableCalled;
		[NonSerialized]
		internal int createdFrame;

		public bool enabled
		{
			get { return enabledFlag; }
			set
			{
				if (enabledFlag != value)
				{
					enabledFlag = value;
					EngineHost.EnabledChanged(this);
				}
			}
		}

		public bool isActiveAndEnabled { get { return enabledFlag && go.activeInHierarchy; } }
	}
}
