using Inspector;

namespace Cameraman
{
	/// <summary>
	/// A step of a camera context: changes the camera transform it is given.
	/// </summary>
	public class CameraPositioner : ComponentMonoBehaviour
	{
		/// <summary>
		/// Called when the context is entered.
		/// </summary>
		public virtual void Init()
		{
		}

		public virtual CameraTransform Process(CameraTransform transform)
		{
			return transform;
		}
	}
}
