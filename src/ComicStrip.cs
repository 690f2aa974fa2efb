using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The root of a cinematic's prefab: shows its pages one at a time, starting with the first.
/// </summary>
public class ComicStrip : MonoBehaviour
{
	[SerializeField]
	private List<StripPage> pages;

	private int currentPage;

	void Awake()
	{
		for(int i = 0; i < pages.Count; i++)
		{
			pages[i].gameObject.SetActive(i == 0);
		}
	}

	public bool HasNextPage()
	{
		return currentPage < pages.Count - 1;
	}

	public void NextPage()
	{
		pages[currentPage].gameObject.SetActive(false);
		currentPage++;
		pages[currentPage].gameObject.SetActive(true);
	}
}
