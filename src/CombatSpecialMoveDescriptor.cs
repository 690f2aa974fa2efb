/*
 * Logic actions that script a special move between the attacker and the target CombatManager
 * currently holds, with SpecialMoveActor choosing which of the two a step drives. Effects start
 * either in Play or in Enable, and Play returns true once the step is finished. Instant effects
 * finish at once; timed ones wait on a coroutine, a frame delay or a hit event.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Inspector;
using Logic;

using UnityEngine;

[AddComponentMenu("")]
[Inspector.Descriptor(Name = "Apply force")]
public class ApplyForce : CharacterLogicAction
{
    [SerializeField]
    [Inspect]
    private bool forwardForce;
    [SerializeField]
    [Inspect]
    private float xForce;
    [SerializeField]
    [Inspect]
    private float yForce;
    [SerializeField]
    [Inspect]
    private bool resetBeforeApply = true;

    public override bool Play()
    {
        // Player characters face +x, so a forward push is +1 for the player and -1 for the other
        // side, and a backward push flips both; e.g. xForce 5 forward on the non-player gives x =
        // -5.
        float charDir = forwardForce ? (character.isPlayer ? 1 : -1) : (character.isPlayer ? -1 : 1);
        Vector3 appliedForce = Vector3.zero;
        appliedForce.x = xForce * charDir;
        appliedForce.y = yForce;

        // Zeroing velocity first makes the resulting velocity equal appliedForce instead of adding
        // to the current motion.
        if (resetBeforeApply)
        {
            character.GetComponent<Rigidbody>().velocity = Vector3.zero;

        }
        // VelocityChange adds the vector straight to velocity, ignoring mass.
        character.GetComponent<Rigidbody>().AddForce(appliedForce, ForceMode.VelocityChange);

        return true;
    }
}


[Inspector.Descriptor(Name = "Do special attack damage")]
[AddComponentMenu("")]
public class DoSpecialAttackDamage : CharacterLogicAction {

    public override void Enable()
    {
        base.Enable();
        // Damage is dealt once when the step is enabled; Play then reports completion immediately.
        character.DoSpecialAttackDamage();
    }

    public override bool Play()
    {
        return true;
    }
}

[Inspector.Descriptor(Name = "Get In Melee Range")]
[AddComponentMenu("")]
public class GetInMeleeRange : CharacterLogicAction
{

    [SerializeField]
    [Inspect]
    private bool playDashAnim = true;

    [Inspect]
    [SerializeField]
    private float totalTime = 0.3f;

    [SerializeField]
    [Inspect]
    private float targetDist = 1;

    private bool done;

    public override void Enable()
    {
        base.Enable();

        StartCoroutine(Move());
    }

    public override bool Play()
    {
        return done;
    }

    private IEnumerator Move()
    {
        if (playDashAnim)
        {
            character.Animator.SetBool("DashForward", true);
            character.Animator.SetTrigger("StartForwardDash");
        }
        yield return null;

        float timeDone = 0;
        Vector3 startPos = character.transform.position;
        // Both positions are sampled once, so later movement of the other isn't followed; endPos
        // also takes the other's y and z.
        Vector3 endPos = other.transform.position;
        float charOffsetX = 1.5f;
        // The stop point sits 1.5 * targetDist on the character's own side of the other: a player
        // with targetDist 1 and the other at x = 10 ends at x = 8.5.
        float dir = character.isPlayer ? -targetDist : targetDist;
        endPos.x += (charOffsetX)*(dir);
        // With totalTime 0 the loop is skipped and the character snaps straight to endPos.
        while (timeDone < totalTime)
        {
            character.transform.position = Vector3.Lerp(startPos, endPos, timeDone / totalTime);
            timeDone += Time.deltaTime;
            yield return null;
        }
        // The last lerp fraction stays below 1, so the exact end position is set here.
        character.transform.position = endPos;

        if(playDashAnim)
            character.Animator.SetBool("DashForward", false);
        done = true;
    }
}

[Inspector.Descriptor(Name = "Set Animator Trigger")]
[AddComponentMenu("")]
public class SetAnimatorTrigger : CharacterLogicAction
{
    [Inspect]
    [SerializeField]
    private Character.AnimatorTrigger trigger;

    private bool waitedAfterSet = false;

    // we need to wait at least 1 frame after setting the trigger before marking action as finished,
    // else if next action happens immediately (meaning, within the same frame), other logic actions that
    // check within that frame will get previous (old) value, and will assume action is complete, by time this
    // action has updated the animator to process the trigger.
    private bool isFirstFrame = true;
    public override bool Play()
    {

        // Play finishes on its third call: the first sets the trigger, the second marks the wait,
        // the third returns true.
        if(isFirstFrame)
        {
            character.SetTrigger(trigger);
            isFirstFrame = false;
            return false;
        }

        if (waitedAfterSet)
            return true;
        else
        {
            waitedAfterSet = true;
            return false;
        }
    }
}

public class SpecialMoveActor : LogicActor
{
    [Inspect]
    public bool isAttacker = false;
    private GameObject instance;
    
    /// <summary>
    /// Resolved from CombatManager on every read; assignments are ignored.
    /// </summary>
    public override GameObject Instance
    {
        get
        {
            if (isAttacker)
                return Manager<CombatManager>.Instance.specialMoveActor.gameObject;
            else
                return Manager<CombatManager>.Instance.specialMoveTarget.gameObject;
        }
        set {}
    }

    public Character Character
    {
        get 
        {
            if (isAttacker)
                return Manager<CombatManager>.Instance.specialMoveActor;
            else
                return Manager<CombatManager>.Instance.specialMoveTarget;    
        }
    }
}

[Inspector.Descriptor(Name = "Wait for hit event")]
[AddComponentMenu("")]
public class WaitForHitEvent : CharacterLogicAction
{

    private bool eventReceived = false;

    public override void Enable()
    {
        base.Enable();
        // The handler unsubscribes itself after the first hit, so Play stays true from then on.
        character.OnHitEvent += OnHitEvent;
    }

    public override bool Play()
    {
        return eventReceived;
    }

    void OnHitEvent()
    {
        eventReceived = true;
        character.OnHitEvent -= OnHitEvent;
    }

    /// <summary>
    /// Detaches the handler when no hit arrived before destruction.
    /// </summary>
    private void OnDestroy()
    {
        character.OnHitEvent -= OnHitEvent;
    }
}
