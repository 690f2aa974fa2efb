/*
 * Picks a random loading tip from allTips and exposes its text and image, with index -1 meaning no
 * tip. The image is loaded on first read and cached until ClearCurrentTip unloads it, which
 * SelectNewTip calls before each pick.
 */
using System;
using UnityEngine;

public class TipManager : Manager<TipManager>
{
	private const string PATH_TIPS = "Tips/";

	public Localization.TextID tipNumber;
	public Localization.TextID loadingText;
	public Localization.TextID loadedText;


	[SerializeField]
	[Inspector.Inspect]
	private TipData[] allTips = null;

	private Texture2D currTipImage;
	private int currTipIndex = -1;

	public bool HaveTip
	{
		get
		{
			return CurrentTip != null;
		}
	}

	public String CurrentTipText
	{
		get
		{
			TipData td = CurrentTip;
			if (td != null)
			{
				return td.tip;
			}
			
			return String.Empty;
		}
	}

	public Texture2D CurrentTipImage
	{
		get
		{
			if (currTipImage == null)
			{
				TipData td = CurrentTip;
				if (td != null)
				{
					currTipImage = td.Object;
				}
			}
			
			return currTipImage;
		}
	}
	
	[Inspector.Inspect]
	private TipData CurrentTip
	{
		get
		{
			if (allTips == null || allTips.Length == 0 || currTipIndex == -1)
			{
				return null;
			}
			
			return allTips[currTipIndex];
		}
	}

	public int GetCurrentTipIndex()
	{
		return currTipIndex;
	}

	void Start ()
	{
	}
	
	[Inspector.Inspect]
	public bool SelectNewTip()
	{
		int previousTipIndex = currTipIndex;
		ClearCurrentTip();
	    
		if (allTips == null || allTips.Length == 0)
		{
			return false;
		}
		
		int newRand = UnityEngine.Random.Range(0, allTips.Length);
		// Avoids repeating the last tip by stepping forward with wrap-around: with 4 tips and
		// previous index 3, a roll of 3 becomes 0; with one tip the same tip comes back.
		if (newRand == previousTipIndex)
		{
			++newRand;
			if (newRand >= allTips.Length)
			{
				newRand -= allTips.Length;
			}
		}
		
		currTipIndex = newRand;
		
		// Always true once the tip list is non-empty, since the roll is between 0 and the length.
		return (currTipIndex > - 1);
	}
	
	public void ClearCurrentTip()
	{
		if (currTipImage != null)
		{
			Resources.UnloadAsset(currTipImage);
		}
		
		currTipImage = null;
		currTipIndex = -1;
	}

	[Serializable]
	private class TipData : UWeakReference<Texture2D>
	{
		[SerializeField]
		[Inspector.Inspect]
		public Localization.TextID tip = new Localization.TextID();
	}
}
