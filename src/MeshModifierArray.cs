/*
 * Builds one mesh that holds Count copies of InputMesh and assigns it to this object's MeshFilter
 * and, when AssignCollider is set, to its MeshCollider. Each copy is shifted to the spline point
 * at s * Spacing when a spline is set, or by OffSet * s otherwise. ReadMesh copies the input
 * arrays that GenerateMeshArray then repeats. In the editor, Update rereads and rebuilds every
 * frame, so changes to the input show at once.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class MeshModifierArray : MonoBehaviour
{

    public bool AssignCollider;
    public Vector3 OffSet;
    public Mesh InputMesh;
    public Pathing.Spline spline;
    private Vector3[] CachedVertices;
    private int[] CachedIndex;
    private Vector3[] CachedNormals;
    private Vector2[] CachedUvs;
    private Color[] CachedColors;
    public float Spacing;
    public int Count = 1;
    private Mesh OutMesh;
    private Mesh StartMesh;

    void Start()
    {
        // A single output mesh is created here and then cleared and refilled on every rebuild, so
        // the same mesh object stays assigned to the filter and collider.
        StartMesh = new Mesh();
        StartMesh.name = "Array";
        ReadMesh();
        OutMesh = GenerateMeshArray(OffSet, Count);
        this.GetComponent<MeshFilter>().sharedMesh = OutMesh;
        if (AssignCollider)
        {
            MeshCollider mc = this.GetComponent<MeshCollider>();
            if (mc != null)
            { 
                mc.sharedMesh = OutMesh;
            }
        }
    }

    void Update()
    {
        //to enable editor refresh
        if (Application.isEditor && InputMesh != null)
        {
            ReadMesh();
            OutMesh = GenerateMeshArray(OffSet, Count);
            this.GetComponent<MeshFilter>().sharedMesh = OutMesh;
            if (AssignCollider)
            {
                MeshCollider mc = this.GetComponent<MeshCollider>();
                if (mc != null)
                {
                    mc.sharedMesh = OutMesh;
                }
            }
        }
    }

    void ReadMesh()
    {
        CachedVertices = InputMesh.vertices;
        CachedIndex = InputMesh.triangles;
        CachedUvs = InputMesh.uv;
        CachedNormals = InputMesh.normals;
        CachedColors = InputMesh.colors;

    }



    Mesh GenerateMeshArray(Vector3 Direction, int count)
    {
        StartMesh.Clear();
        List<Vector3> allVerts = new List<Vector3>();
        List<int> allTris = new List<int>();
        List<Vector2> allUvs = new List<Vector2>();
        List<Vector3> allNormals = new List<Vector3>();
        List<Color> allColors = new List<Color>();

        // Copies are written one after another: for an input of n vertices, copy s occupies vertex
        // indices s * n to s * n + n - 1.
        for (int s = 0; s < count; s++)
        {
            for (int i = 0; i < CachedVertices.Length; i++)
            {
                if (spline != null)
                {
                    allVerts.Add(CachedVertices[i] + spline.GetPosition(s * Spacing));
                }
                else
                {
                    allVerts.Add(CachedVertices[i] + Direction * s);
                }
                // UVs, normals and colours are copied per vertex unchanged; only positions move.
                allUvs.Add(CachedUvs[i]);
                allNormals.Add(CachedNormals[i]);
                allColors.Add(CachedColors[i]);

            }

            for (int i = 0; i < CachedIndex.Length; i++)
            {
                // Triangle indices are shifted by the same amount so each copy uses its own
                // vertices. For example, with 24 input vertices, index 3 of copy 2 becomes 51.
                int offset = (s) * CachedVertices.Length;

                allTris.Add(CachedIndex[i] + offset);

            }
        }

        StartMesh.vertices = allVerts.ToArray();
        StartMesh.triangles = allTris.ToArray();
        StartMesh.uv = allUvs.ToArray();
        StartMesh.normals = allNormals.ToArray();
        StartMesh.colors = allColors.ToArray();

        return (StartMesh);
    }
}
