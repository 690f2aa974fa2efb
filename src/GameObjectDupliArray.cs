/*
 * Places Count copies of prefabs picked from InputGameObjects once at Start. With a spline, the
 * copies go along it every Spacing units. Without one, they go in a straight line that steps by
 * OffSet. Along a spline, each copy faces down the tangent and is pushed along the normal by
 * OffSetBinormal, then shifted by OffSet. Every copy gets a -90 degree turn about its own Y axis,
 * plus 180 degrees first when OffSetBinormal is negative. With Combine set, the copies are
 * parented here and then merged per material by MeshCombiner.
 */
using UnityEngine;


public class GameObjectDupliArray : MonoBehaviour
{

    public Vector3 OffSet;
    //the Game Objects to pick from
    public GameObject[] InputGameObjects;
    public float OffSetBinormal ;
    public Pathing.Spline spline;
    //the number of gameobject to create
    public int Count = 1;
    public float Spacing;
    public bool Combine= true;
    void Start()
    {
        SpawnObjects(OffSet, Count);
    }


    void SpawnObjects(Vector3 Direction, int count)
    {
        for (int i = 0; i < count; i++)
        {
            //pick a random prefab
            int prefabIndex = (int) Mathf.Round(ProceduralMathf.SeededRandom(0, InputGameObjects.Length -1, i));
            
            if (spline != null)
            {
                // Copies whose distance would pass the spline's end are skipped, so fewer than
                // Count may appear. For example, Spacing 5 on a 12-unit spline places copies at 0,
                // 5 and 10 only.
                if (i * Spacing < spline.TotalLength)
                {
                    Vector3 position = spline.GetPosition((float)i * Spacing);
                    Quaternion orientation = spline.GetOrientation((float)i * Spacing);


                    Vector3 tangeant = spline.GetTangeant((float)i * Spacing);
                    Vector3 Normal = orientation.RotationMatrix().GetColumn(0);
                    Vector3 Binormal = Vector3.Cross(tangeant, Normal);
                    Matrix4x4 TBN = new Matrix4x4();
                    TBN.SetColumn(0, position.ToVector4(1));
                    TBN.SetColumn(1, Normal.ToVector4(1));
                    TBN.SetColumn(2, Binormal.ToVector4(1));
                    TBN.SetColumn(3, tangeant.ToVector4(1));

                    //BinormalQuaternion
                    Quaternion look = Quaternion.LookRotation(tangeant, Binormal);




                    position += Normal * OffSetBinormal;
                    position = (position + OffSet);


                    GameObject _go = Instantiate(InputGameObjects[prefabIndex], position, look);
                    if (OffSetBinormal < 0)
                    {
                        _go.transform.Rotate(new Vector3(0, 180, 0), Space.Self);
                    }
                    _go.transform.Rotate(new Vector3(0, -90, 0), Space.Self);
                    if (Combine)
                        _go.transform.parent = this.transform;
                }
            
            }
            else
            {
                
                //Calculate its position
                //Instantiate it into the scene with no rotation
                Vector3 position = (i* Direction);
                GameObject _go = Instantiate(InputGameObjects[prefabIndex], position , Quaternion.identity);

                if (OffSetBinormal < 0)
                {
                    _go.transform.Rotate(new Vector3(0, 180, 0), Space.Self);
                }
                _go.transform.Rotate(new Vector3(0, -90, 0), Space.Self);
                if(Combine)
                _go.transform.parent = this.transform;
            }

        }

        if(Combine)
        MeshCombiner.CombineChildren(this.transform);

    }
}
