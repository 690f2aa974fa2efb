/*
 * Hides its own object and shows MashLabScreen's right side wrapper once the outro ends.
 */
using UnityEngine;
using System;

[Serializable]
public class MashLabLockEvent : MonoBehaviour
{
    public void OnOutroEnded()
    {
        gameObject.SetActive(false);
        MashLabScreen.Instance.rightSideWrapper.SetActive(true);
    }
}
