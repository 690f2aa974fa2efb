/*
 * Shows a special-move button whose fill eases toward the player's capped energy ratio, turning on
 * a ready effect and sound once it reaches full; SetVisible keeps that effect tied to the ready
 * state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class SpecialMoveButton : MonoBehaviour {

    public RawImage     specialMoveButtonImage;
    public Image        specialMoveButtonFill;
    public GameObject   specialMoveReadyFx;
    public GameObject   activateSpecialMoveFx;

    private Coroutine UpdateProgressFillCoroutine;

    public void SetProgress(Character player, float meterCap) {
        float previousMeter = specialMoveButtonFill.fillAmount;
        // Energy ratio clipped to the cap, e.g. 50 of 100 gives 0.5, while a cap of 0.8 keeps a
        // full meter at 0.8 so it never turns ready.
        float progress = Mathf.Min(meterCap, player.SpecialMoveEnergy / player.MaxSpecialMoveEnergy);

        // Stops a running tween first; the new one starts from the current, possibly mid-tween,
        // fill.
        if (UpdateProgressFillCoroutine != null) {
            StopCoroutine(UpdateProgressFillCoroutine);
            UpdateProgressFillCoroutine = null;
        }

        if (gameObject.activeSelf) {
            UpdateProgressFillCoroutine = StartCoroutine(UpdateProgressFill(previousMeter, progress));
        }

        if (progress >= 1) {
            ready = true;
            //particules apparition
            if (previousMeter < 1) {
                OnSpecialReady();
            }
        }
        else {
            ready = false;
            specialMoveReadyFx.SetActive(false);
        }
    }

    private IEnumerator UpdateProgressFill(float from, float to) {
        float progress = 0;
        while (progress< 1) {
            // The tween lasts about half a second.
            progress += Time.deltaTime / 0.5f;
            progress = progress > 1 ? 1 : progress;
            specialMoveButtonFill.fillAmount = TweenFunctions.easeOutQuad(from, to, progress);
            yield return null;
        }
    }

    private void OnSpecialReady() {
        specialMoveReadyFx.SetActive(true);
        Audio.AudioManager.Play(Manager<CombatManager>.Instance.combatAudio.specialReady);
    }

    public void SetVisible(bool visible) {
        specialMoveReadyFx.SetActive(visible && ready);
        gameObject.SetActive(visible);
    }

    public void SetImage(int heroId) {
        specialMoveButtonImage.texture = Manager<CharacterManager>.Instance.GetCharacterDefinitionById(heroId).specialMoveButtonImage;
    }

    private bool ready;
}
