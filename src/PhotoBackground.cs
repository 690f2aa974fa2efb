/*
 * Holds the photo backdrop object and the anchor the hero spawns under.
 */
using UnityEngine;

public class PhotoBackground : MonoBehaviour
{
    public GameObject screenshotBackground;
    public Transform screenshotAnchor;
}
