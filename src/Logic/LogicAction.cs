using Inspector;

namespace Logic
{
	/// <summary>
	/// One step of a scripted sequence, run on its Actor: Init once, Enable when the step starts, then
	/// Play every frame until it returns true.
	/// </summary>
	public abstract class LogicAction : ComponentMonoBehaviour
	{
		public LogicActor Actor;

		public virtual void Init()
		{
		}

		public virtual void Enable()
		{
		}

		public virtual bool Play()
		{
			return true;
		}
	}
}
