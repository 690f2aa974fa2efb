// Stand-in for Unity's UnityEngine.Collider: no physics world; a shape with math here (a capsule) answers a ray.
namespace UnityEngine
{
	public class Collider : Component
	{
		[SerializeField]
		bool m_Enabled = true;

		public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

		/// <summary>Whether the ray meets this collider within maxDistance; a shape without math here is never hit.</summary>
		public virtual bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			return false;
		}
	}
}
