/*
 * Merges the meshes under a transform into one mesh per material, held under a child named
 * CombinerRoot. Both overloads first remove an existing CombinerRoot, so a repeat call replaces
 * earlier results, then build a fresh root with an identity local transform. For each material,
 * they gather the renderers that use exactly that one material. When more than one is found, their
 * meshes are baked into a single mesh in the root's space and the source renderers are disabled.
 * The overload without a material list collects the materials itself and returns the new root.
 */
using System.Collections.Generic;
using UnityEngine;

public static class MeshCombiner
{
    public static void CombineChildren(Transform target, Material[] materials)
    {
        Transform root = target.FindChild("CombinerRoot");
        if (root)
        {
            Object.DestroyImmediate(root.gameObject);
        }

        root = new GameObject("CombinerRoot").transform;
        root.parent = target;
        root.localPosition = Vector3.zero;
        root.localRotation = Quaternion.identity;
        root.localScale = Vector3.one;

        for (int i = 0; i < materials.Length; i++)
        {
            List<MeshFilter> listMeshFilters = FindMeshRendererWithMaterial(target, materials[i]);
            // A material used by only one renderer is left alone, and that renderer stays enabled.
            if (listMeshFilters.Count > 1)
            {
                Combine(root, listMeshFilters, materials[i]);
            }
        }
    }
    public static Transform CombineChildren(Transform target)
    {
        Material[] allMaterials = FindAllMaterialsInTransform(target);

        Transform root = target.FindChild("CombinerRoot");
        if (root)
        {
            Object.DestroyImmediate(root.gameObject);
        }

        root = new GameObject("CombinerRoot").transform;
        root.parent = target;
        root.localPosition = Vector3.zero;
        root.localRotation = Quaternion.identity;
        root.localScale = Vector3.one;

        for (int i = 0; i < allMaterials.Length; i++)
        {
            List<MeshFilter> listMeshFilters = FindMeshRendererWithMaterial(target, allMaterials[i]);
            if (listMeshFilters.Count > 1)
            {
                Combine(root, listMeshFilters, allMaterials[i]);
            }
        }

        return root;
    }

    private static Material[] FindAllMaterialsInTransform(Transform target)
    {
        // Collects unique non-null materials in order of first appearance, including those on the
        // target's own renderer. Empty material slots are skipped.
        List<Material> materials = new List<Material>();

        MeshRenderer[] allChildrenMeshRenderers = target.GetComponentsInChildren<MeshRenderer>();
        for (int i = 0; i < allChildrenMeshRenderers.Length; i++)
        {
            foreach (Material material in allChildrenMeshRenderers[i].sharedMaterials)
            {
                if (material == null)
                {
                    continue;
                }
                if (!materials.Contains(material))
                {
                    materials.Add(material);
                }
            }
        }

        return materials.ToArray();
    }

    private static List<MeshFilter> FindMeshRendererWithMaterial(Transform parent, Material mat)
    {

        MeshRenderer[] allChildrenMeshRenderers = parent.GetComponentsInChildren<MeshRenderer>();
        List<MeshFilter> listMeshFilters = new List<MeshFilter>();
        for (int i = 0; i < allChildrenMeshRenderers.Length; i++)
        {
            // Only renderers with a single material are combined: a renderer with several would
            // lose its other submeshes once it is disabled. A material found only in such renderers
            // matches nothing and fails the count check.
            if (allChildrenMeshRenderers[i].sharedMaterials.Length == 1 && allChildrenMeshRenderers[i].sharedMaterial == mat)
            {
                listMeshFilters.Add(allChildrenMeshRenderers[i].GetComponent<MeshFilter>());
            }
        }

        return listMeshFilters;
    }

    private static void Combine(Transform parent, List<MeshFilter> listmesh, Material mat)
    {

        Mesh mesh = new Mesh();
        mesh.name = mat.name + "_MeshCombined";

        CombineInstance[] combine = new CombineInstance[listmesh.Count];
        for (int i = 0; i < listmesh.Count; i++)
        {
            
            CombineInstance c = new CombineInstance();
            c.mesh = listmesh[i].sharedMesh;
            // Each mesh is baked into the root's local space by applying the child's
            // local-to-world matrix and then the inverse of the root's. The combined object can
            // then sit at identity under the root and still draw every piece where it was.
            c.transform = parent.transform.localToWorldMatrix.inverse * listmesh[i].transform.localToWorldMatrix;
            combine[i] = c;
            // Only the renderer is disabled, so the source objects and their other components stay
            // in the scene.
            listmesh[i].GetComponent<MeshRenderer>().enabled = false;
        }
        mesh.CombineMeshes(combine);

        GameObject go = new GameObject();
        go.name = "Combined_" + mat.name;

        go.transform.parent = parent;
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;

        MeshFilter mf = go.AddComponent<MeshFilter>();
        MeshRenderer mr = go.AddComponent<MeshRenderer>();

        mf.sharedMesh = mesh;
        mr.sharedMaterial = mat;
    }
}
