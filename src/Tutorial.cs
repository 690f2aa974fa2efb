using System.Collections.Generic;

/// <summary>
/// A list of steps run one after another. Each finished step is saved in the profile (TutorialSave),
/// so a later session resumes at the first unfinished one. Until Init runs, the tutorial reads as done.
/// </summary>
public abstract class Tutorial
{
	private const string SAVE_KEY = "Tutorial_";

	protected List<TutorialStep> stepList = new List<TutorialStep>();
	public int currentStepID;
	/// <summary>
	/// True while the first step of this session is set up, so it can prepare what earlier steps
	/// would have left in place.
	/// </summary>
	public bool launchingFirstStep;

	private ETutorials tutorialID;
	private TutorialStep currentStep;

	public Tutorial(ETutorials tutorialID)
	{
		this.tutorialID = tutorialID;
		CreateStepList();
		currentStepID = stepList.Count;
	}

	public abstract string GameConfigKey { get; }

	public virtual void CreateStepList()
	{
		stepList.Clear();
	}

	public void Init()
	{
		if(Preference.ActiveProfile == null)
			Preference.OnProfileLoaded += OnProfileLoaded;
		else
			OnProfileLoaded();
	}

	private void OnProfileLoaded()
	{
		Preference.OnProfileLoaded -= OnProfileLoaded;
		string key = SAVE_KEY + tutorialID;
		TutorialSave save = Preference.ActiveProfile.HasKey(key) ? Preference.ActiveProfile.GetValue<TutorialSave>(key) : new TutorialSave();
		currentStepID = save.TutorialStepID + 1;
		BeginTutorial();
	}

	protected virtual void BeginTutorial()
	{
		launchingFirstStep = true;
		BeginCurrentStep();
	}

	private void BeginCurrentStep()
	{
		if(currentStepID >= stepList.Count)
			return;
		currentStep = stepList[currentStepID];
		currentStep.OnStepDone += OnStepDone;
		currentStep.Init();
		currentStep.BeginStep();
	}

	private void OnStepDone()
	{
		currentStep.OnStepDone -= OnStepDone;
		currentStep.Dispose();
		TutorialSave save = new TutorialSave();
		save.TutorialStepID = currentStepID;
		Preference.ActiveProfile.SetValue(SAVE_KEY + tutorialID, save);
		currentStepID++;
		launchingFirstStep = false;
		BeginCurrentStep();
	}

	public int GetCurrentStepID()
	{
		return currentStepID;
	}

	public bool IsDone()
	{
		return currentStepID >= stepList.Count;
	}
}
