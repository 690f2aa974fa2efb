// Stands in for the Fuse SDK (Fuse Powered): sessions, remote game configuration, ad zones, IAP
// offers and custom events. As the SDK's object in the first scene does, it starts a session when
// it starts and answers on the next frame. The configuration is RemoteConfig.json under the
// engine's Resources path (empty without it) unless set; no ad is ready unless a test sets one.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using FuseMisc;
using Newtonsoft.Json;
using UnityEngine;

public class FuseSDK : MonoBehaviour
{
	public static event Action SessionStartReceived;
	public static event Action<FuseError> SessionLoginError;
	public static event Action GameConfigurationReceived;
	public static event Action<IAPOfferInfo> IAPOfferAcceptedWithObject;

	/// <summary>The custom events and ad calls the SDK was given, in order.</summary>
	public static readonly List<string> Events = new List<string>();

	static Dictionary<string, string> gameConfiguration;
	static readonly Dictionary<string, IAPOfferInfo> readyAds = new Dictionary<string, IAPOfferInfo>();

	void Start()
	{
		StartCoroutine(StartSession());
	}

	IEnumerator StartSession()
	{
		yield return null;
		if (SessionStartReceived != null)
			SessionStartReceived();
		if (GameConfigurationReceived != null)
			GameConfigurationReceived();
	}

	public static Dictionary<string, string> GetGameConfiguration()
	{
		if (gameConfiguration != null)
			return gameConfiguration;
		string path = Path.Combine(EngineHost.ResourcesPath, "RemoteConfig.json");
		if (!File.Exists(path))
			return new Dictionary<string, string>();
		return JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path));
	}

	/// <summary>For tests and the host: a new remote configuration arrives (null goes back to the file).</summary>
	public static void SetGameConfiguration(Dictionary<string, string> configuration)
	{
		gameConfiguration = configuration;
		if (GameConfigurationReceived != null)
			GameConfigurationReceived();
	}

	/// <summary>For tests: an ad becomes ready in the zone; showing one that carries an offer accepts it.</summary>
	public static void SetAdAvailable(string zoneId, IAPOfferInfo offer)
	{
		readyAds[zoneId] = offer;
	}

	public static void PreloadAdForZoneID(string zoneId)
	{
		Record("PreloadAdForZoneID " + zoneId);
	}

	public static void ShowAdForZoneID(string zoneId, Dictionary<string, string> options)
	{
		IAPOfferInfo offer;
		if (!readyAds.TryGetValue(zoneId, out offer))
			return;
		readyAds.Remove(zoneId);
		Record("ShowAdForZoneID " + zoneId);
		if (offer != null && IAPOfferAcceptedWithObject != null)
			IAPOfferAcceptedWithObject(offer);
	}

	public static void RegisterCustomEvent(int eventNumber, int value)
	{
		Record("RegisterCustomEvent " + eventNumber + " " + value);
	}

	public static void RegisterCustomEvent(int eventNumber, string value)
	{
		Record("RegisterCustomEvent " + eventNumber + " " + value);
	}

	static void Record(string call)
	{
		Events.Add(call);
		Console.WriteLine("Fuse: " + call);
	}
}
