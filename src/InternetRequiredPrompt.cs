/*
 * Adds no behaviour to its base view, because Start and OnDestroy are empty.
 */
using UnityEngine;
using TMPro;

public class InternetRequiredPrompt : UI.View
{
	#region Monobehaviours

	void Start()
	{
	}
	
	void OnDestroy()
	{
	}
	
	#endregion
}
