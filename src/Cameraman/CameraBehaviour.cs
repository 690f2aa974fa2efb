/*
 * Moves the attached transform once per LateUpdate. The main context's Evaluate gives a pose,
 * which is blended linearly from the pose captured at the last Transition. An optional additive
 * context's Process then reworks that pose and is mixed in by a weight that ramps from its start
 * value to its target. Nothing moves until Transition has set a context.
 */
using UnityEngine;

namespace Cameraman
{
	/// <summary>
	/// Places its camera by the current context, blending from where the camera was over the
	/// transition time. An additive context (e.g. a shake) works on top of the current one, faded in
	/// and out by its weight. Runs on unscaled time.
	/// </summary>
	public class CameraBehaviour : MonoBehaviour
	{
		public CameraContext defaultContext;

		private CameraContext context;
		private CameraTransform transitionStart;
		private float transitionTime;
		private float transitionDone;

		private CameraContext additive;
		private float additiveWeight;
		private float additiveStartWeight;
		private float additiveTargetWeight;
		private float additiveTime;
		private float additiveDone;

		public Camera Camera
		{
			get { return GetComponent<Camera>(); }
		}

		public void Transition(CameraContext targetContext, float time)
		{
			// The blend starts from wherever the camera is now, so a transition that interrupts
			// another carries on from the half-blended pose rather than jumping.
			transitionStart = new CameraTransform(transform.position, transform.rotation);
			context = targetContext;
			transitionTime = time;
			// A time of 0 or less skips the blend entirely, because transitionDone is never below
			// transitionTime, and it avoids dividing by zero.
			transitionDone = 0f;
			if (context != null)
			{
				context.Init();
			}
		}

		public void AdditiveTransition(CameraContext targetContext, float time)
		{
			additive = targetContext;
			// Init is called on the context directly, so a null context is not accepted here,
			// unlike in Transition.
			additive.Init();
			BlendAdditive(1f, time);
		}

		public void RemoveAdditive(float time)
		{
			BlendAdditive(0f, time);
		}

		private void BlendAdditive(float weight, float time)
		{
			// The ramp starts from the current weight, not from 0 or 1. For example, cutting a
			// fade-in at weight 0.4 with RemoveAdditive(0.5) fades from 0.4 down to 0 over 0.5
			// seconds.
			additiveStartWeight = additiveWeight;
			additiveTargetWeight = weight;
			additiveTime = time;
			additiveDone = 0f;
		}

		private void LateUpdate()
		{
			// Without a main context, the additive ramp does not advance either.
			if (context == null)
			{
				return;
			}
			float deltaTime = Time.unscaledDeltaTime;

			CameraTransform result = context.Evaluate();
			transitionDone += deltaTime;
			if (transitionDone < transitionTime)
			{
				// Example: with time 2 and done 0.5, the pose is 25% of the way from the start
				// pose to the context's pose, which is evaluated anew every frame.
				result = CameraTransform.Lerp(transitionStart, result, transitionDone / transitionTime);
			}

			if (additive != null)
			{
				additiveDone += deltaTime;
				additiveWeight = additiveDone < additiveTime ? Mathf.Lerp(additiveStartWeight, additiveTargetWeight, additiveDone / additiveTime) : additiveTargetWeight;
				CameraTransform added = additive.Process(new CameraTransform(result.position, result.rotation));
				result = CameraTransform.Lerp(result, added, additiveWeight);
				// The additive is dropped only after a fade-out has fully reached zero. A fade-in
				// that has finished keeps running at its target weight.
				if (additiveTargetWeight <= 0f && additiveDone >= additiveTime)
				{
					additive = null;
				}
			}

			transform.position = result.position;
			transform.rotation = result.rotation;
		}
	}
}
