using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Builds the game's ELVOFEN analytics events (names and fields from NavigationData.cs) and hands
/// them to the ELVOFEN transport.
/// </summary>
public class ELVOFENAnalyticsManager : Manager<ELVOFENAnalyticsManager>
{
	private string currentPage = string.Empty;
	private string timerLocation = string.Empty;
	private float timerStart = -1f;

	/// <summary>
	/// The page the player is on, used as the location of navigation and timing events.
	/// </summary>
	public string CurrentPage
	{
		get { return currentPage; }
		set { currentPage = value; }
	}

	public void LogNavigationEvent(string fromLocation, string buttonPressed, string toLocation)
	{
		Send(ELVOFENNavigationActionData.NAVIGATION_ACTION,
			ELVOFENNavigationActionData.FROM_LOCATION, fromLocation,
			ELVOFENNavigationActionData.BUTTON_PRESSED, buttonPressed,
			ELVOFENNavigationActionData.TO_LOCATION, toLocation);
	}

	public void LogPageViewEvent(string location)
	{
		Send(ELVOFENPageViewData.PAGE_VIEW, ELVOFENPageViewData.LOCATION, location);
	}

	/// <summary>
	/// Ends the running timer with the time spent since it started, then starts a new one named
	/// location. An unnamed timer is reported under the current page at the time it ends.
	/// </summary>
	public void LogTimingEvent(string location)
	{
		float now = Time.realtimeSinceStartup;
		if (timerStart >= 0f)
		{
			Send(ELVOFENTimingActionData.TIMING_ACTION,
				ELVOFENTimingActionData.LOCATION, timerLocation != string.Empty ? timerLocation : currentPage,
				ELVOFENTimingActionData.ELAPSED_TIME, (now - timerStart).ToString("0.###", CultureInfo.InvariantCulture));
		}

		timerLocation = location;
		timerStart = now;
	}

	public void LogGameActionEvent(string context, string action, string type, string level)
	{
		Send(ELVOFENGameActionData.GAME_ACTION,
			ELVOFENGameActionData.CONTEXT, context,
			ELVOFENGameActionData.ACTION, action,
			ELVOFENGameActionData.TYPE, type,
			ELVOFENGameActionData.LEVEL, level);
	}

	/// <summary>
	/// referalstoreVersion is left out when NaN.
	/// </summary>
	public void LogAdActionEvent(object playerId, string type, string placement, float referalstoreVersion, string adAction, string creative, string offer, string pageUrl, string url)
	{
		Send(ELVOFENAdActionData.AD_ACTION,
			ELVOFENAdActionData.PLAYER_ID, System.Convert.ToString(playerId),
			ELVOFENAdActionData.TYPE, type,
			ELVOFENAdActionData.PLACEMENT, placement,
			ELVOFENAdActionData.REFERALSTORE_VERSION, float.IsNaN(referalstoreVersion) ? null : referalstoreVersion.ToString(CultureInfo.InvariantCulture),
			ELVOFENAdActionData.AD_ACTION, adAction,
			ELVOFENAdActionData.CREATIVE, creative,
			ELVOFENAdActionData.OFFER, offer,
			ELVOFENAdActionData.PAGE_URL, pageUrl,
			ELVOFENAdActionData.URL, url);
	}

	public void LogPaymentAction(string item, string itemCount, string playerId, string type, string subtype, string context)
	{
		Send(ELVOFENPaymentActionData.PAYMENT_ACTION,
			ELVOFENPaymentActionData.ITEM, item,
			ELVOFENPaymentActionData.ITEM_COUNT, itemCount,
			ELVOFENPaymentActionData.PLAYER_ID, playerId,
			ELVOFENPaymentActionData.TYPE, type,
			ELVOFENPaymentActionData.SUBTYPE, subtype,
			ELVOFENPaymentActionData.CONTEXT, context);
	}

	public void LogInAppAction(string item, string itemCount, string playerId, string currency, string amount, string type, string subtype, string context, string balance, string level)
	{
		Send(ELVOFENInAppActionData.IN_APP_CURRENCY_ACTION,
			ELVOFENInAppActionData.ITEM, item,
			ELVOFENInAppActionData.ITEM_COUNT, itemCount,
			ELVOFENInAppActionData.player_id, playerId,
			ELVOFENInAppActionData.CURRENCY, currency,
			ELVOFENInAppActionData.AMOUNT, amount,
			ELVOFENInAppActionData.TYPE, type,
			ELVOFENInAppActionData.SUBTYPE, subtype,
			ELVOFENInAppActionData.CONTEXT, context,
			ELVOFENInAppActionData.BALANCE, balance,
			ELVOFENInAppActionData.LEVEL, level);
	}

	/// <summary>
	/// Full screen movies hold the game until they end, so the movie has ended once the game runs a
	/// frame again; its watch timer ends with it.
	/// </summary>
	public IEnumerator TrackVideoEnding(string videoPath)
	{
		yield return null;

		LogGameActionEvent(ELVOFENPageViewData.THEATER, ELVOFENGameActionData.MOVIE_END, videoPath, string.Empty);
		LogTimingEvent(string.Empty);
	}

	/// <summary>
	/// Sends the event with the given key and value pairs; null values are left out.
	/// </summary>
	private void Send(string eventName, params string[] keysAndValues)
	{
		Dictionary<string, string> data = new Dictionary<string, string>();
		for (int i = 0; i < keysAndValues.Length; i += 2)
		{
			if (keysAndValues[i + 1] != null)
			{
				data[keysAndValues[i]] = keysAndValues[i + 1];
			}
		}

		ELVOFEN.Analytics.Track(eventName, data);
	}
}
