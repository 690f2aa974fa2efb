/*
 * Tilts each carousel item about its X axis by Pow(offset*multiply, power)*90 degrees, so offset 1
 * with both settings at 1 turns it 90 degrees.
 */
using Inspector;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class CarrouselFlip : CarrouselEffect
    {
        [RangeValue(0, 5)]
        [Inspect]
        [SerializeField]
        private float multiply = 1f;

        [RangeValue(0.1f, 10)]
        [SerializeField]
        [Inspect]
        private float power = 1f;

        public override void UpdateItem(RectTransform item, float offset)
        {
            item.localRotation = Quaternion.Euler(Mathf.Pow(offset*multiply, power)*90f, 0f, 0f);
        }
    }
}
