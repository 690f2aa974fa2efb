/*
 * Turns animation events into camera shakes, small at 0.2 and big at 0.5.
 */
using UnityEngine;

public class AnimationEventReceiver : MonoBehaviour
{
    public void SmallShake() { Manager<CameraManager>.Instance.DoCamShake(0.2f); }
    public void BigShake() { Manager<CameraManager>.Instance.DoCamShake(0.5f); }
}
