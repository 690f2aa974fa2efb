/*
 * Runs a timed collection minigame. Begin scatters targets on a plane 1.5 units in front of the
 * camera. A coroutine then moves this object toward the held pointer and pulls in any target that
 * comes within magnet range. A target in range is flagged, which ends its own camera-following
 * loop so this script can drag it. Within 0.075 units the target is collected, scored and replaced
 * by a one-second effect. The loop ends after five seconds or when no targets remain, then reports
 * to the HUD and the callback and destroys this object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class QTEMagnet : QTE
{
    public GameObject mTargetPrefab;
    public GameObject mTargetCollectFX;
    public Audio.AudioItem grootLoop;

    private Plane mPlane;
    /// <summary>
    /// Seconds of play, counted down every frame in TrackPlayerInput whether or not the pointer is
    /// held.
    /// </summary>
    private float mTimeLeft = 5.0f;
    private List<QTEMagnetTarget> mTargetList;
    /// <summary>
    /// Running score out of 100, raised by valuePerTarget for each collected target and passed to
    /// the callback as mResult / 100.
    /// </summary>
    private double mResult;
    private double valuePerTarget;

    private List<GameObject> collectFXList = new List<GameObject>();
    /// <summary>
    /// Number of spawn attempts in Begin; an attempt whose ray misses the plane adds no target.
    /// </summary>
    private int targetCount = 20;

    private int TotalSpawn;
    private int Collected;
    private float magnetStrength;

    public override void Begin()
    {
        magnetStrength = Manager<CombatManager>.Instance.CombatSettings.GrootMagnetStrength;
        mTargetList = new List<QTEMagnetTarget>();
        // Integer division: 100 / 20 gives 5, so collecting all 20 targets reaches 100; a count
        // that does not divide 100 drops the remainder (30 would give 3 each).
        valuePerTarget = 100 / targetCount;
        // The plane faces the camera, 1.5 units ahead; both spawning and pointer tracking project
        // screen points onto it.
        mPlane = new Plane(-Camera.main.transform.forward,
            Camera.main.transform.position + Camera.main.transform.forward * 1.5f);

        TotalSpawn = targetCount;
        for (int i = 0; i < targetCount; i++)
        {
            // Spawn points are random within the middle 60% of the screen on each axis, e.g. x
            // between 384 and 1536 on a 1920-wide screen.
            Ray ray = Camera.main.ScreenPointToRay(
                new Vector3(
                    UnityEngine.Random.Range(
                        Screen.width * 0.2f,
                        Screen.width * 0.8f
                    ),
                    UnityEngine.Random.Range(
                        Screen.height * 0.2f,
                        Screen.height * 0.8f
                    ),
                    0.0f
                )
            );

            float rayDistance;
            if (mPlane.Raycast(ray, out rayDistance))
            {
                GameObject newTarget = Instantiate(mTargetPrefab);
                newTarget.transform.position = ray.GetPoint(rayDistance);
                QTEMagnetTarget script = newTarget.GetComponent<QTEMagnetTarget>();
                // The offset from the camera lets the target keep its place relative to the camera
                // while it floats.
                script.Initialize(newTarget.transform.position - Camera.main.transform.position);
                mTargetList.Add(script);
            }
        }

        Audio.AudioManager.Play(grootLoop);
        // Started last, so the target list and the plane are ready when the coroutine reads them.
        StartCoroutine(TrackPlayerInput());
    }

    private IEnumerator TrackPlayerInput()
    {
        // The magnet starts where the screen centre meets the plane.
        Ray ray = Camera.main.ScreenPointToRay(new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0.0f));

        float rayDistance;
        if (mPlane.Raycast(ray, out rayDistance))
        {
            transform.position = ray.GetPoint(rayDistance);
        }

        // Ends on timeout or once every target has been collected.
        while (mTimeLeft > 0.0f && mTargetList.Count > 0)
        {
            if (Input.GetMouseButton(0))
            {
                GameAction.DispatchEvent("PressedGrootQTE");
                ray = Camera.main.ScreenPointToRay(Input.mousePosition);

                if (mPlane.Raycast(ray, out rayDistance))
                {
                    // Using Time.deltaTime as the MoveTowards step caps the magnet at one unit per
                    // second, so it trails the pointer instead of jumping to it.
                    transform.position = Vector3.MoveTowards(
                        transform.position,
                        ray.GetPoint(rayDistance),
                        Time.deltaTime
                    );
                }

                // Targets are only attracted or collected while the button is held.
                TrackTargets();
            }

            mTimeLeft -= Time.deltaTime;
            yield return null;
        }

        // Targets not collected are destroyed before the result is shown.
        for (int i = 0; i < mTargetList.Count; i++)
        {
            Destroy(mTargetList[i].gameObject);
        }
        mTargetList.Clear();

        CombatHUDScreen combatHud = Manager<CombatManager>.Instance.CombatHud;
        // The HUD shows Collected over TotalSpawn, e.g. 13 of 20 gives 65, and the callback 0.65.
        var result = Mathf.RoundToInt(100.0f * Collected / TotalSpawn);
        combatHud.PlaySpecialInputResult(result, new Vector2(0.5f, 0.5f));
        Audio.AudioManager.Stop(grootLoop);

        if (callback != null)
        {
            callback(mResult / 100);
        }
        // Destroying this object runs OnDestroy, which removes any collect effects still waiting
        // out their second.
        UnityEngine.Object.Destroy(gameObject);
    }

    /// <summary>
    /// Measures distance in x and y only, ignoring z. A target that comes within magnetStrength is
    /// flagged. From the next call on it is pulled toward the magnet until it is within 0.075 and
    /// collected.
    /// </summary>
    private void TrackTargets()
    {
        var playerPos = new Vector2(transform.position.x, transform.position.y);
        for (int i = 0; i < mTargetList.Count; i++)
        {
            var targetPos = new Vector2(mTargetList[i].transform.position.x, mTargetList[i].transform.position.y);
            float distance = Vector2.Distance(
                playerPos, targetPos
            );

            if (mTargetList[i].mIsMagneted)
            {
                if (distance <= 0.075f)
                {
                    Collected ++;
                    mResult += valuePerTarget;
                    StartCoroutine(SpawnCollectFX(mTargetList[i].transform.position));
                    Destroy(mTargetList[i].gameObject);
                    mTargetList.RemoveAt(i);
                }
                else
                {
                    Vector3 offset = transform.position - mTargetList[i].transform.position;
                    offset.Normalize();

                    // The pull per call grows as the target nears: with magnetStrength 0.5 and
                    // distance 0.3 it moves 0.2 * 0.125 = 0.025 units; at or beyond magnetStrength
                    // it does not move.
                    mTargetList[i].transform.position += offset * Mathf.Max(0.0f, (magnetStrength - distance) * 0.125f);
                }
            }
            else if (distance <= magnetStrength)
            {
                // Flagging also ends the target's UpdateOffset loop, so it stops following the
                // camera and only this method moves it.
                mTargetList[i].mIsMagneted = true;
            }
        }
    }

    /// <summary>
    /// The effect is parented here and listed so that OnDestroy can remove it if the minigame ends
    /// before the one-second wait does.
    /// </summary>
    private IEnumerator SpawnCollectFX(Vector3 pos)
    {
        GameObject fx = Instantiate(mTargetCollectFX);
        fx.transform.position = pos;
        fx.transform.parent = transform;
        collectFXList.Add(fx);
        yield return new WaitForSeconds(1.0f);
        collectFXList.Remove(fx);
        Destroy(fx);
    }

    /// <summary>
    /// Coroutines stop when this object is destroyed, so effects whose own Destroy would never be
    /// reached are cleared here.
    /// </summary>
    private void OnDestroy()
    {
        for (int i = 0; i < collectFXList.Count; i++)
        {
            Destroy(collectFXList[i]);
        }
        collectFXList.Clear();
        collectFXList = null;
        mTargetCollectFX = null;
        StopAllCoroutines();
    }
}
