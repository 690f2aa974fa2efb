/*
 * Runs a five-step beam timing sequence. Begin plays the CenterBeamIn animation, shows the first
 * idle object and starts SpawnNodes, which aims every node from NodeList at a randomly drawn
 * anchor and then calls SpawnBeam. Each beam uses the next stored anchor and node and a random
 * entry from BeamList. Its IronManBeamEventListener first allows clicks, then opens the hit
 * window, then ends the step as a miss. GoToNextStep scores the step, unhooks the listener, and
 * either spawns the next beam or starts EndInput, which reports the result, calls the callback and
 * destroys Parent.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class QTEIronMan : QTE
{

	public Camera QTECam;

	public GameObject 	CenterBeamIn;
	public GameObject 	CenterBeamOut;

    public GameObject Parent;

	public List<GameObject> BeamList;
	public List<GameObject> UsedBeamList;

	public List<GameObject> NodeList;
	public List<GameObject> UsedNodeList;

	public List<Transform>	BeamAnchorsList;

	public List<GameObject> ActivationList;

	public List<GameObject> 	IdleList;

	/// <summary>
	/// Drives both the step count and the result ratio, so at least five spawned nodes and five
	/// BeamList entries must exist.
	/// </summary>
	private const int INPUT_COUNT = 5;
	private int StepCountdown = INPUT_COUNT;

	private int						SuccessCount;
	private IronManBeamEventListener CurrentBeamEventListener;
	private bool 					CurrentInputHasBegun;

	private Animator 				CurrentNode;
	private Animator 				CurrentBeam;

	private List<GameObject> 		SpawnedNodeList = new List<GameObject>();
	private List<Transform> 		UsedAnchorList	= new List<Transform>();

    public Audio.AudioItem SuccessSFX;
    public Audio.AudioItem FailSFX;

	private CombatHUDScreen 		combatHud;

    /// <summary>
    /// When set, any click made while listening counts as a hit, even before the window opens.
    /// </summary>
    [HideInInspector]
    public bool allowOnlySuccess;

    private bool InputDone;

    private bool CanListenToInput;

    public override void Begin()
    {
		combatHud = Manager<CombatManager>.Instance.CombatHud;
        StartCoroutine(PlayQTE());
    }

	IEnumerator PlayQTE()
	{
		CenterBeamIn.SetActive(true);
		yield return StartCoroutine(WaitForAnimation(CenterBeamIn.GetComponent<Animation>()));
		CenterBeamIn.SetActive(false);

		// The visible idle always sits at index SuccessCount, which is 0 at the start.
		IdleList[SuccessCount].SetActive(true);

		StartCoroutine(SpawnNodes());
	}

	IEnumerator SpawnNodes()
	{
		// The count is read once because the loop empties NodeList. Each anchor is removed after
		// use, so no two nodes share one, and BeamAnchorsList needs at least as many entries as
		// there are nodes.
		int nodeCount = NodeList.Count;
		while(nodeCount > 0)
		{
			int randomBeamAnchorIndex = Random.Range(0, BeamAnchorsList.Count);
			Transform beamAnchor = BeamAnchorsList[randomBeamAnchorIndex];
			BeamAnchorsList.RemoveAt(randomBeamAnchorIndex);

			GameObject node = NodeList[0];
			NodeList.RemoveAt(0);
			UsedNodeList.Add(node);

			Vector3 lookDir = transform.position - beamAnchor.position;
			// Points the node along the line from its anchor toward this object, with its up axis
			// facing the camera.
			node.transform.rotation = Quaternion.LookRotation(lookDir, -QTECam.transform.forward);

			UsedAnchorList.Add(beamAnchor);
			SpawnedNodeList.Add(node);
			node.SetActive(true);	

			nodeCount--;
			yield return new WaitForSeconds(0.1f);
		}

		SpawnBeam();
	}

    // Update is called once per frame
    public void Update()
    {
        // On pressing the input button (mouse click)
        if (Input.GetMouseButtonDown(0))
        {
            OnInput();
        }
    }

	public Camera GetCamera()
	{
		return QTECam;
	}

	public void OnBeginListenToInput()
	{
		CanListenToInput = true;
	}

	/// <summary>
	/// Opens the hit window: from now on a click is a success, and a miss reads as too late.
	/// </summary>
	public void OnBeginInput()
	{
		CurrentNode.SetTrigger("Over");
		CurrentInputHasBegun = true;
		GameAction.DispatchEvent("nodeReached");
	}

	public GameObject GetCurrentNode()
	{
		return CurrentNode.gameObject;
	}

	/// <summary>
	/// The window closed with no click, so the step is scored as a miss.
	/// </summary>
	public void OnEndInput()
	{
		GoToNextStep(false);
	}

	void SpawnBeam()
	{		
		// Reset so the new beam ignores clicks until its own listener fires.
		CanListenToInput    = false;
		CurrentInputHasBegun= false;

		GameObject currentBeam = null;

		//Setup anchor
		Transform beamAnchor = UsedAnchorList[0];
		// Anchors and nodes were added in pairs, so taking the front of both lists pairs each beam
		// with the anchor its node was aimed from.
		UsedAnchorList.RemoveAt(0);

		//Setup single beam
		int randomInt = Random.Range(0, BeamList.Count);
		currentBeam = BeamList[randomInt];
		BeamList.RemoveAt(randomInt);

		UsedBeamList.Add(currentBeam);

		//Setup current beam
		Vector3 lookDir = transform.position - beamAnchor.position;
		currentBeam.transform.rotation = Quaternion.LookRotation(lookDir, -QTECam.transform.forward);
		currentBeam.transform.position = beamAnchor.position;

		currentBeam.SetActive(true);
		CurrentBeam = currentBeam.GetComponentInChildren<Animator>();

		//Setup Node
		CurrentNode = SpawnedNodeList[0].GetComponentInChildren<Animator>();
		SpawnedNodeList.RemoveAt(0);

		//Setup listener
		CurrentBeamEventListener = currentBeam.GetComponentInChildren<IronManBeamEventListener>();
		CurrentBeamEventListener.BeginToListenInput += OnBeginListenToInput;
		CurrentBeamEventListener.BeginInput += OnBeginInput;
		CurrentBeamEventListener.EndInput += OnEndInput;
    }

    void OnInput()
    {
        // Clicks count only while listening and before the end; a click before BeginInput is a
        // miss shown as too soon.
        if (!InputDone && CanListenToInput)
        {
            GoToNextStep(CurrentInputHasBegun || allowOnlySuccess);
        }
    }

    private IEnumerator EndInput()
    {
		// Set first so clicks during the ending animations are ignored.
		InputDone = true;

		// Example: 4 of 5 hits shows 80 and passes 0.8.
		int result = Mathf.RoundToInt(100f * (SuccessCount / (float)INPUT_COUNT));
		combatHud.PlaySpecialInputResult(result ,new Vector2(.5f, .5f));

		// Clamped to the last index so a full score cannot index past the list.
		int idleToDeactivate = Mathf.Min(SuccessCount, IdleList.Count-1);
		IdleList[idleToDeactivate].SetActive(false);

		// Play beams out animation && deactivate the node
		for (int i = 0; i < UsedBeamList.Count; ++i)
		{
			UsedBeamList[i].GetComponentInChildren<Animator>().SetTrigger("Out");
		}

		for (int i = 0; i < UsedNodeList.Count; ++i)
		{
			UsedNodeList[i].SetActive(false);
		}

		UsedNodeList.Clear();
		UsedBeamList.Clear();
		UsedBeamList = null;
		UsedNodeList = null;

        CenterBeamOut.SetActive(true);
        yield return StartCoroutine(WaitForAnimation(CenterBeamOut.GetComponent<Animation>()));

        //Success/fail result
        yield return new WaitForSeconds(1);

        //you did x/5
        if (callback != null)
            callback((SuccessCount / (double)INPUT_COUNT));

        Destroy(Parent);
    }

	/// <summary>
	/// The argument decides the score; CurrentInputHasBegun only picks the miss message.
	/// </summary>
	void GoToNextStep(bool aSuccess)
    {
        GameAction.DispatchEvent("inputDone");

		if(aSuccess)
		{
            Audio.AudioManager.Play(SuccessSFX);
			combatHud.PlayFeedback(2, (string)Manager<CombatManager>.Instance.perfect);

			// hide current idle
			IdleList[SuccessCount].SetActive(false);

			SuccessCount++;

			// show next idle
			if (SuccessCount < IdleList.Count)
			{
				IdleList[SuccessCount].SetActive(true);
			}
		}
		else
		{
            Audio.AudioManager.Play(FailSFX);
            if (CurrentInputHasBegun)
			{
				combatHud.PlayFeedback(1, (string)Manager<CombatManager>.Instance.tooLate);
			}
			else
			{
				combatHud.PlayFeedback(2, (string)Manager<CombatManager>.Instance.tooSoon);
			}
		}

		if(aSuccess)
		{
			CurrentNode.SetTrigger("Success");
			CurrentBeam.SetTrigger("Success");
			// SuccessCount was just incremented, so the first hit plays ActivationList[0].
			StartCoroutine(PlayActivation(SuccessCount - 1));
		}
		else
		{
			CurrentBeam.SetTrigger("Fail");
			CurrentNode.SetTrigger("Missed");
		}

		// Unhooked before the next beam so the finished beam's later events, such as its EndInput
		// after a hit, cannot score another step.
		CurrentBeamEventListener.BeginToListenInput -= OnBeginListenToInput;
		CurrentBeamEventListener.BeginInput -= OnBeginInput;
		CurrentBeamEventListener.EndInput -= OnEndInput;
		CurrentBeamEventListener = null;
		

        // Counts down from 5: while the count is still 1 or more, another beam spawns, and the
        // step that reaches 0 ends the sequence, giving five beams.
        StepCountdown--;
        if (StepCountdown >= 1)
        {
            SpawnBeam();
        }
        else
        {
            StartCoroutine(EndInput());
        }
    }

	/// <summary>
	/// Activation steps beyond the list are skipped.
	/// </summary>
	IEnumerator PlayActivation(int activationStep)
	{
		if(activationStep < ActivationList.Count)
		{
			ActivationList[activationStep].SetActive(true);
			yield return StartCoroutine(WaitForAnimation(ActivationList[activationStep].GetComponent<Animation>()));
			ActivationList[activationStep].SetActive(false);
		}
	}

    /// <summary>
    /// Always yields at least one frame, then keeps waiting while the animation reports playing.
    /// </summary>
    IEnumerator WaitForAnimation(Animation animation)
    {
        do
        {
            yield return null;
        } while (animation.isPlaying);
    }
}
