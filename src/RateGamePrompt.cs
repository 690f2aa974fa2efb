/*
 * A rating prompt in three steps. EnjoyGame hides the first panel and shows either the rate panel
 * or the help panel, depending on the answer. Answering yes to Rate listens for the leaving-app
 * result and, on success, marks the game as rated and closes this view, then shows the store link.
 * Answering no to Rate, and any call to LetUsHelp, records Maybe. Answering yes to LetUsHelp shows
 * an age gate and opens a mail link only on SUCCESS.
 */
using UnityEngine;

public class RateGamePrompt : UI.View
{

    #region MonoBehaviour

    [SerializeField]
    GameObject enjoyingGameContent;

    [SerializeField]
    GameObject letUsHelpContent;

    [SerializeField]
    GameObject rateGameContent;

    void Start()
	{
	}
	
	void OnDestroy()
	{
	}

    #endregion

    public void EnjoyGame(bool answer)
    {
        enjoyingGameContent.SetActive(false);
        if (answer)
        {
            rateGameContent.SetActive(true);
        }
        else
        {
            letUsHelpContent.SetActive(true);
        }
    }

    public void Rate(bool answer)
    {
        if (answer)
        {
            LeavingAppPrompt.onLeavingApp += delegate (object sender, bool success) { if (success) { Manager<RateManager>.Instance.Rated(); UI.UIManager.CloseView(this); } };
            UI.UIManager.ShowView<LeavingAppPrompt>(UI.ViewLayers.Prompt, new LeavingAppPromptInfo(Manager<LinkManager>.Instance.storeLink));
        }
        else
        {
            Manager<RateManager>.Instance.Maybe();
        }
    }

    public void LetUsHelp(bool answer)
    {
        Manager<RateManager>.Instance.Maybe();
        if (answer)
        {
            AgeGatePrompt.onAgeGate += (object o, AgeGatePrompt.Result result) => 
			{ if (result == AgeGatePrompt.Result.SUCCESS) Application.OpenURL("mailto:support@company.example"); };
            UI.UIManager.ShowView<AgeGatePrompt>(UI.ViewLayers.Prompt, new UI.AgeGateInfo(13));
        }
    }


}
