using UnityEngine;

/// <summary>
/// Base of the game's managers: one instance per type, reached through Instance.
/// </summary>
public class Manager<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T instance;

	/// <summary>
	/// Set when the manager wakes; asked for before that (or after it was destroyed), it is looked
	/// up among the objects of the world.
	/// </summary>
	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<T>();
			}
			return instance;
		}
	}

	private void Awake()
	{
		if (instance == null)
		{
			instance = this as T;
		}
	}
}
