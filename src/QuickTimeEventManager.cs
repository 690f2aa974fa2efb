using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the fight's quick-time events: the attack QTE (a target to tap on a bone of the opponent,
/// one per strike), the defense QTE (taps to block the opponent's strikes) and the special input
/// QTE of a hero (the SpecialInputPrefab of its CharacterDefinition). The getters serve tutorials.
/// </summary>
public class QuickTimeEventManager : Manager<QuickTimeEventManager>
{
	/// <summary>
	/// The tap target prefab, carrying an AttackQteFX.
	/// </summary>
	public GameObjectRef attackQtePrefab;

	/// <summary>
	/// The bones of the opponent where the attack targets may appear.
	/// </summary>
	public List<CharacterBone> attackBones = new List<CharacterBone>();

	/// <summary>
	/// Attack targets wait for the tap with no time limit.
	/// </summary>
	public bool InfiniteTimeForAttackQTE;

	/// <summary>
	/// The player's attack sequence waits while this is set.
	/// </summary>
	public bool blockPlayerAttackSequence;

	private AttackQteFX attackQte;
	private IEnumerator attackRoutine;
	private DefenseQTE defenseQTE;
	private QTE specialQTE;
	private GameObject specialQTEObject;

	public QuickTimeEventManager GetInstance()
	{
		return this;
	}

	/// <summary>
	/// Loads the special input prefabs of the player's parts and the attack target before the fight.
	/// </summary>
	public IEnumerator PreloadQTE()
	{
		MashedCharacterData mash = Manager<CombatManager>.Instance.playerMashData;
		int[] heroIds = { mash.headId, mash.chestId, mash.leftArmId, mash.rightArmId };
		for (int i = 0; i < heroIds.Length; i++)
		{
			CharacterDefinition definition = Manager<CharacterManager>.Instance.GetCharacterDefinitionById(heroIds[i]);
			if (definition != null && definition.SpecialInputPrefab != null)
			{
				Load(definition.SpecialInputPrefab);
			}
			yield return null;
		}
		Load(attackQtePrefab);
	}

	private static GameObject Load(GameObjectRef reference)
	{
		return reference == null ? null : reference.Object;
	}

	#region Attack QTE
	/// <summary>
	/// Shows a target on a random bone of the opponent; onDone gets whether it was tapped in time.
	/// </summary>
	public void StartAttackQTE(Character target, int attackIndex, Action<bool> onDone)
	{
		StopAttackQTE();
		attackRoutine = AttackQTE(target, attackIndex, onDone);
		StartCoroutine(attackRoutine);
	}

	private IEnumerator AttackQTE(Character target, int attackIndex, Action<bool> onDone)
	{
		CharacterBone bone = attackBones[UnityEngine.Random.Range(0, attackBones.Count)];
		GameObject instance = Instantiate(Load(attackQtePrefab));
		instance.transform.SetParent(target.transform.FindChild(bone.ToString()), false);
		attackQte = instance.GetComponent<AttackQteFX>();
		attackQte.wantedBone = bone;
		attackQte.mAttackCount = attackIndex;

		bool hit = false;
		attackQte.OnMouseDownAction = delegate(AttackSuccess success) { hit = true; };
		attackQte.PlaySpawnAudio();
		GameAction.DispatchEvent("OnAttackQTEVisible");

		CombatManager combat = Manager<CombatManager>.Instance;
		float timeLeft = combat.CombatSettings.PlayerAttackInputTime;
		while (!hit && (timeLeft > 0f || InfiniteTimeForAttackQTE))
		{
			timeLeft -= Time.deltaTime;
			yield return null;
		}

		if (hit)
		{
			List<Audio.AudioItem> hitSounds = combat.combatAudio.attackTargetHit;
			if (hitSounds.Count > 0)
			{
				Audio.AudioManager.Play(hitSounds[attackIndex % hitSounds.Count]);
			}
			combat.CombatHud.PlayFeedback(2, (string)combat.perfect);
		}
		else
		{
			combat.CombatHud.PlayFeedback(1, (string)combat.tooLate);
		}

		attackRoutine = null;
		StopAttackQTE();
		onDone(hit);
	}

	public void StopAttackQTE()
	{
		if (attackRoutine != null)
		{
			StopCoroutine(attackRoutine);
			attackRoutine = null;
		}
		if (attackQte != null)
		{
			Destroy(attackQte.gameObject);
			attackQte = null;
		}
	}

	public string GetCurrentAttackBoneName()
	{
		return attackQte != null ? attackQte.wantedBone.ToString() : string.Empty;
	}
	#endregion

	#region Defense QTE
	/// <summary>
	/// Starts blocking the opponent's next inputCount strikes.
	/// </summary>
	public DefenseQTE StartDefenseQTE(int inputCount)
	{
		StopDefenseQTE();
		CombatManager combat = Manager<CombatManager>.Instance;
		defenseQTE = new GameObject("DefenseQTE").AddComponent<DefenseQTE>();
		defenseQTE.Begin(combat.GetDefenseQTEData(inputCount), combat.DefenseQTESpeed);
		GameAction.DispatchEvent("OnDefenseQTEVisible");
		return defenseQTE;
	}

	public void StopDefenseQTE()
	{
		if (defenseQTE != null)
		{
			Destroy(defenseQTE.gameObject);
			defenseQTE = null;
		}
	}

	public DefenseQTE GetDefenseQTE()
	{
		return defenseQTE;
	}

	public int GetDefenseQTEInputCount()
	{
		return defenseQTE != null ? defenseQTE.InputCount : 0;
	}
	#endregion

	#region Special QTE
	/// <summary>
	/// Plays the special input QTE of that hero; callback gets its 0..1 result. A hero without one
	/// succeeds at once.
	/// </summary>
	public void StartSpecialQTE(int heroId, Action<double> callback)
	{
		StopSpecialQTE();
		CharacterDefinition definition = Manager<CharacterManager>.Instance.GetCharacterDefinitionById(heroId);
		GameObject prefab = definition != null ? Load(definition.SpecialInputPrefab) : null;
		if (prefab == null)
		{
			callback(1.0);
			return;
		}

		specialQTEObject = Instantiate(prefab);
		QTEScriptRef scriptRef = specialQTEObject.GetComponentInChildren<QTEScriptRef>();
		specialQTE = scriptRef != null ? scriptRef.qteScriptRef : specialQTEObject.GetComponentInChildren<QTE>();
		// The QTE destroys its own objects once it has called back.
		specialQTE.SetParams(delegate(double result)
		{
			specialQTE = null;
			specialQTEObject = null;
			callback(result);
		});
		specialQTE.Begin();
		GameAction.DispatchEvent("OnSpecialInput", heroId);
	}

	public void StopSpecialQTE()
	{
		if (specialQTEObject != null)
		{
			Destroy(specialQTEObject);
		}
		specialQTE = null;
		specialQTEObject = null;
	}

	public QTEHulk GetHulkQTE()
	{
		return specialQTE as QTEHulk;
	}

	public GameObject GetHulkQTEGameObject()
	{
		return specialQTEObject;
	}

	public Camera GetHulkQTECamera()
	{
		return GetHulkQTE() != null ? GetHulkQTE().GetCamera() : null;
	}

	/// <summary>
	/// The captain's special input is a rhythm QTE like the hulk's.
	/// </summary>
	public QTEHulk GetCaptainQTE()
	{
		return specialQTE as QTEHulk;
	}

	public GameObject GetCaptainQTEGameObject()
	{
		return specialQTEObject;
	}

	public Camera GetCaptainQteCamera()
	{
		return GetCaptainQTE() != null ? GetCaptainQTE().GetCamera() : null;
	}

	public QTEIronMan GetIronManQTE()
	{
		return specialQTE as QTEIronMan;
	}

	public Camera GetIronManQteCamera()
	{
		return GetIronManQTE() != null ? GetIronManQTE().GetCamera() : null;
	}

	public GameObject GetCurrentIronManNode()
	{
		return GetIronManQTE() != null ? GetIronManQTE().GetCurrentNode() : null;
	}

	public QTESpider GetSpidermanQTE()
	{
		return specialQTE as QTESpider;
	}

	public GameObject GetSpidermanQTEGameObject()
	{
		return GetSpidermanQTE() != null ? GetSpidermanQTE().GetGameObject() : null;
	}

	public GameObject GetSpiderManCurrentTarget()
	{
		return GetSpidermanQTE() != null ? GetSpidermanQTE().GetCurrentTarget() : null;
	}

	public Camera GetSpiderQTECamera()
	{
		return GetSpidermanQTE() != null ? GetSpidermanQTE().GetCamera() : null;
	}
	#endregion
}
