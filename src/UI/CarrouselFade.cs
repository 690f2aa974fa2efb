/*
 * Fades carousel items by offset. RefreshItems maps each item to a CanvasGroup and adds one when
 * it is missing. UpdateItem sets that group's alpha from the offset's size. RefreshItems must run
 * first, and unmapped items are ignored.
 */
using System.Collections.Generic;
using Inspector;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class CarrouselFade : CarrouselEffect
    {
        private Dictionary<RectTransform, CanvasGroup> groups = new Dictionary<RectTransform, CanvasGroup>();

        [SerializeField]
        [Inspect]
        [RangeValue(0, 5)]
        private float multiply = 1f;

        [SerializeField]
        [Inspect]
        [RangeValue(0.1f, 100)]
        private float power = 1f;

        public override void RefreshItems(IList<RectTransform> items)
        {
            base.RefreshItems(items);

            // Clearing first drops groups for items that are no longer listed, and the same item
            // twice in one list makes Add throw.
            groups.Clear();

            for (int i = 0; i < items.Count; ++i)
            {
                var group = items[i].GetComponent<CanvasGroup>();
                if (group == null)
                {
                    group = items[i].gameObject.AddComponent<CanvasGroup>();
                }
                groups.Add(items[i], group);
            }
        }

        public override void UpdateItem(RectTransform item, float offset)
        {
            if (!groups.ContainsKey(item))
            {
                return;
            }

            // Dropping the sign makes items on either side fade alike.
            offset = Mathf.Abs(offset);
            // For example, offset -0.5 with power 2 and multiply 1 gives alpha 1 - 0.25 = 0.75.
            groups[item].alpha = 1f - Mathf.Pow(offset, power)*multiply;
        }
    }
}
