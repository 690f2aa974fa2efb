/*
 * Shows a medal count out of six as a fill level and a "n/6" label.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System;

[Serializable]
public class MedalDisplay : MonoBehaviour
{
    [SerializeField]
    Image medalImage;
    [SerializeField]
    TextMeshProUGUI amountText;

    public void SetMedal(int nbMedals)
    {
        // Six or more gives a full medal, one to five gives a half medal, and zero or less gives
        // an empty one; for example 3 gives 0.5 and "3/6".
        if(nbMedals >= 6)
        {
            medalImage.fillAmount = 1;
        }
        else if(nbMedals >= 1)
        {
            medalImage.fillAmount = 0.5f;
        }
        else
        {
            medalImage.fillAmount = 0;
        }

        amountText.text = nbMedals + "/6";
    }
}
