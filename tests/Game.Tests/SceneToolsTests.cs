using UnityEngine;
using Xunit;

public class SceneToolsTests
{
	public SceneToolsTests()
	{
		EngineHost.Reset(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-tests-tools"));
	}

	static GameObject Quad(Transform parent, Vector3 position, Material material)
	{
		GameObject go = new GameObject("quad");
		go.transform.parent = parent;
		go.transform.localPosition = position;
		Mesh mesh = new Mesh();
		mesh.vertices = new[] { Vector3.zero, Vector3.right, Vector3.up, new Vector3(1, 1, 0) };
		mesh.triangles = new[] { 0, 2, 1, 2, 3, 1 };
		go.AddComponent<MeshFilter>().sharedMesh = mesh;
		go.AddComponent<MeshRenderer>().sharedMaterial = material;
		return go;
	}

	[Fact]
	public void CombineChildrenMergesMeshesPerMaterial()
	{
		GameObject target = new GameObject("target");
		target.transform.position = new Vector3(1, 0, 0);
		Material red = new Material(Shader.Find("Standard")) { name = "red" };
		Material blue = new Material(Shader.Find("Standard")) { name = "blue" };
		GameObject a = Quad(target.transform, Vector3.zero, red);
		Quad(target.transform, new Vector3(2, 0, 0), red);
		Quad(target.transform, Vector3.zero, blue);

		Transform root = MeshCombiner.CombineChildren(target.transform);

		Assert.Equal(1, root.childCount);
		Mesh combined = root.GetChild(0).GetComponent<MeshFilter>().sharedMesh;
		Assert.Equal(8, combined.vertices.Length);
		Assert.Equal(12, combined.triangles.Length);
		Assert.Equal(new Vector3(3, 0, 0), combined.vertices[5]);
		Assert.False(a.GetComponent<MeshRenderer>().enabled);
		Assert.Same(red, root.GetChild(0).GetComponent<MeshRenderer>().sharedMaterial);
	}
}
