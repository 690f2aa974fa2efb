using UnityEngine;

public class LookAtMainCam : MonoBehaviour
{
	// Update is called once per frame
	void Update ()
	{
		// Skips the frame while no camera is tagged MainCamera.
		if (Camera.main != null)
		{
			transform.LookAt(Camera.main.transform.position);
		}
	}
}
