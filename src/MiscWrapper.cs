// Stand-in for the device plug-in: permissions are granted, and the camera roll keeps the paths
// of the files given to it.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Calls to the device. Answers reach the named GameObject by message, as the plug-in's do.
/// </summary>
public static class MiscWrapper
{
	public static readonly List<string> CameraRoll = new List<string>();

	public static string GetAppVersion()
	{
		return Application.version;
	}

	public static void HasAndroidPermissions(string[] permissions, string objectName, string callback)
	{
		GameObject.Find(objectName).SendMessage(callback, bool.TrueString);
	}

	public static void TransferToCameraRoll(string path, string objectName, string callback)
	{
		bool saved = File.Exists(path);
		if (saved)
		{
			CameraRoll.Add(path);
		}
		GameObject.Find(objectName).SendMessage(callback, saved.ToString());
	}
}
