/*
 * Spawns copies of a template along a spline. In Count mode it spreads a fixed number from start
 * to end; in Distance mode it places one every distance units. Spawning starts the frame after
 * Awake and adds one copy per frame. The copies are destroyed along with this component.
 */
using UnityEngine;
using System.Collections;
using Inspector;

namespace Pathing
{
	public class SplineSpawner : MonoBehaviour
	{
		[SerializeField] private GameObject template;
		[SerializeField] private Spline spline;

		public enum SpawnType { Count, Distance }
		[SerializeField] private SpawnType type = SpawnType.Count;
		[SerializeField] private bool isActive = true;

		[SerializeField][Inspect("IsSpawnCount")]										private int count = 5;
		[SerializeField][Inspect("IsSpawnCount", false)]		private float distance = 5;

		public bool IsSpawnCount() { return type == SpawnType.Count; }

		private GameObject[] instances;
		void Awake()
		{
			if(template == null || spline == null || !isActive) return;

			// In Distance mode the array holds floor(TotalLength / distance) copies. For example,
			// 23 units at spacing 5 gives 4 copies, at 0, 5, 10 and 15.
			if(type == SpawnType.Count)
				instances = new GameObject[count];
			else
				instances = new GameObject[(int)(spline.TotalLength/distance)];

			StartCoroutine(Spawn());
		}

		private IEnumerator Spawn()
		{
			yield return null;

			if(type == SpawnType.Count)
			{
				for(int i=0; i<count; i++)
				{	
					// i / (count - 1) runs from 0 to 1 inclusive, e.g. count 5 gives 0, 0.25, 0.5,
					// 0.75, 1. A single copy sits at 0.
					Vector3 position = spline.Evaluate((float)i / (float)Mathf.Max(count-1, 1));

					instances[i] = Instantiate(template, position, Quaternion.identity);

					yield return null;
				}	
			}
			else
			{
				float total = spline.TotalLength;
				for(int i=0; i<(int)(total/distance); i++)
				{	
					Vector3 position = spline.GetPosition(i*distance);

					instances[i] = Instantiate(template, position, Quaternion.identity);

					yield return null;
				}	
			}
		}

		void OnDestroy()
		{
			if(instances == null) return;

			for(int i=0; i<instances.Length; i++)
			{
				// Slots not yet filled, or whose object was already destroyed, compare equal to
				// null and are skipped.
				if(instances[i] == null) continue;

				Destroy(instances[i]);
				instances[i] = null;
			}
		}
	}

}
