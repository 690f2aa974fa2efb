/*
 * Every frame, puts the object 0.1 units past the main camera's near plane, facing the camera,
 * scaled to the screen's aspect ratio.
 */
using UnityEngine;

/// <summary>
/// Move the attached game-object in-front of the main camera.
/// </summary>
public class CameraPhotoFlash : MonoBehaviour
{
	void Start()
	{
	
	}

	void Update()
	{
		MoveToMainCamera();
	}

	void MoveToMainCamera()
	{
		if (Camera.main == null)
		{
			return;
		}

		var cameraTransform = Camera.main.transform;
		transform.position = cameraTransform.position + (cameraTransform.forward * (Camera.main.nearClipPlane + 0.1f));
		transform.forward = -cameraTransform.forward;
		// A 1920x1080 screen gives an x scale of about 1.778 * 0.2 = 0.356, with y and z at 0.2.
		transform.localScale = new Vector3((float)Screen.width / (float)Screen.height, 1f, 1f) * 0.2f;
	}
}
