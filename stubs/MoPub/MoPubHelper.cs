// Stands in for the MoPub SDK's MoPubHelper: the device's advertising id, one made at random per run.
using System;

public static class MoPubHelper
{
	static readonly string advertisingId = Guid.NewGuid().ToString();

	public static string GetAdvertisingId()
	{
		return advertisingId;
	}
}
