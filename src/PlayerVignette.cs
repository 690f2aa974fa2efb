/*
 * Shows the player's head icon on the level map and drives its show and hide animations through
 * animator triggers. OnHidden passes the end of hiding on to LevelScreen.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerVignette : MonoBehaviour
{
    public const float Y_OFFSET_FROM_NODE = 30f;

    [SerializeField]
    private Animator animator;
    [SerializeField]
    private RawImage headImage;

    private void Start()
    {
        // The icon comes from the head id in the current player mash data.
        SetHero(Manager<CharacterManager>.Instance.GetCharacterDefinitionById(Manager<CombatManager>.Instance.playerMashData.headId));
    }

    public void Hide()
    {
        animator.SetTrigger("Hide");
    }

    public void Show()
    {
        animator.SetTrigger("Show");
    }

    /// <summary>
    /// Uses its own trigger, Force_Show, separate from Show.
    /// </summary>
    public void ForceShow()
    {
        animator.SetTrigger("Force_Show");
    }

    public void OnHidden()
    {
        // LevelScreen is told once the vignette has finished hiding.
        LevelScreen.Instance.OnVignetteHidden();
    }

    public void OnShown()
    {
        
    }

    public void SetHero(CharacterDefinition hero)
    {
        headImage.texture = hero.headIconDefault;
    }
}
