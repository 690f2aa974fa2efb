using System;
using System.Collections;
using System.Collections.Generic;
using Audio;
using UnityEngine;

/// <summary>
/// Runs the Mash Lab scene: the player's hero, built from the parts of the player's mash, and the
/// previewed hero whose parts can be swapped onto it. The mash is CombatManager's playerMashData,
/// saved in the profile under PLAYER_MASH_CONFIGURATION.
/// </summary>
public class MashLabManager : Manager<MashLabManager>
{
	public static event Action onInitializated;

	/// <summary>
	/// Raised when a part of the player's mash changed.
	/// </summary>
	public static UEventHandler onPartChanged = new UEventHandler();

	public AudioItem music;

	/// <summary>
	/// A hero to preview the next time the lab opens, -1 for none.
	/// </summary>
	[NonSerialized]
	public int overridePreviewHeroID = -1;

	[NonSerialized]
	public bool Initializated;

	[NonSerialized]
	public bool isPauseOpen;

	private MashLab mashLab;
	private Character playerHero;
	private Character previewHero;
	private int currentPreviewID = -1;
	private bool isLoadingColliders;
	private List<Character> heroesWithColliders = new List<Character>();
	private List<AbstractPart.BodyPartsType> lockedParts = new List<AbstractPart.BodyPartsType>();
	private List<AbstractPart.BodyPartsType> noDoubleClickParts = new List<AbstractPart.BodyPartsType>();
	private PartInformation draggedPart;

	/// <summary>
	/// The bone each part stands at, in the order of AbstractPart.BodyPartsType.
	/// </summary>
	private readonly CharacterBone[] partBones =
	{
		CharacterBone.RigCharacter_Bone_Head,
		CharacterBone.RigCharacter_Bone_SpineC,
		CharacterBone.RigCharacter_Bone_L_UpperArm,
		CharacterBone.RigCharacter_Bone_R_UpperArm,
		CharacterBone.RigCharacter_Bone_L_Thigh,
		CharacterBone.RigCharacter_Bone_R_Thigh,
	};

	public Character PlayerHero
	{
		get { return playerHero; }
	}

	public GameObject HeroPrefab
	{
		get { return mashLab.heroPrefabRef; }
	}

	public int CurrentPreviewID
	{
		get { return currentPreviewID; }
	}

	public int CurrentPlayerId
	{
		get { return Manager<CombatManager>.Instance.playerMashData.headId; }
	}

	public bool IsLoadingColliders
	{
		get { return isLoadingColliders; }
	}

	public MashLabManager GetInstance()
	{
		return this;
	}

	public GameObject GetPlayerHeroGameObject()
	{
		return playerHero.gameObject;
	}

	public GameObject GetPreviewHeroGameObject()
	{
		return previewHero.gameObject;
	}

	public void OnSceneStart(MashLab lab)
	{
		mashLab = lab;
		Initializated = false;
		heroesWithColliders.Clear();
		StartCoroutine(SetupLab());
	}

	private IEnumerator SetupLab()
	{
		while (Preference.ActiveProfile == null)
		{
			yield return null;
		}

		Manager<CameraManager>.Instance.ChangeContext(mashLab.cameraContext, 0f);
		playerHero = SpawnHeroObject(HeroPrefab, mashLab.playerAnchor, true);
		previewHero = SpawnHeroObject(HeroPrefab, mashLab.previewAnchor, true);

		MashedCharacterData mash = Manager<CombatManager>.Instance.playerMashData;
		if (mash == null || !IsKnownMash(mash))
		{
			mash = new MashedCharacterData(Manager<CharacterManager>.Instance.UnlockedHeroesIdList[0]);
		}
		SetPlayerMash(mash);

		if (overridePreviewHeroID != -1)
		{
			currentPreviewID = overridePreviewHeroID;
			overridePreviewHeroID = -1;
		}
		else if (Manager<CharacterManager>.Instance.GetCharacterDefinitionById(currentPreviewID) == null)
		{
			currentPreviewID = mash.headId;
		}
		SetPreviewHero(currentPreviewID);

		Initializated = true;
		if (onInitializated != null)
		{
			onInitializated();
		}
	}

	/// <summary>
	/// Spawns a hero under parent; a hero with colliders gets them on its parts for dragging.
	/// </summary>
	public Character SpawnHeroObject(GameObject prefab, Transform parent, bool withColliders)
	{
		GameObject go = Instantiate(prefab);
		go.transform.SetParent(parent, false);
		Character hero = go.GetComponent<Character>();
		if (withColliders)
		{
			heroesWithColliders.Add(hero);
		}
		return hero;
	}

	public void SetPreviewHero(int id)
	{
		currentPreviewID = id;
		SetHeroMash(previewHero, new MashedCharacterData(id));
		RefreshLockState(id);
	}

	/// <summary>
	/// Shows the locked effect on the preview when its hero is not unlocked.
	/// </summary>
	public void RefreshLockState(int id)
	{
		mashLab.lockedParticuleWrapper.SetActive(!Manager<CharacterManager>.Instance.IsIdUnlocked(id));
	}

	public void ToggleHeroes(bool visible)
	{
		if (!Initializated)
		{
			return;
		}

		playerHero.gameObject.SetActive(visible);
		previewHero.gameObject.SetActive(visible);
		mashLab.lockedParticuleWrapper.SetActive(visible && !Manager<CharacterManager>.Instance.IsIdUnlocked(currentPreviewID));
	}

	/// <summary>
	/// Auto-mix: each part from a random unlocked hero.
	/// </summary>
	public void RandomizeHero()
	{
		MashedCharacterData mash = Manager<CharacterManager>.Instance.GetMash();
		mash.headLevel = mash.headId;
		CharacterManager.RandomMash = true;
		SetPlayerMash(mash);
		PartChanged();
	}

	/// <summary>
	/// Drops the previewed hero's part onto the player's hero. Locked parts and parts of heroes the
	/// player does not own stay as they are.
	/// </summary>
	public void SwapPart(AbstractPart.BodyPartsType part)
	{
		if (lockedParts.Contains(part) || !Manager<CharacterManager>.Instance.IsIdUnlocked(currentPreviewID))
		{
			return;
		}

		MashedCharacterData mash = new MashedCharacterData();
		mash.CopyFrom(Manager<CombatManager>.Instance.playerMashData);
		switch (part)
		{
			case AbstractPart.BodyPartsType.Head:
				mash.headId = currentPreviewID;
				mash.headLevel = currentPreviewID;
				break;
			case AbstractPart.BodyPartsType.Chest:
				mash.chestId = currentPreviewID;
				break;
			case AbstractPart.BodyPartsType.LeftArm:
				mash.leftArmId = currentPreviewID;
				break;
			case AbstractPart.BodyPartsType.RightArm:
				mash.rightArmId = currentPreviewID;
				break;
			case AbstractPart.BodyPartsType.LeftLeg:
				mash.leftLegId = currentPreviewID;
				break;
			case AbstractPart.BodyPartsType.RightLeg:
				mash.rightLegId = currentPreviewID;
				break;
			default:
				return;
		}

		CharacterManager.RandomMash = false;
		SetPlayerMash(mash);
		playerHero.SetTrigger((Character.AnimatorTrigger)Enum.Parse(typeof(Character.AnimatorTrigger), "Custo" + part));
		PartChanged();
	}

	/// <summary>
	/// A drag: a part of the previewed hero, pressed and released over the player's hero, is swapped
	/// onto it.
	/// </summary>
	private void Update()
	{
		if (!Initializated)
		{
			return;
		}
		if (Input.GetMouseButtonDown(0))
		{
			draggedPart = PartUnderMouse(previewHero);
		}
		else if (Input.GetMouseButtonUp(0) && draggedPart != null)
		{
			if (PartUnderMouse(playerHero) != null)
			{
				SwapPart(draggedPart.Part.PartType);
			}
			draggedPart = null;
		}
	}

	/// <summary>
	/// The hero's part nearest the camera under the mouse, or null.
	/// </summary>
	private PartInformation PartUnderMouse(Character hero)
	{
		Ray ray = Manager<CameraManager>.Instance.MainCameraBehaviour.Camera.ScreenPointToRay(Input.mousePosition);
		PartInformation nearest = null;
		float distance = float.MaxValue;
		foreach (Collider part in hero.GetComponentsInChildren<Collider>())
		{
			RaycastHit hit;
			if (part.Raycast(ray, out hit, distance))
			{
				nearest = part.GetComponent<PartInformation>();
				distance = hit.distance;
			}
		}
		return nearest;
	}

	/// <summary>
	/// A double click on a part of the previewed hero swaps it, unless double clicks are off for it.
	/// </summary>
	public void DoubleClickPart(AbstractPart.BodyPartsType part)
	{
		if (!noDoubleClickParts.Contains(part))
		{
			SwapPart(part);
		}
	}

	public void LockHeroPart(AbstractPart.BodyPartsType part, bool locked)
	{
		lockedParts.Remove(part);
		if (locked)
		{
			lockedParts.Add(part);
		}
	}

	public void EnableDoubleClickOnPart(AbstractPart.BodyPartsType part, bool enabled)
	{
		noDoubleClickParts.Remove(part);
		if (!enabled)
		{
			noDoubleClickParts.Add(part);
		}
	}

	public float GetDamagePercentage()
	{
		return SumPartStat(x => x.Damage) / (float)Manager<GameManager>.Instance.MaxDamage;
	}

	public float GetHealthPercentage()
	{
		return SumPartStat(x => x.HitPoints) / (float)Manager<GameManager>.Instance.MaxHP;
	}

	public float GetPowerPercentage()
	{
		return SumPartStat(x => x.Power) / (float)Manager<GameManager>.Instance.MaxPower;
	}

	private int SumPartStat(Func<AbstractPart, int> stat)
	{
		MashedCharacterData mash = Manager<CombatManager>.Instance.playerMashData;
		CharacterManager characters = Manager<CharacterManager>.Instance;
		return stat(characters.GetCharacterDefinitionById(mash.headId).Head)
			+ stat(characters.GetCharacterDefinitionById(mash.chestId).Chest)
			+ stat(characters.GetCharacterDefinitionById(mash.leftArmId).LeftArm)
			+ stat(characters.GetCharacterDefinitionById(mash.rightArmId).RightArm)
			+ stat(characters.GetCharacterDefinitionById(mash.leftLegId).LeftLeg)
			+ stat(characters.GetCharacterDefinitionById(mash.rightLegId).RightLeg);
	}

	private bool IsKnownMash(MashedCharacterData mash)
	{
		CharacterManager characters = Manager<CharacterManager>.Instance;
		int[] ids = { mash.headId, mash.chestId, mash.leftArmId, mash.rightArmId, mash.leftLegId, mash.rightLegId };
		return Array.TrueForAll(ids, id => characters.GetCharacterDefinitionById(id) != null);
	}

	private void SetPlayerMash(MashedCharacterData mash)
	{
		Manager<CombatManager>.Instance.playerMashData = mash;
		Preference.ActiveProfile.SetValue(ReferenceManager.PLAYER_MASH_CONFIGURATION_KEY, mash);
		SetHeroMash(playerHero, mash);
	}

	private void SetHeroMash(Character hero, MashedCharacterData mash)
	{
		hero.SetMash(mash, false);
		if (heroesWithColliders.Contains(hero))
		{
			StartCoroutine(LoadColliders(hero));
		}
	}

	/// <summary>
	/// Gives the hero's new parts their colliders once the old parts are gone.
	/// </summary>
	private IEnumerator LoadColliders(Character hero)
	{
		isLoadingColliders = true;
		yield return null;

		for (int i = 0; i < hero.PartsList.Count; i++)
		{
			GameObject part = hero.PartsList[i];
			if (part.GetComponent<CapsuleCollider>() == null)
			{
				// A part is spawned where its prefab stands: it is set at its bone, where its collider is dragged from.
				AbstractPart data = part.GetComponent<PartInformation>().Part;
				part.transform.position = hero.transform.FindChild(partBones[(int)data.PartType].ToString()).position;
				data.SpawnCollider(part);
				if (hero == previewHero)
				{
					part.AddComponent<PartDoubleClick>();
				}
			}
		}

		isLoadingColliders = false;
		if (hero == previewHero)
		{
			GameAction.DispatchEvent("OnHeroLoaded");
		}
	}

	private void PartChanged()
	{
		Manager<FuseManager>.Instance.RegisterHeroHasBeenMashed();
		onPartChanged.Invoke();
		GameAction.DispatchEvent("OnPartChanged");
	}
}
