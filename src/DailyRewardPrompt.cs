/*
 * Runs the daily reward pick. Start logs the page view and sets ad state from the active profile,
 * then hides coin amounts and one store product behind randomly chosen covers. Clicking a cover
 * passes the reward to ReturnTomorrowPrompt. A shuffled reveal then fades each cover and shows its
 * slot. After transitionTime seconds the return prompt opens and this prompt closes.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UI;
using UnityEngine;
using UnityEngine.UI;

public class DailyRewardPrompt : View
{
	public List<DailyRewardRewardSlot> covers;
	public List<StoreProduct> possibleRewards;
	public List<int> currencyRewards;
	public GameObject rewards;
	public GameObject reveals;
	public float transitionTime;
	private StoreProduct winnableProduct;
	
	private void Start()
	{
		Manager<ELVOFENAnalyticsManager>.Instance.LogTimingEvent(string.Empty);
		Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage = "daily_reward";
		Manager<ELVOFENAnalyticsManager>.Instance.LogPageViewEvent(Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage);
		Manager<MoPubAdManager>.Instance.ToggleMoPubAds((bool)Preference.ActiveProfile.GetValue(ReferenceManager.MOPUB_QUALIFIED_KEY));

		PopulatePrizes();
	}
	
	/// <summary>
	/// The first currencyRewards.Count iterations hide coin amounts, and every later one hides the
	/// product. For example, 4 covers with 3 currency values give 3 coin slots and 1 product slot,
	/// each on a random unfilled cover.
	/// </summary>
	private void PopulatePrizes()
	{
		DetermineProduct();
		for (int i = 0; i < covers.Count; i++)
		{
			int index = CheckAvailable();
			if (index == -1)
				continue;
			if (i >= currencyRewards.Count)
			{
				covers[index].associatedSlot.currency.SetActive(false);
				covers[index].associatedSlot.item.texture = winnableProduct.icon256;
				covers[index].associatedSlot.item.gameObject.SetActive(true);
				covers[index].associatedSlot.HasItem = true;
			}
			else
			{
				covers[index].associatedSlot.currencyText.text = currencyRewards[i].ToString();
				covers[index].associatedSlot.amount = currencyRewards[i];
			}
			covers[index].associatedSlot.IsFilled = true;
		}
	}
	
	/// <summary>
	/// Selects possibleRewards at one random index. With an empty list, winnableProduct is left
	/// unchanged.
	/// </summary>
	private void DetermineProduct()
	{
		int random = Random.Range(0, possibleRewards.Count);
		for (int i = 0; i < possibleRewards.Count; i++)
		{
			if (i == random)
			{
				winnableProduct = possibleRewards[i];
			}
		}
	}
	
	/// <summary>
	/// Picks a random cover and retries by recursion until it lands on one whose slot is not yet
	/// filled.
	/// </summary>
	private int CheckAvailable()
	{
		int index = -1;
		int ranIndex = Random.Range(0, covers.Count);
		if (covers[ranIndex].associatedSlot.IsFilled)
		{
			index = CheckAvailable();
		}
		else
		{
			index = ranIndex;
		}
		return index;
	}
	
	/// <summary>
	/// index is one-based and is mapped to a zero-based cover before any lookup. A slot with
	/// HasItem passes the product ID and an amount of 1; otherwise it passes -1 and the coin
	/// amount.
	/// </summary>
	public void ClickReward(int index)
	{
		int remap = index - 1;
		Manager<ELVOFENAnalyticsManager>.Instance.LogNavigationEvent(Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage, "REWARD", "mix_lab");
		if (covers[remap].associatedSlot.HasItem)
		{
			Manager<ELVOFENAnalyticsManager>.Instance.LogInAppAction(winnableProduct.AnalyticsTag, "1", "0", "coins", "-0", "item", "consumable", Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage, Manager<InventoryManager>.Instance.Currency.ToString(), string.Empty);
			ReturnTomorrowPrompt.SetScreenValues(winnableProduct.productID, 1);
		}
		else
		{
			Manager<ELVOFENAnalyticsManager>.Instance.LogInAppAction("coins", covers[remap].associatedSlot.amount.ToString(), "0", "coins", covers[remap].associatedSlot.amount.ToString(), "coins", "consumable", Manager<ELVOFENAnalyticsManager>.Instance.CurrentPage, Manager<InventoryManager>.Instance.Currency.ToString(), string.Empty);
			ReturnTomorrowPrompt.SetScreenValues(-1, covers[remap].associatedSlot.amount);
		}
		covers[remap].associatedSlot.selected.SetActive(true);
		StartCoroutine(FadeToWhite());
	}
	
	private IEnumerator FadeToWhite()
	{
		// The list is shuffled by a random sort key only after the clicked cover has been read, so
		// the click mapping is unaffected. Covers then reveal in random order, 0.05 seconds apart.
		covers = covers.OrderBy(x => Random.value).ToList();
		for (int i = 0; i < covers.Count; i++)
		{
			covers[i].GetComponent<RawImage>().CrossFadeColor(Color.white, 1f, false, true);
			covers[i].GetComponent<RawImage>().CrossFadeAlpha(0f, 1f, false);
			covers[i].associatedSlot.gameObject.SetActive(true);
			covers[i].associatedSlot.FX.SetActive(true);
			yield return new WaitForSeconds(0.05f);
		}
		StartCoroutine(Transition());
	}
	
	/// <summary>
	/// Counts scaled frame time until it passes transitionTime, then shows the return prompt.
	/// </summary>
	private IEnumerator Transition()
	{
		float time = 0;
		while (time <= transitionTime)
		{
			time += Time.deltaTime;
			yield return null;
		}
		ShowReturnTomorrowPrompt();
	}
	
	private void ShowReturnTomorrowPrompt()
	{
		UIManager.ShowView<ReturnTomorrowPrompt>(ViewLayers.Prompt);
		UIManager.CloseAllViewOfType<DailyRewardPrompt>();
	}
	
	private void OnDestroy()
	{
	}
}
