// Stand-in for Unity's UnityEngine.LayerMask.
namespace UnityEngine
{
	public struct LayerMask
	{
		public int value { get; set; }
	}
}
