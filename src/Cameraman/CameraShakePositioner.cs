using UnityEngine;

namespace Cameraman
{
	/// <summary>
	/// Moves the camera by a random offset of up to the amplitude on each axis, anew every frame.
	/// </summary>
	public class CameraShakePositioner : CameraPositioner
	{
		public float amplitude = 0.2f;

		public override CameraTransform Process(CameraTransform transform)
		{
			Vector3 offset = new Vector3(Random.Range(-amplitude, amplitude), Random.Range(-amplitude, amplitude), Random.Range(-amplitude, amplitude));
			return new CameraTransform(transform.position + offset, transform.rotation);
		}
	}
}
