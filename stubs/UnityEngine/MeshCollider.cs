// Stand-in for Unity's UnityEngine.MeshCollider.
namespace UnityEngine
{
	/// <summary>
	/// Only stores the mesh, while Unity also builds the collider's shape from it.
	/// </summary>
	public class MeshCollider : Collider
	{
		[SerializeField]
		Mesh m_Mesh;

		public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }
	}
}
