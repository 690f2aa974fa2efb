/*
 * Base for carousel item effects: subclasses may cache per-item data in RefreshItems and must
 * change an item from its offset in UpdateItem.
 */
using System.Collections.Generic;
using Inspector;
using UnityEngine;
using UnityEngine.UI;

// ReSharper disable once CheckNamespace

namespace UI
{
    public abstract class CarrouselEffect : ComponentMonoBehaviour
    {
        public virtual void RefreshItems(IList<RectTransform> items) { }
        public abstract void UpdateItem(RectTransform item, float offset);
    }
}
