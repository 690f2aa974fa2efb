using Inspector;
using UnityEngine;

namespace Cameraman
{
	/// <summary>
	/// Something the camera follows; by default this object's own transform.
	/// </summary>
	public class CameraTarget : ComponentMonoBehaviour
	{
		public virtual Vector3 GetPosition()
		{
			return transform.position;
		}

		public virtual Quaternion GetOrientation()
		{
			return transform.rotation;
		}
	}
}
