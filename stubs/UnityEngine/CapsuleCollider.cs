// Stand-in for Unity's UnityEngine.CapsuleCollider.
namespace UnityEngine
{
	public class CapsuleCollider : Collider
	{
		[SerializeField]
		Vector3 m_Center;
		[SerializeField]
		float m_Radius = 0.5f;
		[SerializeField]
		float m_Height = 2f;
		[SerializeField]
		int m_Direction = 1;

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public float radius { get { return m_Radius; } set { m_Radius = value; } }
		public float height { get { return m_Height; } set { m_Height = value; } }
		/// <summary>0, 1, 2: the X, Y or Z axis.</summary>
		public int direction { get { return m_Direction; } set { m_Direction = value; } }
	}
}
