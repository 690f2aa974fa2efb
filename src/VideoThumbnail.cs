/*
 * Holds one video's path, description and id, shows its image fetched from TextureManager by id,
 * and on ClickVideo raises OnPlayVideo with itself and the stored path.
 */
using UnityEngine;
using UnityEngine.UI;
using Localization;


public class VideoThumbnail : MonoBehaviour 
{
    [SerializeField]
    private RawImage thumbnailImage;
    private string videoPath;
    private TextID description;

    private int id;

    public event StringEventHandler OnPlayVideo;

	public TextID Description
	{
		get
		{
			return description;
		}
	}

    public void SetThumbnailData(VideoData data)
    {
        videoPath = data.videoFilePath;
        description = data.videoDescription;
        id = data.videoId;
        thumbnailImage.texture = Manager<TextureManager>.Instance.GetVideoImage(id);
    }

    public void ClickVideo()
    {
        // With no subscribers, a click does nothing.
        if (OnPlayVideo != null)
            OnPlayVideo(this, videoPath);
    }
}
