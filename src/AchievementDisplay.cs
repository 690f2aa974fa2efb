/*
 * Fills one carousel entry from an achievement handed over as a plain object. It sets the icon and
 * title, picks the achieved or unachieved description by whether progress has reached
 * Achievement.COMPLETED, and shows the progress three ways: a floored percentage, a bar fill and a
 * completion mark.
 */
using Social;
using TMPro;
using UI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One achievement in the achievements carousel: icon, title, the achieved or unachieved
/// description, and the progress.
/// </summary>
public class AchievementDisplay : MonoBehaviour, ICarouselItem
{
	[SerializeField]
	private RawImage icon;

	[SerializeField]
	private TextMeshProUGUI title;

	[SerializeField]
	private TextMeshProUGUI description;

	[SerializeField]
	private TextMeshProUGUI progressText;

	[SerializeField]
	private Image progressBar;

	[SerializeField]
	private GameObject completedMark;

	public void SetData(object carouselItemData)
	{
		// The cast throws InvalidCastException if the carousel passes anything that is not an
		// AchievementBase.
		AchievementBase achievement = (AchievementBase)carouselItemData;
		bool completed = achievement.Progress >= Achievement.COMPLETED;

		icon.texture = achievement.Icon;
		title.text = achievement.Description.title;
		description.text = completed ? achievement.Description.achievedDescription : achievement.Description.unachievedDescription;
		// Progress is read on a 0–100 scale. For example, 42.7 shows "42%" and sets the fill to
		// 0.427. Unity clamps fillAmount to 0–1, so progress over 100 gives a full bar while the
		// text still reads past 100%.
		progressText.text = Mathf.FloorToInt(achievement.Progress) + "%";
		progressBar.fillAmount = achievement.Progress / 100f;
		completedMark.SetActive(completed);
	}

	public RectTransform GetTransform()
	{
		return GetComponent<RectTransform>();
	}
}
