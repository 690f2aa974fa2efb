/*
 * Runs a directional drag minigame. After a half-second intro, six targets are placed in a ring
 * around the web, some are locked in advance, and the rest are offered one at a time in random
 * order. For each offered target the player must drag from the press point in about the same
 * screen direction as the target before an input timer runs out. A hit locks the target and tweens
 * a web bone onto it, while a miss or a timeout just removes it. When no targets are left, the hit
 * ratio goes to the HUD and the callback, the targets are destroyed and Parent is destroyed. The
 * timer and arrow coroutines are started by name so that StopCoroutine by string can cancel them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

//Spider man QTE, where a player has to drag to a certain direction when they see the indication on the sides.
public class QTESpider : QTE
{
    #region Variables

    /// <summary>
    /// Number of targets in the ring; web bones are picked by target index, so the web needs at
    /// least this many bones.
    /// </summary>
    private const float TARGET_COUNT = 6.0f;
    public GameObject Parent;
    public Camera QTECam;
    public GameObject hand1Container;
    public GameObject hand2Container;
    public GameObject spideyWeb;
    public GameObject targetPrefab;
    public GameObject attachFXPrefab;
    public Audio.AudioItem SuccessSFX;
    public Audio.AudioItem FailSFX;
    public Animator MasterAnimator;

    private GameObject qteSpideyCenterPrefab;
    private GameObject qteSpideyTargetPrefab;
    private GameObject qteSpideyAttach;
    private List<GameObject> targetLeft = new List<GameObject>();
    private List<QTESpideyTarget> targetList = new List<QTESpideyTarget>();
    private GameObject currentTarget;
    private Vector2 currentTargetScreenDir;
    private CombatHUDScreen combatHud;
    private float maxInputTime = 2.5f;
    /// <summary>
    /// A drag counts as a hit when its direction is within 35 degrees of the web-to-target screen
    /// direction.
    /// </summary>
    private float maxAngleTolerance = 35.0f;
    private bool mustRemoveDrag;
    /// <summary>
    /// True while a target is offered and accepting a drag; it is cleared during the 0.75 s pause
    /// after a hit.
    /// </summary>
    private bool waitingForInput;
    /// <summary>
    /// How many targets the player gets to shoot; the other TARGET_COUNT - webToShoot are locked in
    /// advance by PresetWeb.
    /// </summary>
    private int webToShoot;
    [HideInInspector]
    public float timeMultiplier = 1.0f;
    [HideInInspector]
    public bool waitForGoodInput;

    #endregion

    #region Functions

    /// <summary>
    /// Raised once when TrackInput starts, after the first target is shown.
    /// </summary>
    public event Action InputBegin;

    public override void Begin()
    {
        webToShoot = Manager<CombatManager>.Instance.CombatSettings.SpidermanWebToShoot;	
		maxInputTime = Manager<CombatManager>.Instance.CombatSettings.SpiderManMaxInputTime;
		
        qteSpideyTargetPrefab = targetPrefab;
        combatHud = Manager<CombatManager>.Instance.CombatHud;
        // The attach effect is created here without a parent, so OnDestroy destroys it explicitly.
        qteSpideyAttach = UnityEngine.Object.Instantiate(attachFXPrefab);
        qteSpideyAttach.SetActive(false);
        spideyWeb.GetComponent<QTESpideyWeb>().Initialize(qteSpideyAttach);
        StartCoroutine(PlayIn());
    }

    private IEnumerator PlayIn()
    {
        yield return new WaitForSeconds(0.5f);
        OnInDone();
    }

    private void OnInDone()
    {
        GameAction.DispatchEvent("OverrideSpiderManSettings");

        // Targets must exist before PresetWeb picks from targetLeft and before TrackInput shows
        // the first one.
        SpawnTargets();
        PresetWeb();

        // TrackInput runs synchronously up to its first yield, so the first target is already
        // chosen when the drag hint below asks for the current target.
        StartCoroutine(TrackInput());

        if (Manager<TutorialManager>.Instance.IsTutorialDone(ETutorials.SPIDER_MAN_INPUT))
        {
            ShowDragAction dragAction = new ShowDragAction(
                Manager<QuickTimeEventManager>.Instance.GetSpidermanQTEGameObject,
                Manager<QuickTimeEventManager>.Instance.GetSpiderManCurrentTarget,
                1,
                Manager<QuickTimeEventManager>.Instance.GetSpiderQTECamera
            );
            dragAction.DoAction();

            // ShowNextTarget has already run for the first target, so the hint stays up during
            // that target and is removed when the next one is shown.
            mustRemoveDrag = true;
        }

        GameAction.DispatchEvent("SpiderManInputBegin");
    }

    private void PresetWeb()
    {
        // E.g. webToShoot 4 locks 2 random targets now and leaves 4 to play; a webToShoot of 6 or
        // more locks none.
        float targetToActivateCount = TARGET_COUNT - webToShoot;
        for (int i = 0; i < targetToActivateCount; i++)
        {
            int randomTargetStartIndex = UnityEngine.Random.Range(0, targetLeft.Count);
            GameObject randomWeb = targetLeft[randomTargetStartIndex];
            randomWeb.SetActive(true);
            randomWeb.GetComponent<QTESpideyTarget>().SetActiveTarget(true);
            randomWeb.GetComponent<QTESpideyTarget>().SetLocked(true);
            // The target's index in targetList picks the web bone, so each ring position always
            // uses the same bone.
            int targetIndex = targetList.IndexOf(randomWeb.GetComponent<QTESpideyTarget>());
            QTESpideyWeb web = spideyWeb.GetComponent<QTESpideyWeb>();
            web.SetVisible(true);
            web.AttachBone(randomWeb.transform, targetIndex);

            targetLeft.Remove(randomWeb);
        }
    }

    private void SpawnTargets()
    {
        // Targets sit 60 degrees apart on a unit circle. Adding PI puts i = 0 directly below the
        // web (sin 0, cos -1), and later targets continue around from there.
        float angle = ((Mathf.PI * 2.0f) / TARGET_COUNT);
        float radius = 1.0f;

        for (int i = 0; i < TARGET_COUNT; i++)
        {
            GameObject targetObject = UnityEngine.Object.Instantiate(qteSpideyTargetPrefab);
            // Local positions are set in QTECam's space, offset from the web's own local position.
            targetObject.transform.parent = QTECam.transform;
            targetObject.SetActive(false);
            Vector3 targetPos = new Vector3();
            targetPos.x = spideyWeb.transform.localPosition.x + Mathf.Sin(angle * i + Mathf.PI) * radius;
            targetPos.y = spideyWeb.transform.localPosition.y + Mathf.Cos(angle * i + Mathf.PI) * radius;
            targetPos.z = spideyWeb.transform.localPosition.z;
            targetObject.transform.localPosition = targetPos;
            QTESpideyTarget target = targetObject.AddComponent<QTESpideyTarget>();
            target.Initialize();
            targetList.Add(target);
            targetLeft.Add(targetObject);
        }
    }

    public void OnShoot()
    {
        spideyWeb.GetComponent<QTESpideyWeb>().ShootFX();
    }

    //Track input of the players, which only works when dragging, which is not all of the finger touches, and when there is still things to shoot
    private IEnumerator TrackInput()
    {
        bool tracking = false;
        Vector3 startPos = new Vector3();
        int connectCount = 0;
        ShowNextTarget();

        if (InputBegin != null)
        {
            InputBegin();
        }

        // Ends once every target has been hit, missed, timed out or locked in advance.
        while (targetLeft.Count > 0)
        {
            if (Input.GetMouseButtonDown(0))
            {
                tracking = true;
                startPos = Input.mousePosition;
            }
            else if (Input.GetMouseButtonUp(0))
            {
                tracking = false;
            }
            else if (tracking)
            {
                if (waitingForInput)
                {
                    // Measured from the press point. A drag longer than 1% of the screen width
                    // (about 19 px on a 1920-wide screen) is judged once, and tracking stops, so
                    // the next target needs a new press.
                    Vector2 screenDir = Input.mousePosition - startPos;
                    if (screenDir.magnitude > Screen.width * 0.01f)
                    {
                        tracking = false;
                        float angle = Vector2.Angle(screenDir, currentTargetScreenDir);
                        int targetIndex = targetList.IndexOf(currentTarget.GetComponent<QTESpideyTarget>());
                        // The target is removed before the hit test, so each target gets a single
                        // attempt.
                        targetLeft.Remove(currentTarget);

                        if (angle < maxAngleTolerance)
                        {
                            MasterAnimator.SetTrigger("shoot");
                            Audio.AudioManager.Play(SuccessSFX);
                            connectCount++;
                            targetList[targetIndex].SetLocked(true);
                            combatHud.PlayFeedback(2, (string)Manager<CombatManager>.Instance.perfect);
                            QTESpideyWeb web = spideyWeb.GetComponent<QTESpideyWeb>();
                            web.SetVisible(true);
                            web.AttachBone(currentTarget.transform, targetIndex);
                            // After a hit the next target follows a 0.75 s pause; after a miss it
                            // is shown at once.
                            StartCoroutine(WaitAndShowNextTarget());
                        }
                        else
                        {
                            Audio.AudioManager.Play(FailSFX);
                            targetList[targetIndex].SetActiveTarget(false);
                            combatHud.PlayFeedback(1, (string)Manager<CombatManager>.Instance.missed);
                            ShowNextTarget();
                        }
                    }
                }
            }

            yield return null;
        }

        // The score is hits over webToShoot, e.g. 3 of 4 gives 75 and the callback 0.75.
        var result = Mathf.RoundToInt(100.0f * ((float)connectCount / (float)webToShoot));
        combatHud.PlaySpecialInputResult(result, new Vector2(0.5f, 0.5f));
        MasterAnimator.SetTrigger("out");
        // Gives the out animation time to play before cleanup.
        yield return new WaitForSeconds(1.5f);

        for (int i = 0; i < targetList.Count; i++)
        {
            Destroy(targetList[i].gameObject);
        }
        targetList.Clear();

        if (callback != null)
        {
            callback(connectCount / (double)webToShoot);
        }
        Destroy(Parent);
    }

    private IEnumerator WaitAndShowNextTarget()
    {
        waitingForInput = false;
        // The string form stops the timer because ShowNextTarget starts it by name; without this
        // the timer could report too late on a target already hit.
        StopCoroutine("RunInputTimer");
        yield return new WaitForSeconds(0.75f);
        ShowNextTarget();
    }

    private Vector2 GetFeedbackPosition(Transform transform)
    {
        Vector3 position = QTECam.WorldToScreenPoint(transform.position);
        // Flips y so the origin is at the top left of the screen, and truncates to whole pixels.
        return new Vector2((int)position.x, Screen.height - (int)position.y);
    }

    private void OnDestroy()
    {
        Destroy(spideyWeb);
        Destroy(qteSpideyAttach);

        targetLeft.Clear();

        combatHud = null;
    }

    public Camera GetCamera()
    {
        return QTECam;
    }

    private void ShowNextTarget()
    {
        waitingForInput = true;
        // Stops any timer left from the previous target before a new one may start.
        StopCoroutine("RunInputTimer");

        if (mustRemoveDrag)
        {
            mustRemoveDrag = false;
            RemoveVisualOnUI removeDrag = new RemoveVisualOnUI(1);
            removeDrag.DoAction();
        }

        if (targetLeft.Count > 0)
        {
            int randomTargetStartIndex = UnityEngine.Random.Range(0, targetLeft.Count);
            currentTarget = targetLeft[randomTargetStartIndex];
            currentTarget.SetActive(true);
            currentTarget.GetComponent<QTESpideyTarget>().SetActiveTarget(true);
            SpawnArrow(currentTarget);
            // Screen direction in pixels from the web to the target, which TrackInput compares
            // drag directions against.
            currentTargetScreenDir = QTECam.WorldToScreenPoint(currentTarget.transform.position) -
                                     QTECam.WorldToScreenPoint(spideyWeb.transform.position);
            StartCoroutine("RunInputTimer");
        }

        // Dispatched even when no target is left.
        GameAction.DispatchEvent("SpiderManInputDone");
    }

    public GameObject GetCurrentTarget()
    {
        return currentTarget;
    }

    private void SpawnArrow(GameObject aTarget)
    {
        StopCoroutine("RotateArrow");

        // Faces from the web toward the target, with up pointing toward the camera.
        Quaternion targetRotation = Quaternion.LookRotation(aTarget.transform.position - spideyWeb.transform.position,
            -QTECam.transform.forward);
        // Started by name so the StopCoroutine above can cancel a rotation still in progress.
        StartCoroutine("RotateArrow", targetRotation);
    }

    private IEnumerator RotateArrow(Quaternion aTo)
    {
        // Both hands turn from hand1's current rotation over 0.25 s; Quaternion.Slerp clamps
        // progress past 1, so the last step lands on the target rotation.
        Quaternion fromRotation = hand1Container.transform.rotation;
        float progress = 0.0f;
        while (progress < 1.0f)
        {
            progress += Time.deltaTime / 0.25f;
            hand1Container.transform.rotation = Quaternion.Slerp(fromRotation, aTo, progress);
            hand2Container.transform.rotation = Quaternion.Slerp(fromRotation, aTo, progress);
            yield return null;
        }
    }

    private IEnumerator RunInputTimer()
    {
        // With maxInputTime 2.5, the first 1.25 s is real time and the next 1.25 is counted down
        // scaled by timeMultiplier, so a multiplier of 0.5 stretches that part to 2.5 s.
        float halfMaxTime = maxInputTime * 0.5f;
        yield return new WaitForSeconds(halfMaxTime);
        float timeLeft = halfMaxTime;
        while (timeLeft > 0.0f || waitForGoodInput)
        {
            timeLeft -= Time.deltaTime * timeMultiplier;
            yield return null;
        }

        Audio.AudioManager.Play(FailSFX);
        currentTarget.GetComponent<QTESpideyTarget>().SetActiveTarget(false);
        combatHud.PlayFeedback(0, (string)Manager<CombatManager>.Instance.tooLate);
        // A timed-out target is removed like a miss, and the next one is shown.
        targetLeft.Remove(currentTarget);
        ShowNextTarget();
    }

    public GameObject GetGameObject()
    {
        return hand1Container;
    }

    #endregion
}
