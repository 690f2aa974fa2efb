// Stand-in for Unity's UnityEngine.LineRenderer: keeps its points.
namespace UnityEngine
{
	/// <summary>
	/// Only stores the points and draws nothing, unlike Unity, which renders the line.
	/// </summary>
	public class LineRenderer : Renderer
	{
		[SerializeField]
		Vector3[] m_Positions = { Vector3.zero, Vector3.forward };
		[SerializeField]
		bool m_UseWorldSpace = true;

		public bool useWorldSpace { get { return m_UseWorldSpace; } set { m_UseWorldSpace = value; } }

		public void SetPosition(int index, Vector3 position)
		{
			m_Positions = (Vector3[])m_Positions.Clone();
			m_Positions[index] = position;
		}
	}
}
