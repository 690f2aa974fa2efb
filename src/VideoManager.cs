using UnityEngine;
using System.Collections.Generic;
using Localization;
using System.IO;

/// <summary>
/// Video manager.
/// </summary>
public class VideoManager : Manager<VideoManager>
{
    /// <summary>
    /// The video path.
    /// </summary>
    private const string VIDEO_PATH = "Videos";

    /// <summary>
    /// The video list.
    /// </summary>
    private List<VideoData> videoList;

    /// <summary>
    /// The video urls.
    /// </summary>
    private List<string> videoUrls = new List<string>();

    /// <summary>
    /// The video image urls.
    /// </summary>
    private List<string> videoImageUrls = new List<string>();

    /// <summary>
    /// Cleared on each config load but never filled here; descriptions are stored in the profile
    /// instead.
    /// </summary>
    private List<string> videoDescriptions = new List<string>();

    /// <summary>
    /// The downloaded video path.
    /// </summary>
    private List<string> downloadedVideoPath = new List<string>();

    /// <summary>
    /// Called on enabled
    /// </summary>
    void OnEnable()
    {
        // Subscribes on every enable without a matching unsubscribe here; the handler removes
        // itself on first use.
        videoList = new List<VideoData>();

        Preference.OnProfileLoaded += OnProfileLoaded;
    }

    /// <summary>
    /// Grab actual data from fuse once the profile has been loaded
    /// </summary>
    void OnProfileLoaded()
    {
        Preference.OnProfileLoaded -= OnProfileLoaded;

        LoadFuseGameConfig(Manager<FuseManager>.Instance.GameConfiguration);

        // Later config updates reload through the same parser.
        FuseManager.OnFuseConfigurationUpdated += LoadFuseGameConfig;
    }
    
    /// <summary>
    /// Loads the videos.
    /// </summary>
    public void LoadVideos()
    {
        videoList = new List<VideoData>();

        // Bundled videos come first, then downloaded ones.
        videoList.AddRange(Resources.LoadAll<VideoData>(VIDEO_PATH));

        
        int i = 0;
        // Downloaded files are numbered from 3 and the scan stops at the first missing number, so
        // a gap hides every later file.
        int videoID = 3;

        bool searchVideoProgress = true;

        while (searchVideoProgress)
        {
            // Determines if we can still find video from the persistent data folder, otherwise break out of while loop

            
            string filePath = Application.persistentDataPath + "/Videos/MMShort" + (videoID + i) + ".mp4";

            if (System.IO.File.Exists(filePath))
            {
                VideoData videoData = ScriptableObject.CreateInstance<VideoData>();
                videoData.videoFilePath = "file://" + filePath;
                videoData.videoId = videoID + i;


                // The description is read from what LoadFuseGameConfig saved under the same
                // numbered key.
                if (Preference.ActiveProfile.HasKey("MMShort" + (videoID + i) + "Description"))
                {
                    TextID videoDesc = new TextID();

                    videoDesc.bundleID = "UI_TheatreScreen";

                    videoDesc.id = Preference.ActiveProfile.GetValue <string>("MMShort" + (videoID + i) +"Description");

                    videoData.videoDescription = videoDesc;
                }

                videoList.Add(videoData);
            }
            else
            {
                searchVideoProgress = false;
            }

            i++;
        }
    }

    /// <summary>
    /// Load the fuse configuration
    /// </summary>
    /// <param name="fuseConfig">Fuse config.</param>
    void LoadFuseGameConfig(Dictionary<string, string> fuseConfig)
    {

        Debug.Log("VIDEO TEST VIDEO MANAGER LOG FUSE GAME CONFIG " + fuseConfig);

        if (fuseConfig != null)
        {
            videoUrls.Clear();
            videoImageUrls.Clear();
            videoDescriptions.Clear();

            // Keys are read from Video_Short3 up and stop at the first missing number, matching
            // the file numbering in LoadVideos.
            int i = 3;
            bool searchVideoConfig = true;

            while (searchVideoConfig)
            {
                string videoKey = "Video_Short" + i;

                if (fuseConfig.ContainsKey(videoKey))
                {
                    Debug.Log("VIDEO TEST VIDEO MANAGER GOT VIDEO KEY " + videoKey);

                    string videoData = fuseConfig[videoKey];

                    // Removes the first and last character of the value, then splits on ", " or ";
                    // ". The code expects at least three parts, each of the form key=quoted value.
                    string[] videoValues = videoData.Substring(1, videoData.Length - 2).Split(new string[] { ", ", "; " }, System.StringSplitOptions.RemoveEmptyEntries);

                    // Takes the text after the first '=' and drops its first and last character.
                    // For example, url="a.mp4" gives a.mp4, and url="a.mp4?v=2" gives a.mp4?v=2. A
                    // missing '=' or a value shorter than 2 characters throws.
                    string videoUrl = videoValues[0].Split(new char[] { '=' }, 2)[1].Substring(1, videoValues[0].Split(new char[] { '=' }, 2)[1].Length - 2);
                    string videoImageUrl = videoValues[1].Split(new char[] { '=' }, 2)[1].Substring(1, videoValues[1].Split(new char[] { '=' }, 2)[1].Length - 2);


                    string videoDescription = videoValues[2].Split('=')[1].Substring(1, videoValues[2].Split('=')[1].Length - 2);

                    Debug.Log("VIDEO TEST DESCRIPTION " + videoDescription);

                    videoUrls.Add(videoUrl);
                    videoImageUrls.Add(videoImageUrl);

                    // The description is persisted per video number so LoadVideos can attach it to
                    // the matching file.
                    Preference.ActiveProfile.SetValue("MMShort" + i + "Description", videoDescription);
                }
                else
                {
                    searchVideoConfig = false;
                }

                i++;
            }

        }

        // Saves even when the config is null.
        Preference.Save();
    }

    /// <summary>
    /// Gets the videos UR ls.
    /// </summary>
    /// <returns>The </returns>
    public List<string> GetVideosURLs()
    {
        // Returns the live list, which is cleared and refilled on every config update.
        return videoUrls;
    }

    /// <summary>
    /// Gets the videos UR ls.
    /// </summary>
    /// <returns>The </returns>
    public List<string> GetVideoImageURLs()
    {
        return videoImageUrls;
    }

    /// <summary>
    /// Adds the downloaded video.
    /// </summary>
    /// <param name="videoPath">Video path.</param>
    public void AddDownloadedVideo(string videoPath)
    {
        downloadedVideoPath.Add(videoPath);
    }

    /// <summary>
    /// Gets the downloaded videos path.
    /// </summary>
    /// <returns>The downloaded videos path.</returns>
    public List<string> GetDownloadedVideosPath()
    {
        return downloadedVideoPath;
    }

    /// <summary>
    /// Gets the video list.
    /// </summary>
    /// <returns>The video list.</returns>
    public List<VideoData> GetVideoList()
    {
        return videoList;
    }
}
