/*
 * Registers the tutorials by ID and reports their progress. Init does nothing while
 * tutorialEnabled is false. Otherwise it shows TutorialModal and registers five tutorials,
 * starting only those allowed by the game configuration.
 */
using System.Collections.Generic;
using System;
using UI;
using UnityEngine;

public class TutorialManager : Manager<TutorialManager> 
{
	public GameObjectRef handTap;
	public GameObjectRef dragArrow;
	public GameObjectRef grootTutoInput;

	public bool tutorialEnabled = true;

	Dictionary<ETutorials, Tutorial> TutorialByID = new Dictionary<ETutorials, Tutorial>();

	public void Init()
	{
		if(tutorialEnabled)
		{
			Dictionary<string, string> config = Manager<FuseManager>.Instance.GameConfiguration;


			// The modal is shown before any tutorial is registered or started.
			UIManager.ShowView<TutorialModal>(ViewLayers.Modal, null);


			InitTutorial( ETutorials.MAIN, new MainTutorial( ETutorials.MAIN ), config );
			InitTutorial( ETutorials.SPIDER_MAN_INPUT, new SpiderManInputTutorial( ETutorials.SPIDER_MAN_INPUT ), config );
			InitTutorial( ETutorials.IRON_MAN_INPUT, new IronManInputTutorial( ETutorials.IRON_MAN_INPUT ), config );
			InitTutorial( ETutorials.GROOT_INPUT, new GrootInputTutorial( ETutorials.GROOT_INPUT ), config );
			InitTutorial( ETutorials.CAPTAIN_INPUT, new CaptainInputTutorial( ETutorials.CAPTAIN_INPUT ), config );
		}
	}

	private void InitTutorial(ETutorials id, Tutorial tutorial, Dictionary<string, string> config)
	{
		TutorialByID[id] = tutorial;
		// A tutorial is registered either way, but it starts only if the config is null, its key
		// is missing, or the lowercased value contains "ison=true". For example, "isOn=TRUE"
		// becomes "ison=true" and the tutorial starts.
		if(config == null || ! config.ContainsKey(TutorialByID[id].GameConfigKey) || config[TutorialByID[id].GameConfigKey].ToLower().Contains("ison=true"))
		{
			TutorialByID[id].Init();
		}
	}

	public Tutorial GetTutorial(ETutorials tutorialID)
	{
		// The dictionary indexer throws KeyNotFoundException for an unregistered ID, for example
		// after Init ran with tutorials disabled; IsTutorialDone returns false instead.
		return TutorialByID[tutorialID];
	}

	public bool IsTutorialDone(ETutorials tutorialID)
	{
		if(TutorialByID.ContainsKey(tutorialID))
		{
			return TutorialByID[tutorialID].IsDone();
		}
		return false;
	}
	
	public bool IsInMainTutorial()
	{
		if(!tutorialEnabled)
			return false;
		
		Tutorial tuto = Manager<TutorialManager>.Instance.GetTutorial( ETutorials.MAIN);
		// Main steps 0 to 2 count as in the tutorial, but theater step 3 does not; the
		// tutorialEnabled guard avoids a lookup that would throw.
		if(tuto.GetCurrentStepID() == 0 || tuto.GetCurrentStepID() == 1 || tuto.GetCurrentStepID() == 2)
			return true;
		return false;
	}
}
