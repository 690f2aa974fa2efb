// Stand-in for Unity's UnityEngine.UI.GridLayoutGroup.
namespace UnityEngine.UI
{
	public class GridLayoutGroup : LayoutGroup
	{
	}
}
