/*
 * Drives a skinned web mesh whose bones can be sent onto targets. AttachBone moves the bone chosen
 * by index to a target with an eased tween. Once the tween ends, Update pins that bone to the
 * target every frame. ShootFX places and replays a shared attach effect aimed away from the most
 * recently attached target. Initialize must be called first, since it stores the effect that
 * ShootFX uses.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class QTESpideyWeb : MonoBehaviour
{
    #region Variables

    public List<Transform> m_BoneList = new List<Transform>();
    public SkinnedMeshRenderer mSkinnedMeshRenderer;

    private GameObject attachFX;
    private Transform lastTarget;
    private Dictionary<Transform, Transform> mBoneByAttach = new Dictionary<Transform, Transform>();

    #endregion
    
    #region Functions    

    // Use this for initialization
    public void Initialize(GameObject aAttachFX)
    {
        attachFX = aAttachFX;

        for (int i = m_BoneList.Count - 1; i >= 0; i--)
        {
            // Pulls each bone in to 20% of its local offset, gathering the web near its root
            // before any bone is attached.
            m_BoneList[i].localPosition *= 0.2f;
        }
        
        SetVisible(false);
    }

    public void ShootFX()
    {
        // Turning the effect off and on enables it again, so it replays even if it was already
        // active.
        attachFX.SetActive(false);
        attachFX.SetActive(true);
        attachFX.transform.position = transform.position;
        // lastTarget is set only when a bone tween starts, so ShootFX needs an earlier AttachBone
        // call.
        attachFX.transform.rotation = Quaternion.LookRotation(transform.position - lastTarget.position);
    }

    public void AttachBone(Transform aAttach, int aBoneId)
    {
        StartCoroutine(TweenBone(m_BoneList[aBoneId], aAttach));
    }

    private IEnumerator TweenBone(Transform aBone, Transform aTarget)
    {
        lastTarget = aTarget;
        float progress = 0.0f;
        Vector3 boneStartPos = aBone.transform.position;
        // The bone is first placed on the target; the loop then lerps it from its start point over
        // about one second, eased by TweenFunctions.easeOutElastic.
        aBone.position = aTarget.transform.position;
        while (progress < 1.0f)
        {
            progress += Time.deltaTime;
            float tweenProgress = TweenFunctions.easeOutElastic(0.0f, 1.0f, progress);
            Vector3 newPos = Vector3.Lerp(boneStartPos, aTarget.transform.position, tweenProgress);
            aBone.position = newPos;
            yield return null;
        }

        // The bone is registered only after the tween, so Update does not fight the tween;
        // attaching the same bone again replaces its earlier target.
        mBoneByAttach[aBone] = aTarget;
    }

    private void Update()
    {
        foreach (KeyValuePair<Transform, Transform> keyValue in mBoneByAttach)
        {
            // Keeps attached bones on their targets even when the targets move.
            keyValue.Key.position = keyValue.Value.position;
        }
    }

    public void SetVisible(bool visible)
    {
        mSkinnedMeshRenderer.enabled = visible;
    }

    private void OnDestroy()
    {
        mBoneByAttach.Clear();
        mBoneByAttach = null;
        m_BoneList.Clear();
        m_BoneList = null;
    }
    
    #endregion
}
