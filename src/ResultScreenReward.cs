/*
 * Forwards the reward type of a shown result-screen reward to ResultScreen when one exists.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ResultScreenReward : MonoBehaviour
{
    /// <summary>
    /// Coins is 0 and Medal is 1.
    /// </summary>
    public enum rewardType { Coins = 0, Medal}

    [SerializeField]
    public RawImage image;
    [SerializeField]
    public TextMeshProUGUI label;

    public void OnRewardShown(rewardType reward)
    {
        // With no ResultScreen instance the call does nothing.
        if(ResultScreen.Instance != null)
        {
            ResultScreen.Instance.OnRewardShown(reward);
        }
    }
}
