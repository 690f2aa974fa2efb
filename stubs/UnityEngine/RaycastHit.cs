// Stand-in for Unity's UnityEngine.RaycastHit: where a ray met a collider.
namespace UnityEngine
{
	public struct RaycastHit
	{
		public float distance { get; set; }
	}
}
