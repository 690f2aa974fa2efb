using System;
using System.Collections.Generic;
using UnityEngine;

namespace Cameraman
{
	/// <summary>
	/// A way of placing the camera: its own position and rotation (Euler angles), changed by the
	/// positioners in order.
	/// </summary>
	[Serializable]
	public class CameraContext
	{
		public Vector3 position;
		public Vector3 rotation;
		public List<CameraPositioner> positioners = new List<CameraPositioner>();

		public void Init()
		{
			for (int i = 0; i < positioners.Count; i++)
			{
				positioners[i].Init();
			}
		}

		public CameraTransform Evaluate()
		{
			return Process(new CameraTransform(position, Quaternion.Euler(rotation)));
		}

		public CameraTransform Process(CameraTransform transform)
		{
			for (int i = 0; i < positioners.Count; i++)
			{
				transform = positioners[i].Process(transform);
			}
			return transform;
		}
	}
}
