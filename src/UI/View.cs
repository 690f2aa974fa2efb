using UnityEngine;

namespace UI
{
	/// <summary>
	/// Base of every screen, prompt and modal that UIManager shows. Its animator gets "Intro" when the
	/// view is shown and "Outro" when it is closed; the clips end with the OnIntroDone and
	/// OnOutroDone events. A view whose animator has no controller is shown and closed at once.
	/// </summary>
	public class View : MonoBehaviour, IView
	{
		private const string INTRO = "Intro";
		private const string OUTRO = "Outro";

		[SerializeField]
		protected Animator animator;

		private bool Animated
		{
			get { return animator != null && animator.runtimeAnimatorController != null; }
		}

		/// <summary>
		/// Called by UIManager on the new instance, before it reports the view as loading.
		/// </summary>
		public virtual void Init(IViewInfo viewInfo)
		{
		}

		internal void PlayIntro()
		{
			if (Animated)
			{
				animator.SetTrigger(INTRO);
			}
			else
			{
				OnIntroDone();
			}
		}

		internal void PlayOutro()
		{
			if (Animated)
			{
				animator.SetTrigger(OUTRO);
			}
			else
			{
				OnOutroDone();
			}
		}

		/// <summary>
		/// Animation event at the end of the intro.
		/// </summary>
		public void OnIntroDone()
		{
			UIManager.ViewShowed(this);
		}

		/// <summary>
		/// Animation event at the end of the outro.
		/// </summary>
		public void OnOutroDone()
		{
			UIManager.ViewClosed(this);
		}
	}
}
