/*
 * Checks the scene tools one at a time: each test boots an empty game folder, builds a few
 * GameObjects by hand, steps the engine and inspects what the tool made. The loft, L-system and
 * mesh combiner tests count vertices, indices and spawned objects. The beam and camera shake tests
 * advance time and compare positions before and after an effect ends. The last test plays a whole
 * fight and records the camera position on every frame.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class SceneToolsTests
{
	[Fact]
	public void ALoftAlongATwoNodeSplineHasTheRingsAndQuadsOfItsProfile()
	{
		GameStart.Boot(GameStart.NewFolder());
		GameObject road = new GameObject("Road");
		// The object stays inactive while its components are added so that, as Unity works, their
		// Awake and OnEnable run only at activation, after the spline nodes and loft settings are
		// in place.
		road.SetActive(false);
		Pathing.Spline spline = road.AddComponent<Pathing.Spline>();
		spline.nodes.Add(new Pathing.Spline.Node { position = Vector3.zero });
		spline.nodes.Add(new Pathing.Spline.Node { position = new Vector3(0f, 0f, 10f) });
		road.AddComponent<MeshFilter>();
		road.AddComponent<MeshCollider>();
		Loft loft = road.AddComponent<Loft>();
		loft.GenerateCollision = true;
		loft.a = loft.b = loft.c = loft.d = 1f;
		road.SetActive(true);
		EngineHost.Step();

		// 12 rings of the 19-point road profile, 6 rings of the 6-point collision profile.
		Assert.Equal(12 * 19, loft.mf.sharedMesh.vertices.Length);
		// Each neighbouring pair of rings and of profile points makes one quad of two triangles,
		// six indices: 11 × 18 × 6 = 1188 for the road and 5 × 5 × 6 = 150 for the collision.
		Assert.Equal(11 * 18 * 6, loft.mf.sharedMesh.triangles.Length);
		Assert.Equal(6 * 6, loft.mc.sharedMesh.vertices.Length);
		Assert.Equal(5 * 5 * 6, loft.mc.sharedMesh.triangles.Length);
		// The road reaches the second node: its furthest vertex lies at z = 10, to three decimals.
		Assert.Equal(10f, loft.mf.sharedMesh.vertices.Max(v => v.z), 3);
	}

	[Fact]
	public void AnLSystemOfTwoIterationsSpawnsItsRuleTwice()
	{
		GameStart.Boot(GameStart.NewFolder());
		// The rule: a seed grows two twigs, a twig grows two leaves.
		GameObject leaf = new GameObject("Leaf");
		GameObject twig = new GameObject("Twig");
		// Each spawner lists what it grows, with a prefab and a local offset and scale for each.
		twig.AddComponent<LsysSpawner>().target = new[]
		{
			new LsysTarget { prefabs = leaf, targetPos = Vector3.up, targetScale = Vector3.one },
			new LsysTarget { prefabs = leaf, targetPos = Vector3.right, targetScale = Vector3.one },
		};
		GameObject seed = new GameObject("Seed");
		seed.transform.localScale = 2f * Vector3.one;
		LsysSpawner rule = seed.AddComponent<LsysSpawner>();
		rule.target = new[]
		{
			new LsysTarget { prefabs = twig, targetPos = Vector3.up, targetScale = Vector3.one },
			new LsysTarget { prefabs = twig, targetPos = Vector3.left, targetScale = Vector3.one },
		};
		GameObject tree = new GameObject("Tree");
		tree.SetActive(false);
		Lsys lsys = tree.AddComponent<Lsys>();
		// Only the seed's rule is a root; the twigs and leaves come from it through the
		// iterations.
		lsys.Roots = new System.Collections.Generic.List<LsysSpawner> { rule };
		lsys.Iteration = 2;
		tree.SetActive(true);
		EngineHost.Step(3);

		LsysSpawned[] spawned = Object.FindObjectsOfType<LsysSpawned>();
		// The first iteration makes 2 twigs from the seed, the second 2 leaves from each twig: 2 +
		// 4 = 6 spawned objects, all parented, exactly the two twigs to the seed.
		Assert.Equal(2 + 4, spawned.Length);
		Assert.All(spawned, s => Assert.NotNull(s.transform.parent));
		Assert.Equal(2, spawned.Count(s => s.ParentTo == seed.transform));
		// Each target's scale of one is local: all grow at the seed's scale.
		Assert.All(spawned, s => Assert.Equal(2f * Vector3.one, s.transform.lossyScale));
	}

	[Fact]
	public void CombiningChildrenMergesTheirMeshesPerMaterial()
	{
		GameStart.Boot(GameStart.NewFolder());
		GameObject parent = new GameObject("Props");
		Material stone = new Material((Shader)null) { name = "Stone" };
		Material moss = new Material((Shader)null) { name = "Moss" };
		// Three rocks, each a single triangle, placed 3 units apart along x.
		for (int i = 0; i < 3; i++)
		{
			GameObject child = new GameObject("Rock" + i);
			child.transform.SetParent(parent.transform);
			child.transform.localPosition = new Vector3(i * 3f, 0f, 0f);
			Mesh mesh = new Mesh();
			mesh.vertices = new[] { Vector3.zero, Vector3.up, Vector3.right };
			mesh.triangles = new[] { 0, 1, 2 };
			child.AddComponent<MeshFilter>().sharedMesh = mesh;
			// The third rock also draws a second submesh in moss.
			child.AddComponent<MeshRenderer>().sharedMaterials = i < 2 ? new[] { stone } : new[] { stone, moss };
		}

		// Only Rock0 and Rock1 go into Combined_Stone: 2 triangles, 6 vertices, indices 0 to 5.
		// Vertices move into the parent's space, so Rock1's (1, 0, 0) corner at offset 3 becomes
		// vertex 5 at (4, 0, 0). Rock2, which lists two materials for a one-submesh mesh, is left
		// out and keeps its renderer on, while a merged rock's renderer is turned off.
		Transform root = MeshCombiner.CombineChildren(parent.transform);

		MeshFilter combined = root.Find("Combined_Stone").GetComponent<MeshFilter>();
		Assert.Equal(6, combined.sharedMesh.vertices.Length);
		Assert.Equal(new[] { 0, 1, 2, 3, 4, 5 }, combined.sharedMesh.triangles);
		Assert.Equal(new Vector3(4f, 0f, 0f), combined.sharedMesh.vertices[5]);
		Assert.False(parent.transform.Find("Rock0").GetComponent<MeshRenderer>().enabled);
		Assert.True(parent.transform.Find("Rock2").GetComponent<MeshRenderer>().enabled);
	}

	[Fact]
	public void ABeamSpawnedAgainBeforeTheFirstEndsFollowsItsBoneUntilItsOwnEnd()
	{
		GameStart.Boot(GameStart.NewFolder());
		GameObject a = new GameObject("A"), b = new GameObject("B");
		GameObject beam = new GameObject("Beam");
		beam.AddComponent<LineRenderer>();
		FX.FXDefinitionAB fx = ScriptableObject.CreateInstance<FX.FXDefinitionAB>();
		fx.prefab = beam;
		// With a lifetime of 1 second, the first beam, spawned at 0, ends at 1.0; the second,
		// spawned at 0.5, ends at 1.5.
		fx.lifeTime = 1f;
		fx.Spawn(a, b);
		// Renaming the first clone lets the later Find return the second one.
		GameObject.Find("Beam(Clone)").name = "First";
		EngineHost.Advance(0.5f);
		fx.Spawn(a, b);
		GameObject second = GameObject.Find("Beam(Clone)");

		// The first beam is gone; the second still follows A.
		EngineHost.Advance(0.7f);
		// At 1.2 seconds only the first beam's lifetime is over, so moving A must still carry the
		// second beam with it.
		a.transform.position = Vector3.up;
		EngineHost.Step();
		Assert.Equal(Vector3.up, second.transform.position);

		// Both are gone: no routine still places the second.
		EngineHost.Advance(0.5f);
		// At 1.7 seconds the second beam is past its end too, so moving A must leave it where it
		// was.
		a.transform.position = Vector3.right;
		EngineHost.Step();
		Assert.Equal(Vector3.up, second.transform.position);
	}

	[Fact]
	public void ACameraShakeMovesTheCameraAndReturnsIt()
	{
		GameStart.Boot(GameStart.NewFolder());
		Transform camera = Manager<CameraManager>.Instance.MainCameraBehaviour.transform;
		Vector3 still = camera.position;

		// A 0.3-second shake: at 0.2 seconds the camera is off its rest position, and by 0.7
		// seconds it is back on it exactly.
		Manager<CameraManager>.Instance.DoCamShake(0.3f);
		EngineHost.Advance(0.2f);
		Assert.NotEqual(still, camera.position);

		EngineHost.Advance(0.5f);
		Assert.Equal(still, camera.position);
	}

	[Fact]
	public void AFightSpawnsItsLevelsWeatherAndTheCameraFollowsItsContexts()
	{
		CombatManager combat = CombatTests.StartFight();
		// The level's weather prefab is in the scene as soon as the fight has started.
		Assert.NotNull(GameObject.Find("CityDay(Clone)"));
		Camera camera = Manager<CameraManager>.Instance.MainCameraBehaviour.GetComponent<Camera>();
		List<Vector3> positions = new List<Vector3>();
		bool framed = false, won = false;
		// Subscribing before the fight is played makes sure the win is caught.
		CombatManager.OnCombatWon += delegate { won = true; };

		CombatTests.Play(delegate
		{
			positions.Add(camera.transform.position);
			// Both fighters in view.
			framed |= new[] { combat.playerHero, combat.enemyHero }.All(c => InView(camera.WorldToViewportPoint(c.transform.position)));
			// The loop ends on the win; framed needs only one frame with both fighters in view,
			// since |= keeps it true once set.
			return won;
		}, true, true);

		Assert.True(framed);
		Assert.Contains(combat.playerAttackCam.position, positions);
		Assert.Contains(combat.enemyAttackCam.position, positions);
		// No recorded frame may have put the camera at the origin.
		Assert.DoesNotContain(Vector3.zero, positions);
		EngineHost.Advance(1f);
		// One second after the win, the camera rests on the player-win knockout point.
		Assert.Equal(combat.koCamPlayerWin.position, camera.transform.position);
	}

	static bool InView(Vector3 p)
	{
		// A viewport point is in view when it lies in front of the camera (z above 0) and inside
		// the 0 to 1 square on x and y.
		return p.z > 0f && p.x >= 0f && p.x <= 1f && p.y >= 0f && p.y <= 1f;
	}
}
