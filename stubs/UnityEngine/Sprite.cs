// Stand-in for Unity's UnityEngine.Sprite.
namespace UnityEngine
{
	public class Sprite : Object
	{
		[SerializeField]
		Texture2D m_Texture;
		[SerializeField]
		Rect m_Rect;

		public Texture2D texture { get { return m_Texture; } }
		public Rect rect { get { return m_Rect; } }
	}
}
