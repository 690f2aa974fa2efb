/*
 * Tells the camera manager the splash sequence has finished, the first time any SplashScreen is
 * reported shown, then stops listening.
 */
using UI;

public class SplashScreen : View
{
	private void Start()
	{
		UIManager.OnShowedView += ShowedView;
	}

	private void ShowedView( IView view, IViewInfo viewInfo )
	{
		if ( !( view is SplashScreen ) )
		{
			return;
		}

		UIManager.OnShowedView -= ShowedView;

		Manager<CameraManager>.Instance.OnSplashSequenceFinished();
	}
}
