/*
 * Base for data attached to spline nodes, with an overridable per-node Draw hook.
 */
using UnityEngine;
using Inspector;

namespace Pathing
{
	[AdvancedInspector]
	public abstract class SplineData : ComponentMonoBehaviour
	{
		public virtual void Draw(Spline.Node node) {}
	}

}
