using UnityEngine;

namespace FX
{
	/// <summary>
	/// An effect spawned on a character, at the target's own place.
	/// </summary>
	public class FXDefinition : ScriptableObject
	{
		public GameObject prefab;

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

			GameObject instance = pooled ? ObjectPoolController.Instantiate(prefab) : Instantiate(prefab);
			instance.transform.position = target.transform.position;
			return instance;
		}
	}
}
