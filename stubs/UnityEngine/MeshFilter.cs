// Stand-in for Unity's UnityEngine.MeshFilter.
namespace UnityEngine
{
	/// <summary>
	/// Has only sharedMesh, without Unity's mesh property, which copies the shared mesh.
	/// </summary>
	public class MeshFilter : Component
	{
		[SerializeField]
		Mesh m_Mesh;

		public Mesh sharedMesh { get { return m_Mesh; } set { m_Mesh = value; } }
	}
}
