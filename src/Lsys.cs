/*
 * Grows a branching structure one generation per frame. Each LsysSpawner of the current generation
 * instantiates its targets, and any spawned prefab carrying its own LsysSpawner joins the next
 * generation. After Iteration generations, each spawned object is parented to the spawner that
 * created it, which LsysSpawned records, and its stored values become a pose relative to that
 * spawner.
 */
using UnityEngine;
using System.Collections.Generic;

public class Lsys : MonoBehaviour
{

    public List<LsysSpawner> Roots;

    public int Iteration = 1;

    private List<LsysSpawned> LsysSpawnedList = new List<LsysSpawned>();


    List<LsysSpawner> LastSpawned = new List<LsysSpawner>();


    bool DidParent = false;

	// Use this for initialization
	void Start () {

        // The roots form generation zero. Each Spawn call replaces this list with the spawners it
        // just created.
        LastSpawned.AddRange(Roots);


	}
	
	// Update is called once per frame
	void Update () {

        // One generation runs per frame, and once Iteration reaches 0 the DidParent flag lets
        // Parenting run a single time.
        if (Iteration > 0)
        {
            Spawn();
        }
        else if (DidParent == false)
        {
            Parenting();
            DidParent = true;
        }
	

	}

    void Spawn()
    {
        List<LsysSpawner> newLast = new List<LsysSpawner>();
        foreach (LsysSpawner spawner in LastSpawned)
        {
            newLast.AddRange(spawner.Spawn(ref LsysSpawnedList));
        }
        LastSpawned = newLast;
        Iteration--;
    }

    void Parenting()
    {
        //all parenting is deferred until spawning is done

        foreach (LsysSpawned spawned in LsysSpawnedList)
        {
            // The list is in spawn order, so a spawner from an earlier generation is already
            // placed before its children read its transform here. The stored position and rotation
            // are raw offsets and are mapped into the parent's frame.
            Vector3 NewPosition = spawned.ParentTo.TransformPoint(spawned.transform.position);
            Quaternion NewRotation = spawned.ParentTo.rotation * spawned.transform.rotation;
            // The target scale is local to ParentTo, whose own scale the hierarchy applies.
            Vector3 newScale = spawned.transform.localScale;

            spawned.transform.parent = spawned.ParentTo;

            spawned.transform.position = NewPosition;
            spawned.transform.rotation = NewRotation;
            spawned.transform.localScale = newScale;


        }
    }
}



[System.Serializable]
public class LsysTarget
{
    public Vector3 targetPos;
    public Vector3 targetRot;
    public Vector3 targetScale;
    public GameObject prefabs;
    public Mesh MeshDisplay;

}

public class LsysSpawner : MonoBehaviour
{
    public LsysTarget[] target;


    public List<LsysSpawner> Spawn(ref List<LsysSpawned> LsysSpawnedList)
    {
        List<LsysSpawner> nextSpawners = new List<LsysSpawner>();
        for (int i = 0; i < target.Length; i++)
        {
            // The instantiate position is overwritten just below. The target values are written
            // onto an unparented object and only become offsets from this spawner in
            // Lsys.Parenting.
            GameObject _go = Instantiate(target[i].prefabs, this.transform.position + (target[i].targetPos), this.transform.rotation);
            LsysSpawned _LsysSpawned = _go.AddComponent<LsysSpawned>();
            _LsysSpawned.ParentTo = this.transform;

            LsysSpawnedList.Add(_LsysSpawned);    

            _go.transform.position = target[i].targetPos;
            _go.transform.localRotation = Quaternion.Euler(target[i].targetRot);
            _go.transform.localScale = target[i].targetScale;
            LsysSpawner spawner = _go.GetComponent<LsysSpawner>();
            if (spawner != null)
            {
                nextSpawners.Add(spawner);
            }

            

        }
        return (nextSpawners);
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.yellow;
        Gizmos.matrix = transform.localToWorldMatrix;


        for (int _index = 0; _index < target.Length; _index++)
        {


            // Drawing with this spawner's matrix previews each target where Parenting will finally
            // place it relative to this spawner.
            Gizmos.DrawMesh(target[_index].MeshDisplay, target[_index].targetPos, Quaternion.Euler(target[_index].targetRot), target[_index].targetScale);
        }


    }

}



public class LsysSpawned : MonoBehaviour
{
    public Transform ParentTo;

    
}
