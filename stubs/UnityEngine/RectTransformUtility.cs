// Stand-in for Unity's UnityEngine.RectTransformUtility.
namespace UnityEngine
{
	public sealed class RectTransformUtility
	{
		/// <summary>Without a camera (overlay canvas) world and screen positions are the same.</summary>
		public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
		{
			return cam == null ? new Vector2(worldPoint.x, worldPoint.y) : (Vector2)cam.WorldToScreenPoint(worldPoint);
		}
	}
}
