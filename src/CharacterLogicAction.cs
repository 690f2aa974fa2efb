/*
 * Base for special-move actions: Init casts the actor to SpecialMoveActor, then caches its
 * character and that character's target for subclasses and GetXDistanceToOther.
 */
using Inspector;
using Logic;

using UnityEngine;

/// <summary>
/// Set of descriptors to control special moves.
/// </summary>
public abstract class CharacterLogicAction : LogicAction
{
    protected SpecialMoveActor actor;
    protected Character character;
    protected Character other;

    public override void Init()
    {
        base.Init();
        actor = Actor as SpecialMoveActor;
        character = actor.Character;
        other = character.Target; 
    }

    protected float GetXDistanceToOther()
    {
        return Mathf.Abs(character.transform.position.x - other.transform.position.x);
    }
}
