/*
 * Controls one ring target of the spider minigame, which can be shown or hidden through its mesh
 * renderer and switched into a locked state through its Animator.
 */
using UnityEngine;

public class QTESpideyTarget : MonoBehaviour
{
    #region Variables
    public bool connected = false;

    private Vector3 mInitialPos;
    private float mSinIncrement;
    private LineRenderer mLineRenderer;
    private MeshRenderer mVisual;
    #endregion
    
    #region Functions
    public void Initialize()
    {
        mVisual = GetComponent<MeshRenderer>();
        mInitialPos = transform.localPosition;
        // Targets start hidden, and QTESpider reveals them through SetActiveTarget.
        SetActiveTarget(false);
    }
	
	public void SetActiveTarget(bool active)
    {
        // Only the renderer is toggled, so a hidden target keeps its transform and stays in the
        // spider's lists.
        mVisual.enabled = active;
    }

    public void SetLocked(bool locked)
    {
        GetComponent<Animator>().SetBool("Locked", locked);

        if (locked)
        {
            // Locking shrinks the target to a scale of 0.02; unlocking leaves the scale as it is.
            transform.localScale = new Vector3(0.02f, 0.02f, 0.02f);
        }
    }
    
    private void OnDestroy()
    {
        StopAllCoroutines();

        // If a line renderer is referenced, its whole GameObject is destroyed along with the
        // target.
        if (mLineRenderer)
        {
            Destroy(mLineRenderer.gameObject);
        }
    }
    #endregion
}
