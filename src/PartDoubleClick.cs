using UnityEngine;

/// <summary>
/// A double click on a part of the previewed hero in the Mash Lab swaps that part onto the
/// player's hero.
/// </summary>
public class PartDoubleClick : MonoBehaviour
{
	private const float DOUBLE_CLICK_TIME = 0.4f;

	private float lastClick = float.MinValue;

	void OnMouseDown()
	{
		if (Time.time - lastClick > DOUBLE_CLICK_TIME)
		{
			lastClick = Time.time;
			return;
		}
		lastClick = float.MinValue;
		Manager<MashLabManager>.Instance.DoubleClickPart(GetComponent<PartInformation>().Part.PartType);
	}
}
