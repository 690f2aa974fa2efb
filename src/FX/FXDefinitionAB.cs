/*
 * Preload decides pooling once. A PoolableObject on the prefab routes Spawn and Unspawn through
 * ObjectPoolController; otherwise they use Instantiate and Destroy. Spawn resolves both anchors,
 * records their positions, builds the instance and starts UpdateRoutine on Universe. Each frame
 * that routine advances the tween fraction and calls UpdateLineRenderer to place the instance and
 * both line ends. A positive lifeTime makes Unspawn remove the instance later.
 */
using UnityEngine;
using System.Collections;

namespace FX
{
	/// <summary>
	/// Draws a LineRenderer beam from bone A to bone B. The far end grows from A toward B over
	/// tweenTime. The per-spawn state lives on the asset, so a second Spawn overwrites the first
	/// one's transforms, instance and routine, and stops that routine.
	/// </summary>
	public class FXDefinitionAB : ScriptableObject
	{
		public GameObject prefab;
		public CharacterBone wantedBoneA = CharacterBone.None;
		public CharacterBone wantedBoneB = CharacterBone.None;
		public bool parentToTarget;
		public float tweenTime;
		public Vector3 worldOffsetA;
		public Vector3 localOffsetA;
		public Vector3 worldOffsetB;
		public Vector3 localOffsetB;
		public float lifeTime;
		public Vector3 rotationOffset;
		public Vector3 offsetOverTime = Vector3.zero;
		public float offsetOverTimeStartDelay;
		public float offsetOverTimeDuration;
		public bool followBones = true;
		
		/// <summary>
		/// Seconds since Spawn; UpdateLineRenderer advances it and uses it to time the drift of end
		/// B.
		/// </summary>
		private float offsetOverTimeProgress;

		private GameObject instance;
		
		private Transform transformA;
		private Transform transformB;
		private LineRenderer lineRenderer;
		private IEnumerator updateRoutine;	
		
		private float timeDone;
		/// <summary>
		/// Fraction from 0 to 1 of the A-to-B segment currently drawn.
		/// </summary>
		private float distancePercentage;
		
		/// <summary>
		/// Used instead of the live bone positions when followBones is off.
		/// </summary>
		private Vector3 transformAStartPos;
		private Vector3 transformBStartPos;
		
		/// <summary>
		/// Set only by Preload, and never reset, so Spawn uses Instantiate unless Preload ran
		/// first.
		/// </summary>
		private bool pooled;

		/// <summary>
		/// Returns the pool's preload coroutine for callers to yield on, or null when the prefab is
		/// not poolable.
		/// </summary>
		public virtual Coroutine Preload()
		{
			if (prefab.GetComponent<PoolableObject>() != null)
			{
				pooled = true;
				return ObjectPoolController.Preload(prefab);
			}
			return null;
		}

		public virtual void Unload(GameObject instance)
		{
			if (pooled)
			{
				Destroy(instance);
			}
		}

		/// <summary>
		/// Returns without spawning when the prefab is missing or a wanted bone is not found under
		/// its target.
		/// </summary>
		public void Spawn(GameObject targetA, GameObject targetB)
		{
			if (this.prefab == null)
			{
				return;
			}
			
			offsetOverTimeProgress = 0f;
			
			this.transformA = targetA.transform;
			if (wantedBoneA != CharacterBone.None)
			{
				// Matches a child whose name equals the enum member's name, searching the whole
				// hierarchy under the target.
				this.transformA = FindChild(this.wantedBoneA.ToString(), this.transformA);
			}
			
			if (this.transformA == null)
			{
				return;
			}
			
			this.transformB = targetB.transform;
			if (wantedBoneB != CharacterBone.None)
			{
				this.transformB = FindChild(this.wantedBoneB.ToString(), this.transformB);
			}
			
			if (this.transformB == null)
			{
				return;
			}
			
			this.transformAStartPos = this.transformA.position;
			this.transformBStartPos = this.transformB.position;
			
			if (pooled)
			{
				instance = ObjectPoolController.Instantiate(prefab);
			}
			else
			{
				instance = Instantiate(prefab);
			}

			this.lineRenderer = instance.GetComponent<LineRenderer>();
			// The LineRenderer may sit on the root or on any child; the first match is used.
			if (this.lineRenderer == null)
			{
				this.lineRenderer = instance.GetComponentInChildren<LineRenderer>();
			}
			
			// World space, so the end points set below are not moved by the instance's own
			// transform or parent.
			this.lineRenderer.useWorldSpace = true;
			UpdateLineRenderer();
			
			// The instance's position is still set each frame by UpdateLineRenderer; parenting
			// only ties it to bone A.
			if (parentToTarget)
			{
				this.instance.transform.parent = transformA;
			}
			
			// A lifeTime of 0 or less leaves removal to the caller.
			if (lifeTime > 0)
			{
				Universe.Instance.StartCoroutine( Unspawn(instance) );
			}
			
			// All spawns share one routine field, so the previous routine is stopped before it is
			// replaced.
			if (updateRoutine != null)
			{
				Universe.Instance.StopCoroutine(updateRoutine);
			}
			updateRoutine = UpdateRoutine();
			Universe.Instance.StartCoroutine( updateRoutine );
		}
		
		private void UpdateLineRenderer()
		{
			// Both offsets are added as plain world-space vectors; the bone's rotation does not
			// turn localOffsetA.
			this.instance.transform.position = this.transformA.position + this.worldOffsetA + this.localOffsetA;
			// The bone's rotation is applied first, then rotationOffset about world axes.
			this.instance.transform.rotation = Quaternion.Euler(rotationOffset) * this.transformA.rotation;
				
			Vector3 posA, posB;
			if (followBones)
			{
				posA = this.transformA.position + this.worldOffsetA + this.localOffsetA;
				posB = this.transformB.position + this.worldOffsetB + this.localOffsetB;
			}
			else
			{
				posA = this.transformAStartPos + this.worldOffsetA + this.localOffsetA;
				posB = this.transformBStartPos + this.worldOffsetB + this.localOffsetB;
			}
			
			// Progress advances every frame; the drift starts once the start delay has passed.
			offsetOverTimeProgress += Time.deltaTime;
			if (offsetOverTime != Vector3.zero && offsetOverTimeDuration != 0 && offsetOverTimeProgress >= offsetOverTimeStartDelay)
			{
				// With offsetOverTime (0,1,0), delay 0.5 and duration 2, a progress of 1.5 adds
				// (0,0.5,0). The factor is not clamped, so at 4.5 it reaches 2 and the drift keeps
				// growing.
				posB += offsetOverTime * ((offsetOverTimeProgress - offsetOverTimeStartDelay) / offsetOverTimeDuration);
			}

			this.lineRenderer.SetPosition(0, posA);
			Vector3 diff = posB - posA;
			// The end point is pulled back toward A, so a fraction of 0.25 draws a quarter of the
			// segment.
			posB = posA + diff * distancePercentage;
			this.lineRenderer.SetPosition(1, posB);
		}
		
		/// <summary>
		/// Runs until stopped. With tweenTime 0 the first check fails and the line is drawn in full
		/// at once. Lerp clamps, so one frame of overshoot never passes 1.
		/// </summary>
		private IEnumerator UpdateRoutine()
		{
			this.timeDone = 0f;
			this.distancePercentage = 0f;
			
			while (true)
			{
				if (this.timeDone < this.tweenTime)
				{
					this.distancePercentage = Mathf.Lerp(0f, 1f, this.timeDone / this.tweenTime);
					this.timeDone += Time.deltaTime;
				}
				else
				{
					this.distancePercentage = 1f;
				}
				
				UpdateLineRenderer();
				
				yield return null;
			}
		}
		
		private IEnumerator Unspawn(GameObject instance)
		{
			yield return new WaitForSeconds(this.lifeTime);

			// Stops the routine before the instance goes away, so UpdateLineRenderer never touches
			// a destroyed or recycled object. A later spawn's routine is left running.
			if (this.instance == instance)
			{
				Universe.Instance.StopCoroutine(updateRoutine);
			}
			
			if (pooled)
			{
				// A pooled instance goes back to the pool instead of being destroyed.
				ObjectPoolController.Destroy(instance);
			}
			else
			{
				Destroy(instance);
			}
		}
		
		/// <summary>
		/// Depth-first search that tests each child before its subtree and returns the first match.
		/// The root itself is not tested, and the result is null when no match exists.
		/// </summary>
		private Transform FindChild(string name, Transform transform)
		{
			for (int i = 0; i < transform.childCount; i++)
			{
				Transform t = transform.GetChild(i);
				if (t.name == name)
				{
					return t;
				}
				else
				{
					Transform child = FindChild(name, t);
					if (child != null)
					{
						return child;
					}
				}
			}
			
			return null;
		}
	}
}
