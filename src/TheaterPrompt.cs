/*
 * Theater view that fills a carrousel with one thumbnail per video from VideoManager, shows the
 * description of the item the carrousel is moving to, and plays a clicked video full screen while
 * logging analytics. A videoPlaying flag blocks a second play until about two seconds after the
 * movie call returns. Closing logs a navigation event, can reopen the menu prompt, and shows the
 * LeaveTheatre zone when it is pending.
 */
using UnityEngine;
using UI;
using System.Collections.Generic;
using System.Collections;
using TMPro;

public class TheaterPrompt : View
{
    [SerializeField]
    private RectTransform videoContainer;
    [SerializeField]
    private Carrousel carrousel;
    [SerializeField]
    private VideoThumbnail videoThumbnail;
	[SerializeField]
	private TextMeshProUGUI descriptionText;
	/// <summary>
	/// Set by PlayVideo and cleared at the end of PlayVideoCoroutine.
	/// </summary>
	private bool videoPlaying;
	private bool openSettingsOnClose = true;

	/// <summary>
	/// Whether closing the theater opens the menu again.
	/// </summary>
	public bool OpenSettingsOnClose
	{
		get
		{
			return openSettingsOnClose;
		}
		set
		{
			openSettingsOnClose = value;
		}
	}

    void Start()
    {
        Manager<ELVOFENAnalyticsManager>.Instance.LogTimingEvent(string.Empty);
        Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage = "theater";
        Manager<ELVOFENAnalyticsManager>.Instance.LogPageViewEvent(Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage);
        AddVideos();
		Manager<FuseManager>.Instance.PreloadZone (FuseManager.Zone.LeaveTheatre);
		// Unsubscribed in OnDestroy, so the carrousel does not keep calling into a destroyed view.
		carrousel.OnCurrentItemChanged += this.CurrentItemChanged;
    }

	void OnDestroy()
	{
		carrousel.OnCurrentItemChanged -= this.CurrentItemChanged;
	}

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
            Close();
    }

    private void AddVideos()
    {
        List<VideoData> videos = Manager<VideoManager>.Instance.GetVideoList();

		// Walks the list backwards, so the thumbnail for videos[0] is appended last. The list must
		// hold at least one entry for the description line below.
		for (int i = videos.Count - 1; i >= 0; i--)
		{
            CreateVideoItem(videos[i], i);
		}
		descriptionText.text = videos[0].videoDescription;
	}

    public void Close()
    {
		Manager<ELVOFENAnalyticsManager>.Instance.LogNavigationEvent(Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage, "back_button", "menu");
        UIManager.CloseView(this);
        if(OpenSettingsOnClose)
            UIManager.ShowView<MenuPrompt>(ViewLayers.Prompt);
		// The LeaveTheatre zone was preloaded in Start; it is shown only if FuseManager still
		// reports it as pending.
		if(Manager<FuseManager>.Instance.PendingZone == FuseManager.Zone.LeaveTheatre)
		{
			Manager<FuseManager>.Instance.ShowZone();
		}
    }

	private void CurrentItemChanged(RectTransform currentItem, RectTransform tempCurrentItem)
	{
		// Uses the second item argument. A null item, or an item without a VideoThumbnail, leaves
		// the text unchanged.
		if(tempCurrentItem == null)
			return;

		VideoThumbnail videoItem = tempCurrentItem.gameObject.GetComponent<VideoThumbnail>();
		if(videoItem != null)
			descriptionText.text = videoItem.Description;
	}

    private void CreateVideoItem(VideoData data, int index)
    {
        GameObject newVideo = Instantiate(videoThumbnail.gameObject) as GameObject;
        newVideo.transform.SetParent(videoContainer, false);
        VideoThumbnail videoScript = newVideo.GetComponent<VideoThumbnail>();
        videoScript.SetThumbnailData(data);
        // Each thumbnail reports its clicks to PlayVideo along with its file path.
        videoScript.OnPlayVideo += PlayVideo;
    }

    private void PlayVideo(object sender, string videoPath)
    {
        if (videoPlaying)
            return;

        videoPlaying = true;
		Manager<ELVOFENAnalyticsManager>.Instance.LogTimingEvent("watch_" + videoPath);
		StartCoroutine(PlayVideoCoroutine(videoPath));
    }

    private IEnumerator PlayVideoCoroutine(string videoPath)
    {
		Manager<ELVOFENAnalyticsManager>.Instance.LogNavigationEvent("theater", "movie_start_" + videoPath, "watch_" + videoPath);
        bool canceled = Handheld.PlayFullScreenMovie(videoPath, Color.black, FullScreenMovieControlMode.Full);
		Manager<ELVOFENAnalyticsManager>.Instance.StartCoroutine(Manager<ELVOFENAnalyticsManager>.Instance.TrackVideoEnding(videoPath));
        // Waits 0.5 seconds before logging the cancel and the page view, then 1.5 seconds more
        // before allowing another play, 2 seconds in all.
        yield return new WaitForSeconds(0.5f);
		if (canceled)
		{
			Manager<ELVOFENAnalyticsManager>.Instance.LogNavigationEvent("watch " + videoPath, "tap_movie", Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage);
		}
		Manager<ELVOFENAnalyticsManager>.Instance.LogPageViewEvent("watch "+ videoPath + " from theater");
        yield return new WaitForSeconds(1.5f);
        videoPlaying = false;
    }
}
