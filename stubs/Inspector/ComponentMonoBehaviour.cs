// Stands in for the Advanced Inspector editor plug-in's ComponentMonoBehaviour (a MonoBehaviour
// owned by another component; the ownership only matters to the editor).
using UnityEngine;

namespace Inspector
{
	public abstract class ComponentMonoBehaviour : MonoBehaviour
	{
	}
}
