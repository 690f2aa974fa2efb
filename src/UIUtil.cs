/*
 * Maps a Unity screen position into a space 768 units high, with y flipped so it counts down from
 * the top edge; z comes out as zero.
 */
using UnityEngine;

public class UIUtil
{
    private static Vector2 REFERENCE_RESOLUTION = new Vector2(1024, 768);
    
    public static Vector3 UnityToFlashPosition(Vector3 unityPosition)
    {
        float screenRatio = (float)Screen.width / (float)Screen.height;

        float newWidth = REFERENCE_RESOLUTION.y * screenRatio;

        // This works out to 768 / Screen.height, the same factor as y; on a 1536-high screen both
        // are 0.5.
        float ratioConversion = newWidth / Screen.width;

        // calculate reverse scalin

        float newHeight = REFERENCE_RESOLUTION.y;

        float ratioConversion2 = newHeight / Screen.height;

        return new Vector3(unityPosition.x * ratioConversion, (Screen.height - unityPosition.y) * ratioConversion2);
    }
}
