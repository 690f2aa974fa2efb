/*
 * Animates a health bar image and floating heal and damage labels. SetHp stops the fill, colour
 * and flash coroutines by name, picks a colour band from hp / maxHp, then restarts a 0.5 s fill
 * tween and a 0.75 s colour tween, plus an endless flash in the lowest band. Heal and Damage put
 * their label at the current fill edge at full opacity and restart a coroutine that fades and
 * lifts it before hiding it.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LifeBar : MonoBehaviour
{
    public Image barImage;
    public TextMeshProUGUI heal;
    public TextMeshProUGUI damage;
    public Color COLOR_LIFE_BAR_NORMAL = new Color(80f / 255f, 199f / 255f, 0f);
    public Color COLOR_LIFE_BAR_MEDIUM = new Color(204f / 255f, 0f, 0f);
    public Color COLOR_LIFE_BAR_CRITICAL = new Color(1f, 204f / 255f, 0f);
    public Color COLOR_LIFE_BAR_FLASH = new Color(1f, 192f / 255f, 0f);

    public float normalLifeThresold = 0.75f;
    public float mediumLifeThresold = 0.5f;
    public float criticalLifeThresold = 0.3f;

    void Awake()
    {
        // Both labels stay hidden until Heal or Damage shows them.
        heal.gameObject.SetActive(false);
        damage.gameObject.SetActive(false);
    }

    public void SetHp(float hp, float maxHp)
    {
        // Stopping first lets a new call restart the tweens from the bar's current fill and
        // colour, and ends flashing once the ratio climbs back above criticalLifeThresold.
        StopCoroutine("UpdateLife");
        StopCoroutine("FlashLifeBar");
        StopCoroutine("UpdateColor");
        
        float ratio = hp / maxHp;

        // Normal is the fallback, so a ratio at or above normalLifeThresold, including exactly
        // 0.75 with the defaults, keeps it.
        Color targetColor = COLOR_LIFE_BAR_NORMAL;
        // With the defaults, a ratio of 0.6 picks the medium colour, while 0.4 and 0.3 both pick
        // the critical colour, but only 0.3 and below also flash.
        if (ratio < normalLifeThresold && ratio > mediumLifeThresold)
        {
            targetColor = COLOR_LIFE_BAR_MEDIUM;
        }
        else if (ratio <= mediumLifeThresold && ratio > criticalLifeThresold)
        {
            targetColor = COLOR_LIFE_BAR_CRITICAL;
        }
        else if (ratio <= criticalLifeThresold)
        {
            targetColor = COLOR_LIFE_BAR_CRITICAL;
            // Each call that lands in this band restarts the flash, so its 0.75 s wait begins
            // again.
            StartCoroutine("FlashLifeBar");
        }

        // The ratio itself is the target fill, so the fill tracks hp / maxHp.
        StartCoroutine("UpdateLife", ratio);
        StartCoroutine("UpdateColor", targetColor);
    }

    IEnumerator UpdateColor(Color targetColor)
    {
        float progress = 0f;
        Color startColor = barImage.color;
        while(progress < 1)
        {
            // Dividing by 0.75 makes progress reach 1 after 0.75 s, and clamping puts the last
            // frame exactly on targetColor.
            progress += Time.deltaTime / 0.75f;
            progress = progress > 1 ? 1 : progress;
            barImage.color = Color.Lerp(startColor, targetColor, TweenFunctions.easeOutQuad(0f, 1, progress));
            yield return null;
        }
    }

    IEnumerator UpdateLife(float targetFill)
    {
        float progress = 0f;
        float startFill = barImage.fillAmount;
        while (progress < 1)
        {
            // Same scheme over 0.5 s. startFill is read when the coroutine starts, so an
            // interrupted tween resumes from wherever it stopped.
            progress += Time.deltaTime / 0.5f;
            progress = progress > 1 ? 1 : progress;
            float newFill = TweenFunctions.easeOutQuad(startFill, targetFill, progress);
            barImage.fillAmount = newFill;
            yield return null;
        }
    }

    /// <summary>
    /// Swings between the flash and critical colours every 0.5 s without end, once UpdateColor's
    /// 0.75 s tween is over; the first swing starts from the colour that tween left. Color.Lerp
    /// clamps its factor, so a progress past 1 still lands on the end colour.
    /// </summary>
    IEnumerator FlashLifeBar()
    {
        yield return new WaitForSeconds(0.75f);
        Color startColor = barImage.color;
        Color endColor = COLOR_LIFE_BAR_FLASH;
        while(true)
        {
            float progress = 0f;
            while (progress < 1f)
            {
                progress += Time.deltaTime / 0.5f;
                barImage.color = Color.Lerp(startColor, endColor, progress);
                yield return null;
            }

            startColor = barImage.color;
            endColor = endColor == COLOR_LIFE_BAR_CRITICAL ? COLOR_LIFE_BAR_FLASH : COLOR_LIFE_BAR_CRITICAL;
        }
    }

    public void Heal(string text)
    {
        Color color = heal.color;
        Vector3 pos = heal.transform.localPosition;
        pos.y = 0;
        // The label x follows the fill edge, offset 100 units left: a 400-wide bar at fill 0.5
        // gives x = 100. fillAmount may be mid-tween at this point.
        pos.x = barImage.rectTransform.rect.width * barImage.fillAmount - 100;
        // Full alpha undoes any fade left behind by an interrupted HideHeal.
        color.a = 1f;
        heal.color = color;
        heal.transform.localPosition= pos;
        heal.text = "+" + text;
        heal.gameObject.SetActive(true);
        // Restarting means a second heal during a fade begins the 50-step fade again.
        StopCoroutine("HideHeal");
        StartCoroutine("HideHeal");
    }

    public void Damage(string text)
    {
        Color color = damage.color;
        Vector3 pos = damage.transform.localPosition;
        pos.y = 0;
        pos.x = barImage.rectTransform.rect.width * barImage.fillAmount - 100;
        color.a = 1f;
        damage.color = color;
        damage.transform.localPosition = pos;
        damage.text = "-" + text;
        damage.gameObject.SetActive(true);
        StopCoroutine("HideDamage");
        StartCoroutine("HideDamage");
    }

    IEnumerator HideHeal()
    {
        // Over 50 physics steps, alpha falls from 1 to 0.02 while the label rises 1 unit per step,
        // 50 units in all, and then the label is hidden. Real duration depends on the fixed
        // timestep.
        int max = 50;
        for(int i=0;i<max;++i)
        {
            Color color = heal.color;
            Vector3 pos = heal.transform.localPosition;
            color.a = 1 -((float)i/max);
            heal.color = color;
            pos.y += 1;
            heal.transform.localPosition = pos;
            yield return new WaitForFixedUpdate();
        }

        heal.gameObject.SetActive(false);
    }

    IEnumerator HideDamage()
    {
        int max = 50;
        for (int i = 0; i < max; ++i)
        {
            Color color = damage.color;
            Vector3 pos = damage.transform.localPosition;
            color.a = 1 - ((float)i / max);
            damage.color = color;
            pos.y += 1;
            damage.transform.localPosition = pos;
            yield return new WaitForFixedUpdate();
        }

        damage.gameObject.SetActive(false);
    }
}
