using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Attack qte F.
/// </summary>
public class AttackQteFX : MonoBehaviour
{
    #region Member Fields

    public Transform visual;
    public System.Action<AttackSuccess> OnMouseDownAction;
    public CharacterBone wantedBone;
    public int mAttackCount;

    private Animator mAnimator;

    private Audio.AudioObject spawnAudio;

    public bool fullDisableOnClick = false;

    #endregion


    #region Member Methods
	
	/// <summary>
	/// Start this instance.
	/// </summary>
    void Start()
    {
        mAnimator = GetComponentInChildren<Animator>();
    }

    public void PlaySpawnAudio()
    {
        spawnAudio = Audio.AudioManager.Play(Manager<CombatManager>.Instance.combatAudio.attackTargetIn);
    }

	/// <summary>
	/// Update this instance.
	/// </summary>
    void Update()
    {
        //move towards the camera
        Vector3 axis = Camera.main.transform.position - transform.parent.transform.position;
        axis.Normalize();
        // Placed 0.75 units from the parent toward the camera every frame, so the target stays in
        // front of its character.
        transform.position = transform.parent.transform.position + axis * .75f;
    }

	/// <summary>
	/// Raises the mouse down event.
	/// </summary>
    void OnMouseDown()
    {
        StartCoroutine(OnTargetHit());
    }

	/// <summary>
	/// Ons the target hit.
	/// </summary>
	/// <returns>The target hit.</returns>
    IEnumerator OnTargetHit()
    {
        if (spawnAudio != null)
        {
            spawnAudio.Stop();
        }

        // Prevent multiple click
        GetComponent<SphereCollider>().enabled = false;
        
        // Play attack success animation
        if (!fullDisableOnClick)
        {
            mAnimator.SetTrigger("Success");
        }
        

        // The delay lets the success animation play before the skill reacts.
        yield return new WaitForSeconds(0.2f);

        //announce it to heroeskills
        if (OnMouseDownAction != null)
        {
            OnMouseDownAction(new AttackSuccess(wantedBone));
        }

        if (!fullDisableOnClick)
        {
            GetComponent<SphereCollider>().enabled = true;
        }
        
    }


    void OnDestroy()
    {
        if (spawnAudio != null)
        {
            spawnAudio.Stop();
            spawnAudio = null;
        }

        StopAllCoroutines();
    }

    public void Hide()
    {
        // Set before hiding so a click already in progress does not re-enable the collider.
        fullDisableOnClick = true;
        var renderers = this.gameObject.GetComponentsInChildren<Renderer>();
        foreach (var rend in renderers)
        {
            rend.enabled = false;
        }
    }
    #endregion
}
