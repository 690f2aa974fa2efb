// Stand-in for Unity's UnityEngine.Sprite.
namespace UnityEngine
{
	public class Sprite : Object
	{
	}
}
