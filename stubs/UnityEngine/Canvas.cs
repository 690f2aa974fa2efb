// Stand-in for Unity's UnityEngine.Canvas: nothing is laid out or drawn.
namespace UnityEngine
{
	[RequireComponent(typeof(RectTransform))]
	public class Canvas : Behaviour
	{
		public static void ForceUpdateCanvases() { }
	}
}
