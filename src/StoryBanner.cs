/*
 * Story banner whose bonus texts are dimmed to half opacity when the bonus is off; its checkmark
 * shows only when the bonus is on.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class StoryBanner : MonoBehaviour
{
    [SerializeField] GameObject checkmark;
    [SerializeField] public RawImage background;
    [SerializeField] public RawImage heroIcon;
    [SerializeField] public TextMeshProUGUI title;

    [SerializeField] List<TextMeshProUGUI> bonusTexts;

    public void ToggleBonus(bool toggle)
    {
        for(int i = 0; i < bonusTexts.Count; i++)
        {
            bonusTexts[i].alpha = toggle ? 1 : 0.5f;
        }
        checkmark.SetActive(toggle);
    }
}
