/*
 * Tweens the local scale once from startScale to endScale over duration seconds, starting in
 * Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScaleTween : MonoBehaviour 
{
	[SerializeField][Inspector.Inspect] Vector3 startScale;
	[SerializeField][Inspector.Inspect] Vector3 endScale;
	[SerializeField][Inspector.Inspect] float duration;
	// Use this for initialization
	void Start () 
	{
		StartCoroutine(DoTween());
	}
	
	IEnumerator DoTween()
	{
		float timeLeft = 0;
		// When duration is zero or less, the loop is skipped and endScale is applied at once.
		while(timeLeft < duration)
		{
			transform.localScale = Vector3.Lerp(startScale,endScale,timeLeft/duration);
			timeLeft+= Time.deltaTime;
			yield return null;
		}	
		transform.localScale = endScale;
	}
	
	void OnDestroy()
	{
		StopAllCoroutines();
	}
	
}
