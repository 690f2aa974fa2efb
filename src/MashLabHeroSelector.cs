/*
 * Shows one hero slot in the Mash Lab. The portrait depends on whether the hero is selected,
 * locked or available. Selection is held in MashLabScreen.Selected, so SelectHero deselects the
 * old slot before marking this one. The glow is a delayed hint that lights after five seconds.
 */
using UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using Inspector;

[Serializable]
public class MashLabHeroSelector : MonoBehaviour
{
    bool isSelected;

    [HideInInspector]
    CharacterDefinition hero;

    [SerializeField]
    GameObject lockObject;
    [SerializeField]
    RawImage portrait;
    [SerializeField]
    GameObject glow;

    public bool IsSelected
    {
        get { return isSelected; }
        set
        {
            isSelected = value;
            // Sets the screen-wide selection to this slot, or clears it to null, before refreshing
            // so RefreshState sees the new value.
            MashLabScreen.Instance.Selected = isSelected ? this : null;

            RefreshState();
        }
    }

    public void StartGlow()
    {
        // Started by name because StopGlow stops it by name, and Unity's string StopCoroutine only
        // stops coroutines started with the string overload.
        StartCoroutine("GlowTimer");
    }

    public void StopGlow()
    {
        StopCoroutine("GlowTimer");
        glow.SetActive(false);
    }

    IEnumerator GlowTimer()
    {
        yield return new WaitForSeconds(5f);
        glow.SetActive(true);
    }

    public CharacterDefinition Hero
    {
        get { return hero; }
        set
        {
            hero = value;
            // Refreshes at once so the portrait and lock match the new hero.
            RefreshState();
        }
    }

    public void RefreshState()
    {
        bool locked = !Manager<CharacterManager>.Instance.IsIdUnlocked(hero.Id);

        // Any glow already showing is cleared on each refresh.
        glow.SetActive(false);

        // The selected portrait takes priority over the locked one; a selected locked hero still
        // shows the lock icon, because lockObject follows only the unlock status.
        if(MashLabScreen.Instance.Selected == this)
        {
            portrait.texture = hero.mashlabPortraitSelected;
        }
        else if(locked)
        {
            portrait.texture = hero.mashlabPortraitLocked;
        }
        else
        {
            portrait.texture = hero.mashlabPortraitAvailable;
        }

        lockObject.SetActive(locked);
    }

    public void SelectHero(bool forceSelection = false)
    {
        // Parsed as (not already selected and colliders not loading) or forced, so forceSelection
        // bypasses both checks.
        if(MashLabScreen.Instance.Selected != this && !Manager<MashLabManager>.Instance.IsLoadingColliders || forceSelection)
        {
            if(MashLabScreen.Instance.Selected != null)
            {
                // Deselecting first sets Selected to null; setting IsSelected next leaves it
                // pointing at this slot.
                MashLabScreen.Instance.Selected.IsSelected = false;
            }

            IsSelected = true;
            GameAction.DispatchEvent("OnHeroClicked");
        }
    }

}
