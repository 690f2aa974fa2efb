/*
 * Shows a score popup: hidden on wake, then Spawn shows the percent and a rating word from the
 * combat manager, and plays the "In" animation.
 */
using UnityEngine;
using TMPro;

public class SpecialInputFeedback : MonoBehaviour {
	public TextMeshProUGUI resultText;
    public TextMeshProUGUI messageText;

	public void Awake(){
        gameObject.SetActive(false);
    }
	
    public void Spawn(int result) {
        gameObject.SetActive(true);
        resultText.text = result.ToString() + "%";
        messageText.text = GetResultText(result);
        GetComponent<Animator>().SetTrigger("In");
    }

    /// <summary>
    /// Bands: up to 33 is ok, 34 to 65 good, 66 to 99 excellent, 100 or more epic; e.g. 66 gives
    /// excellent.
    /// </summary>
    protected string GetResultText(int result) {
        string resultText = string.Empty;
        if(result <= 33) {
            resultText = (string)Manager<CombatManager>.Instance.ok;
        } else if(result<66) {
            resultText = (string)Manager<CombatManager>.Instance.good;
        } else if(result < 100) {
            resultText = (string)Manager<CombatManager>.Instance.excellent;
        } else {
            resultText = (string)Manager<CombatManager>.Instance.epic;
        }
        return resultText;
    }
}
