/*
 * Holds one daily-reward prize slot's scene references (selection marker, item image, currency
 * display, effect) with an amount and plain filled and has-item flags.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class DailyRewardPrizeSlot : MonoBehaviour {
	public GameObject    selected;
	public RawImage     item;
	public GameObject    currency;
	public GameObject    FX;
	public TextMeshProUGUI currencyText;
	public int           amount;

	bool isFilled;
	public bool IsFilled {
		get {
			return isFilled;
		} 
		set {
			isFilled = value;
		}
	}

	bool hasItem;
	public bool HasItem {
		get {
			return hasItem;
		} 
		set {
			hasItem = value;
		}
	}
}
