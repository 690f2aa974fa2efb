using System.Collections;
using System.Collections.Generic;
using FX;
using UnityEngine;

/// <summary>
/// The game's helpers on engine types.
/// </summary>
public static class UnityExtensions
{
	/// <summary>
	/// Preloads, once each, the FX that the animator's clips spawn from their events (the events'
	/// object parameter). Meant to be yielded from a coroutine.
	/// </summary>
	public static IEnumerator PreloadAnimationFX(this Animator animator)
	{
		RuntimeAnimatorController controller = animator.runtimeAnimatorController;
		if (controller == null)
			yield break;
		var preloaded = new HashSet<Object>();
		foreach (AnimationClip clip in controller.animationClips)
		{
			foreach (AnimationEvent animationEvent in clip.events)
			{
				Object fx = animationEvent.objectReferenceParameter;
				if (fx == null || !preloaded.Add(fx))
					continue;
				object loading = null;
				if (fx is FXDefinition)
					loading = ((FXDefinition)fx).Preload();
				else if (fx is FXDefinitionAB)
					loading = ((FXDefinitionAB)fx).Preload();
				if (loading != null)
					yield return loading;
			}
		}
	}

	/// <summary>The rotation as a matrix; its columns are the rotated x, y and z axes.</summary>
	public static Matrix4x4 RotationMatrix(this Quaternion rotation)
	{
		return Matrix4x4.TRS(Vector3.zero, rotation, Vector3.one);
	}

	public static Vector4 ToVector4(this Vector3 vector, float w)
	{
		return new Vector4(vector.x, vector.y, vector.z, w);
	}
}
