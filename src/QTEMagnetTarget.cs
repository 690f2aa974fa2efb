/*
 * Keeps a magnet target floating at a fixed x and y offset from the point 1.5 units ahead of the
 * camera, bobbing it vertically, until QTEMagnet flags it as magneted and takes over its movement.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class QTEMagnetTarget : MonoBehaviour
{
    public GameObject spore;
    public bool mIsMagneted = false;
    
    private Vector3 mOffset;
    private float mSinIncrement;

    public void Initialize(Vector3 aOffset)
    {
        mOffset = aOffset;

        StartCoroutine(UpdateOffset());
        spore.transform.localRotation = Quaternion.Euler(0,Random.Range(0.0f, 360.0f),0);
    }

    private IEnumerator UpdateOffset()
    {
        Vector3 newPos = new Vector3();
        // A random phase keeps the targets from bobbing in step.
        mSinIncrement = Random.Range(0.0f, 10.0f);
        // Checked once per frame; setting mIsMagneted from outside ends the loop and leaves the
        // target where it is.
        while (!mIsMagneted)
        {
            // Sin minus 0.5 ranges from -1.5 to 0.5, so the bob spans -0.075 to 0.025 units; only
            // x and y of the offset are used, while z follows the camera point.
            float yAdditionalOffset = (Mathf.Sin(mSinIncrement) - 0.5f) * 0.05f;
            newPos = Camera.main.transform.position + (Camera.main.transform.forward * 1.5f);
            newPos.x += mOffset.x;
            newPos.y += mOffset.y + yAdditionalOffset;
            transform.position = newPos;
            mSinIncrement += Time.deltaTime;
            yield return null;
        }
    }

    private void OnDestroy()
    {
        StopAllCoroutines();
    }
}
