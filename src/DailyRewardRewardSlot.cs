/*
 * Links a reward slot object to the prize slot it belongs to.
 */
using UnityEngine;


public class DailyRewardRewardSlot : MonoBehaviour {
	public DailyRewardPrizeSlot associatedSlot;
}
