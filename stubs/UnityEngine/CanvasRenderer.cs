// Stand-in for Unity's UnityEngine.CanvasRenderer: keeps the colour a Graphic's cross-fades set.
namespace UnityEngine
{
	public class CanvasRenderer : Component
	{
		Color m_Color = Color.white;

		public Color GetColor() { return m_Color; }
		public void SetColor(Color color) { m_Color = color; }
	}
}
