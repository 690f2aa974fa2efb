/*
 * Shows one difficulty choice in the loadout. A single static reference makes these choices act as
 * a radio group, and selecting one writes its difficulty to LevelManager.
 */
using UnityEngine;

public class LoadoutDifficulty : MonoBehaviour
{
    [SerializeField]
    CanvasGroup canvasGroup;
    [SerializeField]
    GameObject selectionObject;
    [SerializeField]
    LevelManager.Difficulty difficulty;

    [HideInInspector]
    static public LoadoutDifficulty selectedDifficulty;

    public void ToggleAvailability(bool toggle)
	{
		// An unavailable choice is drawn at half opacity and cannot be interacted with.
		canvasGroup.alpha = toggle ? 1f : 0.5f;
		canvasGroup.interactable = toggle;
	}

    public void Select(bool selected = true)
    {
        if(selected)
        {
            if(selectedDifficulty != null)
            {
                // Turns off the previous highlight only; a Select(false) call leaves the static
                // reference and LevelManager unchanged.
                selectedDifficulty.Select(false);
            }

            selectedDifficulty = this;

            Manager<LevelManager>.Instance.selectedDifficulty = difficulty;
        }

        selectionObject.SetActive(selected);
    }
}
