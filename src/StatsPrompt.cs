/*
 * Sizes three stat bars once at Start. Each width is its static percentage times maxBarLength,
 * with the height kept, so 0.5 with a length of 200 gives 100. The statics must be set before this
 * view starts, as ShopItemPrompt.OnInfo does.
 */
using UI;
using UnityEngine;

public class StatsPrompt : View
{
	[HideInInspector]
	public static float damagePercentage;
	[HideInInspector]
	public static float healthPercentage;
	[HideInInspector]
	public static float powerPercentage;

	[SerializeField] private float maxBarLength;
	[SerializeField] private RectTransform damageBar;
	[SerializeField] private RectTransform healthBar;
	[SerializeField] private RectTransform powerBar;

	private void Start()
	{
		InitializeStats();
	}

	private void InitializeStats()
	{
		damageBar.sizeDelta = new Vector2( damagePercentage * maxBarLength, damageBar.sizeDelta.y );
		healthBar.sizeDelta = new Vector2( healthPercentage * maxBarLength, healthBar.sizeDelta.y );
		powerBar.sizeDelta = new Vector2( powerPercentage * maxBarLength, powerBar.sizeDelta.y );
	}
}
