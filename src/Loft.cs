/*
 * Sweeps a cross-section outline along the spline on the same object to build a mesh for the
 * renderer and, when GenerateCollision is set, a simpler one for the collider. Start builds both
 * once. In the editor, while not playing and with UpdateInEditMode set, Update rebuilds them every
 * frame so parameter edits show at once. GenerateLoft places one ring of outline points per
 * segment, stitches neighbouring rings into quads and takes U from each outline point's z.
 */
using UnityEngine;
using System.Collections.Generic;


[RequireComponent(typeof(MeshRenderer))]
[RequireComponent(typeof(Pathing.Spline))]
[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshCollider))]
[ExecuteInEditMode]
public class Loft : MonoBehaviour
{
    public MeshFilter mf;
    public MeshCollider mc;
    public Pathing.Spline spline;
    public bool UpdateInEditMode;
    public bool GenerateCollision;
    public int segmentsVisual = 12;
    public int segmentsCollider = 6;
    public bool UseCurveOrientation = true;

    /// <summary>
    /// Outline shape: a is half the total width, b the width of each raised edge strip, c the strip
    /// height above the surface at y 0, and d the depth of the underside below it.
    /// </summary>
    public float a, b, c, d;

    public bool WrapUArround;
    /// <summary>
    /// Fixed U values per outline corner, used when WrapUArround is off. The centre points of the
    /// surface and underside get U 0.
    /// </summary>
    public float Ua, Ub, Uc, Ud;

    void Start()
    {

        spline = this.GetComponent<Pathing.Spline>();
        mf = this.GetComponent<MeshFilter>();
        mc = this.GetComponent<MeshCollider>();
        mf.sharedMesh = GenerateLoft(segmentsVisual, spline, ParametricRoadProfile(a, b, c, d), UseCurveOrientation);
        if (GenerateCollision)
            mc.sharedMesh = GenerateLoft(segmentsCollider, spline, ParametricRoadProfileCollision(a, b, c, d), UseCurveOrientation);

    }

    void Update()
    {
        if (!Application.isPlaying)
            if (UpdateInEditMode)
            {
                // The meshes built last frame are destroyed as they are replaced.
                DestroyImmediate(mf.sharedMesh);
                mf.sharedMesh = GenerateLoft(segmentsVisual, spline, ParametricRoadProfile(a,b,c,d) , UseCurveOrientation);
                if (GenerateCollision)
                {
                    DestroyImmediate(mc.sharedMesh);
                    mc.sharedMesh = GenerateLoft(segmentsCollider, spline, ParametricRoadProfileCollision(a, b, c, d), UseCurveOrientation);
                }
            }

    }

    Mesh GenerateLoft(int segs , Pathing.Spline s , Vector3[] profile, bool useCurveOri)
        {
			//create a new mesh called "Loft"
			Mesh mesh = new Mesh();
			mesh.name = "Loft";
			mesh.Clear();

			//create a blank vert list
			List<Vector3> allVerts = new List<Vector3>();
			//create a blank triangle list
			List<int> allTris = new List<int>();
			//create a blank list of UV's
			List<Vector2> allUvs = new List<Vector2>();
			//create a blank list of normals
			List<Vector3> allNormals = new List<Vector3>();

			// Vertices are stored ring by ring: point p of segment i sits at index i *
			// profile.Length + p, which the face loop relies on.
			for (int indexSegments = 0; indexSegments < segs; indexSegments++)
			{
				//find the normalized progress value based on the index
				float fProgress = indexSegments / ((float)segs - 1.0f);
				//find the position of the spline at that progress point in local space
                Vector3 _pos = transform.InverseTransformPoint(s.Evaluate(fProgress));
                Quaternion orientation = useCurveOri ? s.EvaluateOrientation(fProgress) : Quaternion.identity;
                // Removing the spline transform's rotation expresses the orientation in the same
                // local space as the position above.
                orientation = Quaternion.Inverse( spline.transform.rotation) * orientation;

                // Outline x and y become offsets across the curve at the spline point, and z is
                // set to 0, so each ring lies flat in the plane this matrix defines.
                Matrix4x4 mLocalToWorld = Matrix4x4.TRS(_pos, orientation, Vector3.one);

                //for each profile vertex transform the point and add to the vertex list
                for (int indexProfile = 0; indexProfile < profile.Length; indexProfile++)
                {

                    Vector3 localPosition = new Vector3(profile[indexProfile].x, profile[indexProfile].y, 0);
					allVerts.Add(mLocalToWorld.MultiplyPoint3x4(localPosition));
				}
			}

			//create the mesh faces
			for (int indexSegments = 0; indexSegments < segs - 1; indexSegments++)
			{
				// Each ring gets only profile.Length - 1 quads, because the last point is not
				// joined back to the first. A closed outline therefore repeats its start at the
				// end, as profile[18] does.
				for (int indexProfile = 0; indexProfile < profile.Length - 1; indexProfile++)
                {
                    //save 6 of their vertex indexes as two triangles
                    int t1 = indexSegments * profile.Length + (indexProfile);
                    int t2 = indexSegments * profile.Length + (indexProfile + 1);
                    int t3 = (indexSegments + 1) * profile.Length + (indexProfile);
                    int t4 = indexSegments * profile.Length + (indexProfile + 1);
                    int t5 = (indexSegments + 1) * profile.Length + (indexProfile + 1);
                    int t6 = (indexSegments + 1) * profile.Length + (indexProfile);
                    allTris.Add(t1);
                    allTris.Add(t2);
                    allTris.Add(t3);
                    allTris.Add(t4);
                    allTris.Add(t5);
                    allTris.Add(t6);
                }
			}

			//create the UV's
			for (int indexSegments = 0; indexSegments < segs; indexSegments++)
			{
				for (int indexProfile = 0; indexProfile < profile.Length; indexProfile++)
				{
					//for each profile vertex at each segment create a UV
                    Vector2 uv = new Vector2();
                    // U comes from the outline point's z, so each outline supplies its own
                    // horizontal texture coordinate. V is i / segs and reaches (segs - 1) / segs
                    // on the last ring, for example 11/12 for 12 segments.
                    uv.x = profile[indexProfile].z;
                    uv.y = (float) indexSegments / (float)segs;

                    allUvs.Add(uv);
				}
			}

			//assign the vertex list
			mesh.vertices = allVerts.ToArray();
			//assign the triangle list
			mesh.triangles = allTris.ToArray();
			//assign the normals
			mesh.normals = allNormals.ToArray();
			//assign the uvs
			mesh.uv = allUvs.ToArray();
            // Normals come from the triangles. Since the outline repeats each corner point, the
            // faces on either side of a corner use separate vertices and shade with a hard edge.
            mesh.RecalculateNormals();
            return (mesh);
    }

    Vector3[] ParametricRoadProfile(float A, float B, float C, float D)
    {
        // This is the sum of the ten edge lengths of the outline, used to spread U over 0 to 1.
        // For example, a 4, b 1, c 0.5 and d 1 give 8 + 3 + 2 + 1 + 6 = 20.
        float CurvedLenght = (2 * A) + (2 * (C + D)) + (2 * B) + (2 * C) + (2 * (A - B));
        float dist = 0;
        // The outline starts at (+a, c) and runs inward along the top of one raised strip, then
        // down to the surface, across it, up and over the other strip, down the outer side to -d,
        // along the underside and back up to the start.
        Vector3[] profile = new Vector3[19];

        if (WrapUArround)
        {
            dist = 0;
            profile[0] = new Vector3(+A, +C, dist);
            profile[1] = new Vector3(+A, +C, dist);
            // U grows by each edge's share of the total length, reaching 1 at profile[18]. With
            // the example above, profile[2] gets 1/20 = 0.05.
            dist = dist + B / CurvedLenght;
            profile[2] = new Vector3(+A - B, +C, dist);
            profile[3] = new Vector3(+A - B, +C, dist);
            dist = dist + C / CurvedLenght;
            profile[4] = new Vector3(+A - B, +0, dist);
            profile[5] = new Vector3(+A - B, +0, dist);
            dist = dist + (A - B) / CurvedLenght;
            profile[6] = new Vector3(+0, 0, dist);
            dist = dist + (A - B) / CurvedLenght;
            profile[7] = new Vector3(-A + B, 0, dist);
            profile[8] = new Vector3(-A + B, 0, dist);
            dist = dist + C / CurvedLenght;
            profile[9] = new Vector3(-A + B, +C, dist);
            profile[10] = new Vector3(-A + B, +C, dist);
            dist = dist + B / CurvedLenght;
            profile[11] = new Vector3(-A, +C, dist);
            profile[12] = new Vector3(-A, +C, dist);
            dist = dist + (C + D) / CurvedLenght;
            profile[13] = new Vector3(-A, -D, dist);
            profile[14] = new Vector3(-A, -D, dist);
            dist = dist + A / CurvedLenght;
            profile[15] = new Vector3(0, -D, dist);
            dist = dist + A / CurvedLenght;
            profile[16] = new Vector3(+A, -D, dist);
            profile[17] = new Vector3(+A, -D, dist);
            dist = dist + (C + D) / CurvedLenght;
            profile[18] = new Vector3(+A, +C, dist);
        }
        else
        {
            profile[0] = new Vector3(+A, +C, Uc);
            profile[1] = new Vector3(+A, +C, Uc);
            profile[2] = new Vector3(+A - B, +C, Ub);
            profile[3] = new Vector3(+A - B, +C, Ub);
            profile[4] = new Vector3(+A - B, +0, Ua);
            profile[5] = new Vector3(+A - B, +0, Ua);
            profile[6] = new Vector3(+0, 0, 0);
            profile[7] = new Vector3(-A + B, 0, Ua);
            profile[8] = new Vector3(-A + B, 0, Ua);
            profile[9] = new Vector3(-A + B, +C, Ub);
            profile[10] = new Vector3(-A + B, +C, Ub);
            profile[11] = new Vector3(-A, +C, Uc);
            profile[12] = new Vector3(-A, +C, Uc);
            profile[13] = new Vector3(-A, -D, Ud);
            profile[14] = new Vector3(-A, -D, Ud);
            profile[15] = new Vector3(0, -D, 0);
            profile[16] = new Vector3(+A, -D, Ud);
            profile[17] = new Vector3(+A, -D, Ud);
            profile[18] = new Vector3(+A, +C, Uc);
        }


        return (profile);
    }

    /// <summary>
    /// The collision outline covers only the top: the two raised strips and the surface between
    /// them, open underneath. It runs from +a to -a like the upper part of the visual outline, and
    /// its z of 0 gives every vertex U 0.
    /// </summary>
    Vector3[] ParametricRoadProfileCollision(float A, float B, float C, float D)
    {
        Vector3[] profile = new Vector3[6];
        profile[5] = new Vector3(-A, +C);
        profile[4] = new Vector3(-A + B, +C);
        profile[3] = new Vector3(-A + B, 0);
        profile[2] = new Vector3(+A - B, 0);
        profile[1] = new Vector3(+A - B, +C);
        profile[0] = new Vector3(+A, +C);

        return (profile);
    }
}
