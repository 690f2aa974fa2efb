using System.Collections;
using UnityEngine;

namespace FX
{
	/// <summary>
	/// An effect spawned on a character: the prefab is placed at a bone of the target (its own
	/// transform for None), optionally parented to it, and removed after lifeTime (kept when 0).
	/// </summary>
	public class FXDefinition : ScriptableObject
	{
		public GameObject prefab;
		public CharacterBone wantedBone = CharacterBone.None;
		public bool parentToTarget;
		public Vector3 localOffset;
		public Vector3 rotationOffset;
		public float lifeTime;

		private bool pooled;

		/// <summary>
		/// Only prefabs that carry a PoolableObject use the pool.
		/// </summary>
		public virtual Coroutine Preload()
		{
			if (prefab != null && prefab.GetComponent<PoolableObject>() != null)
			{
				pooled = true;
				return ObjectPoolController.Preload(prefab);
			}
			return null;
		}

		public GameObject Spawn(GameObject target)
		{
			if (prefab == null)
			{
				return null;
			}

			Transform anchor = target.transform;
			if (wantedBone != CharacterBone.None)
			{
				anchor = FXDefinitionAB.FindChild(wantedBone.ToString(), anchor);
				if (anchor == null)
				{
					return null;
				}
			}

			GameObject instance = pooled ? ObjectPoolController.Instantiate(prefab) : (GameObject)Instantiate(prefab);
			instance.transform.position = anchor.position + anchor.rotation * localOffset;
			instance.transform.rotation = anchor.rotation * Quaternion.Euler(rotationOffset);
			if (parentToTarget)
			{
				instance.transform.SetParent(anchor, true);
			}

			if (lifeTime > 0)
			{
				Universe.Instance.StartCoroutine(Unspawn(instance));
			}
			return instance;
		}

		private IEnumerator Unspawn(GameObject instance)
		{
			yield return new WaitForSeconds(lifeTime);

			if (pooled)
			{
				ObjectPoolController.Destroy(instance);
			}
			else
			{
				Destroy(instance);
			}
		}
	}
}
