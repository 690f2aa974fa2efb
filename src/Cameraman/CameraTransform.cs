/*
 * Holds a camera pose as a position and a rotation, and blends two poses: the position in a
 * straight line, the rotation along the sphere.
 */
using UnityEngine;

namespace Cameraman
{
	/// <summary>
	/// Where the camera is and where it looks.
	/// </summary>
	public class CameraTransform
	{
		public Vector3 position;
		public Quaternion rotation;

		public CameraTransform(Vector3 position, Quaternion rotation)
		{
			this.position = position;
			this.rotation = rotation;
		}

		public static CameraTransform Lerp(CameraTransform from, CameraTransform to, float t)
		{
			// Both blends clamp t to 0..1, so t = 0.5 gives the halfway pose and t = 2 gives the
			// pose of to.
			return new CameraTransform(Vector3.Lerp(from.position, to.position, t), Quaternion.Slerp(from.rotation, to.rotation, t));
		}
	}
}
