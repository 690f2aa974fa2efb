/*
 * Holds a view prefab together with an initial alpha value, both stored by the constructor.
 */
using UnityEngine;

namespace UI
{
    public class PreloadedViewInfo
    {
        public float initialAlpha;
        public GameObject viewPrefab;

        public PreloadedViewInfo(GameObject viewPrefab, float initialAlpha)
        {
            this.initialAlpha = initialAlpha;
            this.viewPrefab = viewPrefab;
        }
    }
}
