/*
 * Places the camera at the midpoint of two targets and pulls it back and up as they move apart on
 * X, plus a slow random sway. Each Process call blends toward a random sway offset with a
 * smoothstep. The blend lasts longer the farther the new offset lies from the last one.
 */
using Cameraman;
using System;
using UnityEngine;

[AddComponentMenu("")]
[Inspector.Descriptor(Name = "Versus Fighter Positionner", Description = "The camera tracks targets on the X axis and adjusts zoom to keep them all in the frame.")]
public class CameraVersusFighterPositionner : CameraPositioner
{
    [Inspector.Inspect]
    [Inspector.CreateDerived]
    public CameraTarget characterA = null;
    
    [Inspector.Inspect]
    [Inspector.CreateDerived]
    public CameraTarget characterB = null;

    [Inspector.Inspect]
    public float minCharacterDistance = 0;

    [SerializeField]
    [Inspector.Inspect]
    private Vector3 minDistancePosOffset = new Vector3(0,-1.5f,-3);
    [SerializeField]
    [Inspector.Inspect]
    private Vector3 maxDistancePosOffset = new Vector3(0, 1.5f, -12.5f);

    Vector3 offset;
    Vector3 lastOffset;

    [Inspector.Inspect]
    public float maxCharacaterDistance = 27.0f;

    public override void Init()
    {
        base.Init();
        offset = new Vector3();
        lastOffset = new Vector3();
    }

    /// <summary>
    /// Starting equal to maxWaitTime makes the first Process call pick a sway offset at once.
    /// </summary>
    float waitTimeDone = 4.0f; 
    float maxWaitTime = 4.0f;

    public override CameraTransform Process(CameraTransform transform)
    {
        Vector3 middlePos = (characterA.GetPosition() + characterB.GetPosition()) * 0.5f;
        
        float distance = Math.Abs(characterA.GetPosition().x - characterB.GetPosition().x);
        distance -= minCharacterDistance;
        // This is the gap beyond minCharacterDistance, clamped to [0, maxCharacaterDistance]. With
        // the defaults, a gap of 13.5 gives a blend of 0.5 and an offset of (0, 0, -7.75).
        distance = Mathf.Clamp(distance, 0, maxCharacaterDistance);
        middlePos += Vector3.Lerp(minDistancePosOffset, maxDistancePosOffset, (distance / maxCharacaterDistance));

        float s = (waitTimeDone / maxWaitTime);
        // Smoothstep easing, 3s² - 2s³, makes each sway start and end slowly.
        s = s * s * (3 - 2 * s);
        transform.position = middlePos + Vector3.Lerp(lastOffset, offset, s);
        
        // Sway time is counted with unscaled delta time, so the sway keeps moving while the time
        // scale is changed or zero.
        if (waitTimeDone >= maxWaitTime)
        {
            lastOffset = offset;
            Vector2 v = UnityEngine.Random.insideUnitCircle * 0.5f;
            v.y *= 0.7f;
            offset.x = v.x; offset.y = v.y; offset.z = 0;
            // Normalizing and then scaling gives the XY sway a fixed length of 0.5, so only its
            // direction is random.
            offset.Normalize();
            offset *= 0.5f;
            offset.z = UnityEngine.Random.Range(-0.1f, 0.0f);
            // For example, a sway step of 0.5 units lasts 3.75 seconds.
            maxWaitTime = Vector3.Distance(offset, lastOffset) * 7.5f;
            waitTimeDone = 0;
        }
        else
            waitTimeDone += Time.unscaledDeltaTime;
        
        return transform;
    }
}
