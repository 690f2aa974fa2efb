/*
 * Asset tying a video id to its file path and localized description.
 */
using Localization;
using UnityEngine;

#pragma warning disable

public class VideoData : ScriptableObject {
    public int videoId;
    public string videoFilePath;
    public TextID videoDescription;
}
