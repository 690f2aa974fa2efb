using System;
using UnityEngine;

namespace Logic
{
	/// <summary>
	/// Who a logic action acts on.
	/// </summary>
	[Serializable]
	public class LogicActor
	{
		[SerializeField]
		private GameObject instance;

		public virtual GameObject Instance
		{
			get { return instance; }
			set { instance = value; }
		}
	}
}
