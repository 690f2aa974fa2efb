/*
 * Stages a copy of the player's hero in front of a random backdrop, with a random expression,
 * pose, attachment and onomatopoeia, then captures the screen as a PNG. Start spawns the backdrop
 * and the hero, moves them to the screenshot layer and rolls everything. SetupHeroForScreenShot
 * applies the player's mash and rolls the pose again a few frames later. SavePhoto runs
 * TakeScreenShot, which hides the UI, reads the frame, picks a file path and requests storage
 * permissions. HasReadAndWriteAccess then calls TransferPhoto, which writes the file and sends it
 * to the camera roll. OnDestroy removes the spawned objects.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class PhotoboothScreen : UI.View
{

    const string ALBUM_NAME = "Mashers";
    const string FLASH_TRIGGER = "Flash";

    [SerializeField]
    Animator flashAnimator;

    /// <summary>
    /// Spawned under the backdrop anchor in Start, and its game object is destroyed in OnDestroy.
    /// </summary>
    private Character screenshotHero;
    [SerializeField]
    private GameObjectRef photoBackgroundRef;
    private GameObject backgroundObject;

    private GameObject photoAttachement;

    [SerializeField]
    private List<CanvasGroup> toggleableUI;

    /// <summary>
    /// Head names handed to SwitchHead. RandomizePhotoElements picks one of them uniformly on each
    /// roll.
    /// </summary>
    private List<string> photoExpressions = new List<string> { "smiling", "angry", "surprised", "impressed", "neutral" };
    [SerializeField]
    private List<GameObject> onomatopoeiaPrefabs;

    PhotoBackground backgroundScript;
    [SerializeField]
    RectTransform onomatopoeiaContainer;

    /// <summary>
    /// Static, so listeners outlive this view. It is invoked with the chosen pose id on every roll,
    /// including the roll from the setup coroutine.
    /// </summary>
    public static UEventHandler<int> onPhotoTaken = new UEventHandler<int>();

    byte[] lastPicture;

    /// <summary>
    /// tempScreenshot and tempScreenshotPath carry the PNG bytes and target path from
    /// TakeScreenShot, across the permission callback, to TransferPhoto.
    /// </summary>
    byte[] tempScreenshot;
    string tempScreenshotPath;

    PhotoBoothPoseData photoPose;

    /// <summary>
    /// AddOnomatopoeia increments before indexing, so the first prefab shown is index 1. With three
    /// prefabs the sequence runs 1, 2, 0, 1.
    /// </summary>
    int onomatopoeiaIndex = 0;


    void Start()
    {
        Manager<ELVOFENAnalyticsManager>.Instance.LogTimingEvent(string.Empty);
        Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage = "mix_lab_photo";
        Manager<ELVOFENAnalyticsManager>.Instance.LogPageViewEvent(Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage);

        backgroundObject = Instantiate<GameObject>(photoBackgroundRef);

        backgroundScript = backgroundObject.GetComponent<PhotoBackground>();
        // Only the hero root gets the screenshot layer here. Part renderers are moved in
        // SetupHeroForScreenShot and RandomizePhotoElements.
        screenshotHero = Manager<MashLabManager>.Instance.SpawnHeroObject(Manager<MashLabManager>.Instance.HeroPrefab, backgroundScript.screenshotAnchor, false);
        screenshotHero.gameObject.layer = LayerConstants.SCREENSHOT;
        // The coroutine runs SetMash synchronously up to its first yield, before Randomize below.
        // Three frames later it retags the part layers and rolls the pose elements again.
        StartCoroutine(SetupHeroForScreenShot());

        Randomize();
    }

    void OnDestroy()
    {
        if (backgroundObject != null)
        {
            Destroy(backgroundObject);
        }

        // Unity's bool check on objects treats a destroyed attachment as false.
        if (photoAttachement)
        {
            Destroy(photoAttachement);
        }

        if (screenshotHero != null)
        {
            Destroy(screenshotHero.gameObject);
        }
    }


    public void ClosePhoto()
    {

        Manager<ELVOFENAnalyticsManager>.Instance.LogTimingEvent(string.Empty);
        Manager<ELVOFENAnalyticsManager>.Instance.LogNavigationEvent("mix_lab_photo", "back_button", "mix_lab");
        Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage = "mix_lab";

        UI.UIManager.CloseView(this);
    }


    void ClearOnomatopoeia()
    {

        // Destroy only removes children at frame end, so counting down by index stays valid.
        // DetachChildren then empties the container at once, before Randomize adds the new effect.
        int onomatopoeiaChildren = onomatopoeiaContainer.childCount;
        while (onomatopoeiaChildren > 0)
        {
            Destroy(onomatopoeiaContainer.GetChild(--onomatopoeiaChildren).gameObject);
        }

        onomatopoeiaContainer.DetachChildren();
    }


    void AddOnomatopoeia()
    {
        onomatopoeiaIndex++;
        if(onomatopoeiaIndex >= onomatopoeiaPrefabs.Count)
        {
            onomatopoeiaIndex = 0;
        }

        GameObject newFX = Instantiate(onomatopoeiaPrefabs[onomatopoeiaIndex]);
        // Passing worldPositionStays as false keeps the prefab's own layout inside the container.
        newFX.GetComponent<RectTransform>().SetParent(onomatopoeiaContainer, false);
    }

    /// <summary>
    /// bool.Parse accepts only true or false in any letter case and throws on anything else.
    /// TransferPhoto names this method in a string, so the two must stay in step.
    /// </summary>
    void DidSavePhoto(string success)
    {
        bool result = bool.Parse(success);
        if (result)
        {
            ImageAssetSaved(tempScreenshotPath, true);
        }
        else
        {
            ImageAssetSaved(tempScreenshotPath, false);
        }
    }

    /// <summary>
    /// Named as the callback in TakeScreenShot. When access is granted the photo is written and
    /// transferred; when it is refused, ImageAssetSaved is called with false.
    /// </summary>
    void HasReadAndWriteAccess(string success)
    {
        bool result = bool.Parse(success);
        if (result)
        {
            TransferPhoto();
        }
        else
        {
            ImageAssetSaved(tempScreenshotPath, false);
        }
    }

    void HasCameraAccess(string success)
    {
        bool result = bool.Parse(success);
        if (result)
        {
            TransferPhoto();
        }
        else
        {
            ImageAssetSaved(tempScreenshotPath, false);
        }
    }

    void ImageAssetSaved(string path, bool success)
    {

    }

    public void Flash()
    {
        flashAnimator.SetTrigger(FLASH_TRIGGER);
    }


	public void SavePhoto()
	{
		Manager<ELVOFENAnalyticsManager>.Instance.LogNavigationEvent("mix_lab_photo", "download_button", "mix_lab");
		
		Manager<ELVOFENAnalyticsManager>.Instance.LogGameActionEvent("mix_lab_photo",
		                                                         "download_photo",
		                                                         string.Empty,
		                                                         string.Empty);
		
		// Stopping by name first restarts a capture that is already waiting for the end of the
		// frame. StopCoroutine by name only stops coroutines started by name, so both calls use
		// the string form.
		StopCoroutine("TakeScreenShot");
		StartCoroutine("TakeScreenShot");
	}

    void RandomizeBackground()
    {
        // Picks a random backdrop from the inventory and applies its texture as the main texture
        // of the backdrop renderer.
        PhotoBoothBGData bgData = Manager<InventoryManager>.Instance.GetRandomPhotoBG();

        Texture randomTexture = bgData.textureRef;


        // Set the Albedo texture to show the image (note we're using an instance of the material here)
        backgroundScript.screenshotBackground.GetComponent<Renderer>().material.SetTexture("_MainTex", randomTexture);
    }

    void RandomizePhotoElements()
    {
        if (photoAttachement != null)
        {
            // Drops the attachment from the previous roll, so a pose without an attachment shows
            // none.
            Destroy(photoAttachement);
        }

        screenshotHero.Animator.SetTrigger("StartPhotoPose");

        // Range with int bounds excludes the maximum, so with five expressions the index is 0 to
        // 4.
        int randomExpressionIndex = UnityEngine.Random.Range(0, photoExpressions.Count);
        screenshotHero.SwitchHead(photoExpressions[randomExpressionIndex]);

        // SwitchHead swaps the head part, so the head now at index 0 of PartTypeMap must be put on
        // the screenshot layer.
        Renderer[] renderers = screenshotHero.PartTypeMap[AbstractPart.BodyPartsType.Head][0].GetComponentsInChildren<Renderer>();
        for (int i = 0; i < renderers.Length; i++)
        {
            renderers[i].gameObject.layer = LayerConstants.SCREENSHOT;
        }

        Animator[] animators;

        List<GameObject> equipementList = screenshotHero.GetEquipementList();
        for (int i = 0; i < equipementList.Count; i++)
        {
            animators = equipementList[i].GetComponentsInChildren<Animator>();
            for (int j = 0; j < animators.Length; j++)
            {
                // A speed of 0 freezes the equipment animators in place for the photo.
                animators[j].speed = 0;
            }
            // The renderers array is reused here, for skinned mesh renderers only.
            renderers = equipementList[i].GetComponentsInChildren<SkinnedMeshRenderer>();
            for (int j = 0; j < renderers.Length; j++)
            {
                renderers[j].gameObject.layer = LayerConstants.SCREENSHOT;
            }
        }

        photoPose = Manager<InventoryManager>.Instance.GetRandomPose();

        // An attachment is spawned only when the pose has both a prefab and a bone. It is parented
        // to the transform found by the bone's name and snapped to that transform's origin.
        if(photoPose.Attachement != null && photoPose.boneHelper != CharacterBone.None)
        {
            photoAttachement = Instantiate<GameObject>(photoPose.Attachement);
            photoAttachement.transform.parent = screenshotHero.transform.FindChild(photoPose.boneHelper.ToString());
            photoAttachement.transform.localPosition = Vector3.zero;
            photoAttachement.transform.localRotation = Quaternion.identity;
            photoAttachement.layer = LayerConstants.SCREENSHOT;
        }
        
        // Listeners get the pose id before the animator receives it as PhotoPoseID.
        onPhotoTaken.Invoke(photoPose.id);

        screenshotHero.Animator.SetFloat("PhotoPoseID", photoPose.id);
    }

    void Randomize()
    {
        Manager<ELVOFENAnalyticsManager>.Instance.LogGameActionEvent("mix_lab_photo",
	                                                             "retake_photo",
	                                                             string.Empty,
	                                                             string.Empty);
        // Clears old effects before adding one, then rolls the backdrop and the hero. The retake
        // event is logged on every call, including the first call from Start.
        ClearOnomatopoeia();
        AddOnomatopoeia();

        RandomizeBackground();
        RandomizePhotoElements();
    }

    IEnumerator SetupHeroForScreenShot()
    {
        screenshotHero.SetMash(Manager<MashLabManager>.Instance.PlayerHero.MashDef, false);

        // Waits one frame after SetMash before walking PartsList to retag every part renderer.
        yield return null;

        for (int i=0; i< screenshotHero.PartsList.Count; i++)
        {
            Renderer[] renderers = screenshotHero.PartsList[i].GetComponentsInChildren<Renderer>();
            for (int j=0; j< renderers.Length; j++)
            {
                renderers[j].gameObject.layer = LayerConstants.SCREENSHOT;
            }
        }

        // Two more frames pass before the pose elements are rolled again.
        yield return null;
        yield return null;

        RandomizePhotoElements();

    }

    public void Shuffle()
    {
        // Flash only fires the animator trigger, and the reroll happens in the same frame.
        Flash();
        Randomize();
    }

    void ToggleUIElements(bool toggle)
    {
        for (int i = 0; i < toggleableUI.Count; i++)
        {
            // Only alpha changes, so hidden elements stay interactive while the frame is captured.
            toggleableUI[i].alpha = toggle ? 1 : 0;
        }
    }


	private IEnumerator TakeScreenShot()
	{
		ToggleUIElements(false);

		// ReadPixels must run after rendering finishes, so the capture waits for the end of the
		// frame with the UI hidden.
		yield return new WaitForEndOfFrame();

		int width = Screen.width;
		int height = Screen.height;

		// Sized to the current screen with no mipmaps, and destroyed once it has been encoded.
		Texture2D screenImage = new Texture2D(width, height, TextureFormat.ARGB32, false);
		//Get Image from screen
		screenImage.ReadPixels(new Rect(0, 0, width, height), 0, 0, false);
		screenImage.Apply(false);
		//Convert to png
		byte[] imageBytes = screenImage.EncodeToPNG();
		lastPicture = imageBytes;
        GameObject.Destroy(screenImage);

        ToggleUIElements(true);

        string PHOTO_PATH = Application.persistentDataPath + "/Mashers/";

        //Save image to file
        string filename = "ScreenShot " + DateTime.Now + ".png";
		// Spaces, slashes and colons in the culture-dependent DateTime text become underscores, so
		// the result can be used as a file name.
		filename = PHOTO_PATH + filename.Replace(" ", "_").Replace("/", "_").Replace(":", "_");

        if (!Directory.Exists(PHOTO_PATH))
        {
            Directory.CreateDirectory(PHOTO_PATH);
        }

        // Two captures in the same second produce the same name, so the older file is removed
        // first.
        if (File.Exists(filename))
        {
            File.Delete(filename);
        }

        tempScreenshot = imageBytes;
		tempScreenshotPath = filename;
		// Passes this object's name and HasReadAndWriteAccess as the method to receive the
		// permission result.
		MiscWrapper.HasAndroidPermissions(new string[] { "android.permission.WRITE_EXTERNAL_STORAGE", "android.permission.READ_EXTERNAL_STORAGE" },
		                                      this.name, "HasReadAndWriteAccess");
    }

    void TransferPhoto()
    {
		// The file is written only after access is granted. It is then handed to the camera roll,
		// with DidSavePhoto named to receive the result.
		File.WriteAllBytes(tempScreenshotPath, tempScreenshot);
        MiscWrapper.TransferToCameraRoll(tempScreenshotPath,
		                                     this.name, "DidSavePhoto");
    }
}
