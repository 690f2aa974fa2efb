/*
 * Assembles a fighting character from six per-part definitions, spawns their prefabs onto its rig,
 * and drives its combat behaviour through a state machine. SetMash copies the mash data and looks
 * up one definition per body part. It then destroys the old visuals and rebuilds the parts and
 * equipment. It also builds an override animator controller whose special-move clips come from the
 * owning part's definition. CalculateStats must run after SetMash, because it sums the per-part
 * hit points, damage and power, or takes them from enemy settings. Hits flow through ReceiveHit
 * into the Hp setter, which raises events and forces a KO state at zero. Special moves reset
 * energy and force both this character and its target into paired states.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Audio;
using FX;
using Inspector;
using UnityEngine;
using States;

public class Character : MonoBehaviour
{
  /// <summary>
  /// Each member is sent to the animator by SetTrigger as its ToString() name, so renaming a member
  /// changes the trigger string sent.
  /// </summary>
  public enum AnimatorTrigger
  {
    RP1,
    LP1,
    ChestSpecial,
    ReceiveHit,
    BigHit,
    ForceIdle,
    FallDown,
    LeftArmSpecial,
    HeavyAttack,
    LK1,
    KO,
    LP2,
    RK1,
    GrabReaction,
    GrabWhat,
    StartForwardDash,
    StartBackwardsDash,
    AttackAnticipation,
    StartStun,
    BigHitMid,
    BigHitLow,
    CustoLeftArm,
    CustoRightArm,
    CustoHead,
    CustoChest,
    CustoLeftLeg,
    CustoRightLeg,
    ForceMashLabIdle,
  }

  #region Runtime data (do not modify in the game editor)
  /// <summary>
  /// Picks player or opponent values in Start, audio lookups, cheat handling, the story head bonus
  /// and the pool of special-move keys.
  /// </summary>
  [HideInInspector] public bool isPlayer;
  /// <summary>
  /// Target of MoveToIdlePos, which compares only the x coordinate against it.
  /// </summary>
  [HideInInspector] public Vector3 idlePos;

  // ok, we have one animator per character.
  public RuntimeAnimatorController animController;
  /// <summary>
  /// Fetched in Awake; CreateVisual replaces its controller with dynamicCtrl on every rebuild.
  /// </summary>
  private Animator animator;
  /// <summary>
  /// Recreated by both CleanVisual and CreateVisual; only the one built in CreateVisual is handed
  /// to the animator.
  /// </summary>
  private AnimatorOverrideController dynamicCtrl;

  private CharacterDefinition headCharDef;
  private CharacterDefinition chestCharDef;
  private CharacterDefinition rightArmCharDef;
  private CharacterDefinition leftArmCharDef;
  private CharacterDefinition rightLegCharDef;
  private CharacterDefinition leftLegCharDef;
  /// <summary>
  /// AddPart stores a fresh one-element list per part type, so later objects replace earlier ones.
  /// For example, the left arm adds an upper arm, a forearm and optional equipment, and the map
  /// keeps only the last of these.
  /// </summary>
  private Dictionary<AbstractPart.BodyPartsType, List<GameObject>> partTypeMap = new Dictionary<AbstractPart.BodyPartsType, List<GameObject>>();

  /// <summary>
  /// Maps base-controller clip names to the definition whose override clip should replace them. The
  /// suffix letters C, H, L and R match the keys used by DoSpecialForKey.
  /// </summary>
  private Dictionary<string, CharacterDefinition> animMap;

  /// <summary>
  /// When false, CreateVisual keeps the base controller's clips and skips the special-move swap.
  /// </summary>
  private bool combatCharacter;

  // fsm
  protected StateMachine machine;

  // remember the target
  protected Character target;

  [SerializeField, Inspect]
  private float damage = 100;

  [SerializeField, Inspect]
  private float power = 100;

  [SerializeField, Inspect]
  private float maxSpecialMoveEnergy = 100;

  [SerializeField, Inspect]
  private float maxHP = 1000;

  [HideInInspector]
  public event FloatEventHandler OnReceiveHit;

  [HideInInspector]
  public event GenericEventHandler OnHitEvent;

  /// <summary>
  /// Replaced in Awake by the Hp = maxHP assignment, and again by CalculateStats.
  /// </summary>
  private float hp = 300;

  /// <summary>
  /// Filled by AddEquipment; these objects get the same shader and alpha treatment as parts during
  /// fades.
  /// </summary>
  private List<GameObject> characterEquipmentList = new List<GameObject>();
  /// <summary>
  /// Holds the part objects returned by CreateVisual; SwitchHead swaps the head entry in place.
  /// </summary>
  private List<GameObject> characterPartsList = new List<GameObject>();
  #endregion

  #region Accessors
  // Components
  public Animator Animator
  {
    get { return animator; }
  }

  // Character definitions
  public CharacterDefinition HeadCharDef
  {
    get { return headCharDef; }
  }

  public CharacterDefinition ChestCharDef
  {
    get { return chestCharDef; }
  }

  public CharacterDefinition RightArmCharDef
  {
    get { return rightArmCharDef; }
  }

  public CharacterDefinition LeftArmCharDef
  {
    get { return leftArmCharDef; }
  }

  public CharacterDefinition RightLegCharDef
  {
    get { return rightLegCharDef; }
  }

  public CharacterDefinition LeftLegCharDef
  {
    get { return leftLegCharDef; }
  }

  public Dictionary<AbstractPart.BodyPartsType, List<GameObject>> PartTypeMap
  {
    get { return partTypeMap; }
  }

  // the state machine
  public StateMachine Machine
  {
    get { return machine; }
  }

  // the character directly in front of us
  public Character Target
  {
    get { return target; }
    set { target = value; }
  }

  [SerializeField, Inspect]
  private FXDefinition meleeAttackTrail;

  public FXDefinition MeleeAttackTrail
  {
    get { return meleeAttackTrail; }
  }

  [SerializeField, Inspect]
  public Transform shadowBlob;

  public Transform ShadowBlob
  {
    get { return shadowBlob; }
  }

  private float specialMoveEnergy;

  /**
	 * The actual special move 'meter' value, going from 0 to maxSpecialEnergy; also indicates 
	 * if the character is ready to perform a special move.
	 * Since this is a property and not a field, assess who's responsible for updating the UI correctly. 
	 */

  public float SpecialMoveEnergy
  {
    get { return specialMoveEnergy; }
    set 
    { 
      // The equality test runs before clamping, so an over-range value still raises the event. For
      // example, energy 100 with max 100 set to 120 clamps back to 100 and fires OnSpecialChanged
      // with a delta of 0.
      if (specialMoveEnergy == value)
      {
        return;
      }
      float oldEnergy = specialMoveEnergy;
      // Keeps energy within 0..maxSpecialMoveEnergy, using the maximum that Start set from the
      // combat settings.
      specialMoveEnergy = Mathf.Clamp(value, 0, maxSpecialMoveEnergy);
      if (OnSpecialChanged != null)
      {
        OnSpecialChanged(this, specialMoveEnergy - oldEnergy);
      }
    }
  }

  /**
	 * The final damage factor, including head bonus and damage boost coefficient.
	 * Cannot be edited 
	 */

  public float Damage
  {
    get
    {
      // and head stories effects
      var headStoryBonus = 1.0f;
      // Looks up the current hero's story on every read, so the head bonus follows whichever head
      // is equipped right now.
      var story = Manager<LevelManager>.Instance.GetStory(Manager<CombatManager>.Instance.mCurrentStoryHeroId);
      // The bonus applies only to the player and only when the equipped head's Id equals the
      // story's bonus head. For example, damage 100, boost 1.5 and bonus 2 give 300.
      if((isPlayer) && (story.HasHeadBonus) && (headCharDef.Id == story.BonusHeadId))
      {
        headStoryBonus = story.HeadBonusMultiplier;
      }
      return damage * mDamageBoostCoeff * headStoryBonus;
    }
  }

  /**
	 * The character's power. 
	 */

  public float Power
  {
    get { return power; }
    set { power = value; }
  }

  /**
	 * The character's special meter's maximum value.
   * Cannot be edited online. 
   */

  public float MaxSpecialMoveEnergy
  {
    get { return maxSpecialMoveEnergy; }
  }

  /**
	 * The character's maximum HP.
	 * Cannot be changed 
	 */

  public float MaxHP
  {
    get { return maxHP; }
  }

  public event FloatEventHandler OnHPChanged;
  public event FloatEventHandler OnSpecialChanged;

  /**
	 * The character's HP, if set to 0 should induce a KO state.
	 * Initialised at start to MaxHP 
	 */

  public float Hp
  {
    get { return hp; }
    set
    {
      // Setting the same value returns early, so no hit, KO or change event fires.
      if (hp == value)
      {
        return;
      }
      // OnReceiveHit fires before clamping and receives the damage dealt, unclamped. For example,
      // hp 50 set to -20 passes 70 while hp is stored as 0.
      if (value < hp && OnReceiveHit != null)
      {
        OnReceiveHit(this, hp - value);
      }
      float oldHP = hp;
      hp = Mathf.Clamp(value, 0, maxHP);
      // The KO variant depends on the state at the moment hp reaches 0: a special-attack reception
      // leads to the special KO, and anything else leads to the normal KO.
      if (hp <= 0)
      {
        if (machine.CurrentState is CharacterReceiveSpecialAttackState)
        {
          OnSpecialKnockOut();
        }
        else
        {
          OnKnockOut();
        }
      }
      // This delta uses the clamped value, so hp 50 set to -20 reports -50 here.
      if (OnHPChanged != null)
      {
        OnHPChanged(this, hp - oldHP);
      }
    }
  }

  private MashedCharacterData mashDef;

  public MashedCharacterData MashDef
  {
    get { return mashDef; }
    set { mashDef = value; }
  }

  public List<GameObject> PartsList
  {
    get { return characterPartsList; }
  }

  public List<GameObject> GetEquipementList()
  {
    return characterEquipmentList;
  }

  private GameObject lockedParticule;

  public GameObject LockedParticule
  {
    get { return lockedParticule; }
    set { lockedParticule = value; }
  }

  private Animator backAnimator;

  public Animator BackAnimator
  {
    get { return backAnimator; }
    set { backAnimator = value; }
  }
  #endregion

  #region Unity methods
  protected virtual void Awake()
  {
    // This runs before the machine exists. The setter only touches the machine when hp reaches 0,
    // so this order holds as long as maxHP is above 0.
    Hp = maxHP;

    // get an animator
    animator = GetComponent<Animator>();

    // create an animator override controller
    dynamicCtrl = new AnimatorOverrideController();
    // Binds the override controller to the base controller so its clip list mirrors the base
    // clips.
    dynamicCtrl.runtimeAnimatorController = animController;

    // create our state machine
    machine = new StateMachine(this);

    // enter into idle state
    SetIdle();
  }

  void Start()
  {
    // Runs after Awake and replaces the inspector maximum, so energy clamping and
    // IsReadyForSpecialMove use the settings value from then on.
    maxSpecialMoveEnergy = isPlayer ? Manager<CombatManager>.Instance.CombatSettings.PlayerMaxSpecialMoveEnergy : Manager<CombatManager>.Instance.CombatSettings.EnemyMaxSpecialMoveEnergy;
  }
  #endregion

  #region Mash-up and Visual
  public void SetIdle()
  {
    machine.SwitchState(new CharacterIdleState(machine, this));
  }

  public void ForceIdle()
  {
    machine.ForceSwitchState(new CharacterForceIdleState(machine, this));
  }
  #endregion

  #region Methods
  public void SetMash(MashedCharacterData mashDef, bool combatCharacter)
  {
    // An identical mash returns before anything else runs, so a changed combatCharacter flag is
    // ignored unless the mash also differs.
    if(this.mashDef != null && this.mashDef.Compare(mashDef))
    {
      return;
    }
    this.combatCharacter = combatCharacter;

    characterEquipmentList.Clear();
    partTypeMap.Clear();

    if(this.mashDef == null)
    {
      // The first call creates the stored mash so that later calls have something to Compare
      // against.
      this.mashDef = new MashedCharacterData();
    }

    this.mashDef.CopyFrom(mashDef);

    // clean any existing visual
    CleanVisual();

    // retrieve character definitions
    headCharDef = Manager<CharacterManager>.Instance.GetCharacterDefinitionById(mashDef.headId);
    chestCharDef = Manager<CharacterManager>.Instance.GetCharacterDefinitionById(mashDef.chestId);
    rightArmCharDef = Manager<CharacterManager>.Instance.GetCharacterDefinitionById(mashDef.rightArmId);
    leftArmCharDef = Manager<CharacterManager>.Instance.GetCharacterDefinitionById(mashDef.leftArmId);
    rightLegCharDef = Manager<CharacterManager>.Instance.GetCharacterDefinitionById(mashDef.rightLegId);
    leftLegCharDef = Manager<CharacterManager>.Instance.GetCharacterDefinitionById(mashDef.leftLegId);

    //ANIMATION SWAP	
    animMap = new Dictionary<string, CharacterDefinition>();
    // Only these eight clips are swapped; every other clip stays as the base controller defines
    // it.
    animMap.Add("GEN_ReactionSpecialC", chestCharDef);
    animMap.Add("GEN_ReactionSpecialH", headCharDef);
    animMap.Add("GEN_ReactionSpecialL", leftArmCharDef);
    animMap.Add("GEN_ReactionSpecialR", rightArmCharDef);
    animMap.Add("GEN_SpecialC", chestCharDef);
    animMap.Add("GEN_SpecialH", headCharDef);
    animMap.Add("GEN_SpecialL", leftArmCharDef);
    animMap.Add("GEN_SpecialR", rightArmCharDef);
    // create the visual for this character
    characterPartsList = CreateVisual();
  }

  /// <summary>
  /// Rebuilds the visual from the given prefabs, all tagged with the same part and id. It does not
  /// touch the animator controller, because CleanVisual's new override controller is never assigned
  /// here; Rebind only re-binds the existing one.
  /// </summary>
  public void SetMashSinglePart(List<GameObjectRef> aObjectRefList, AbstractPart aWantedPart, int partID)
  {
    CleanVisual();
    for(int i = 0; i < aObjectRefList.Count; ++i)
    {
      AddPart(aObjectRefList[i], aWantedPart, partID);
    }
    animator.Rebind();
  }

  /// <summary>
  /// Needs SetMash to have run first, because the summing helpers dereference all six definitions.
  /// It writes hp directly rather than through Hp, so no change events or KO fire.
  /// </summary>
  public void CalculateStats(EnemySetting aEnemySetting = null)
  {
    if(aEnemySetting == null)
    {
      // For example, hit points of 200, 300, 100, 100, 150 and 150 from the six parts give maxHP
      // and hp of 1000.
      maxHP = CalculateHitPoints();
      hp = maxHP;
      damage = CalculateDamage();
      power = CalculatePower();
    }
    else
    {
      maxHP = aEnemySetting.EnemyHP;
      hp = maxHP;
      damage = aEnemySetting.EnemyDamage;
      power = aEnemySetting.EnemyPower;
    }
  }

  /// <summary>
  /// Each definition contributes only the slot it was chosen for, such as the head definition's
  /// Head and the chest definition's Chest.
  /// </summary>
  private int CalculateHitPoints()
  {
    return headCharDef.Head.HitPoints + chestCharDef.Chest.HitPoints + rightArmCharDef.RightArm.HitPoints + leftArmCharDef.LeftArm.HitPoints + rightLegCharDef.RightLeg.HitPoints
        + leftLegCharDef.LeftLeg.HitPoints;
  }

  private int CalculateDamage()
  {
    return headCharDef.Head.Damage + chestCharDef.Chest.Damage + rightArmCharDef.RightArm.Damage + leftArmCharDef.LeftArm.Damage + rightLegCharDef.RightLeg.Damage + leftLegCharDef.LeftLeg.Damage;
  }

  private int CalculatePower()
  {
    return headCharDef.Head.Power + chestCharDef.Chest.Power + rightArmCharDef.RightArm.Power + leftArmCharDef.LeftArm.Power + rightLegCharDef.RightLeg.Power + leftLegCharDef.LeftLeg.Power;
  }

  public void CleanVisual()
  {
    // The head is parented under the head bone, not directly to this transform, so the child loop
    // below would not reach it; it is destroyed separately along with its material instance.
    if(headRef != null)
    {
      Destroy(headRef.GetComponent<Renderer>().material);
      Destroy(headRef);
    }
    dynamicCtrl = new AnimatorOverrideController();
    foreach(Transform t in transform)
    {
      // Children of the spine bone are the chest equipment attached by AddEquipment.
      if(t.name == "RigCharacter_Bone_SpineC" && t.childCount > 0)
      {
        foreach(Transform tBag in t)
        {
          Destroy(tBag.gameObject);
        }
      }
      // Part prefabs are identified by carrying a SkinnedMeshRenderer or MeshRenderer; rig bones
      // have neither and survive.
      if(t.GetComponent<SkinnedMeshRenderer>() != null)
      {
        Destroy(t.GetComponent<Renderer>().material);
        Destroy(t.gameObject);
      }
      // The shadow decal also has a MeshRenderer and is excluded by name so it is not destroyed.
      if(t.name != "Decal_Shadow" && t.GetComponent<MeshRenderer>() != null) // REALLY UGLY; DONT DO THIS AT HOME KIDS
      {
        Destroy(t.GetComponent<Renderer>().material);
        Destroy(t.gameObject);
      }
    }
    // Releases meshes and textures left unreferenced by the destroyed instances.
    Resources.UnloadUnusedAssets();
  }

  private Transform headBone;

  /// <summary>
  /// Spawns one prefab under this character and tags it with a PartInformation holding the part and
  /// its definition id. SetColorShade and the fade code read that component.
  /// </summary>
  private GameObject AddPart(GameObjectRef objectReference, AbstractPart part, int partID)
  {
    // Looked up lazily because AddPart can run before the first Update has cached the bone.
    if(headBone == null)
      headBone = transform.FindChild(CharacterBone.RigCharacter_Bone_Head.ToString());
    GameObject go;
    if(part.PartType == AbstractPart.BodyPartsType.Head)
    {
      // An existing head gives the spawn pose; either way the local pose is zeroed below once the
      // head is parented to the bone.
      if(headRef != null)
        go = Instantiate((GameObject)objectReference, headRef.transform.position, headRef.transform.rotation) as GameObject;
      else
        go = Instantiate((GameObject)objectReference, headBone.position, headBone.rotation) as GameObject;
    }
    else
      go = Instantiate((GameObject)objectReference);
    go.layer = LayerConstants.CHARACTER;
    go.transform.SetParent(transform);
    PartInformation pi = go.AddComponent<PartInformation>();
    pi.Part = part;
    pi.partID = partID;
    if(part.PartType == AbstractPart.BodyPartsType.Head)
    {
      // Becomes the head that SwitchHead and CleanVisual later destroy.
      headRef = go;
      headRef.transform.parent = headBone;
      headRef.transform.localRotation = Quaternion.Euler(Vector3.zero);
      headRef.transform.localPosition = Vector3.zero;
    }
    List<GameObject> partList = new List<GameObject>();
    partList.Add(go);
    partTypeMap[part.PartType] = partList;

    return go;
  }

  private void AddEquipment(GameObjectRef objectReference, CharacterBone wantedBone)
  {
    GameObject go = Instantiate((GameObject)objectReference);
    go.layer = LayerConstants.CHARACTER;
    // Passing false keeps the prefab's local offset relative to the bone instead of its world
    // position.
    go.transform.SetParent(transform.FindChild(wantedBone.ToString()), false);
    // Only chest equipment on the spine bone can supply the backpack animator used by the Backpack
    // methods.
    if(wantedBone == CharacterBone.RigCharacter_Bone_SpineC && go.GetComponent<Animator>() != null)
    {
      backAnimator = go.GetComponent<Animator>();
    }

    characterEquipmentList.Add(go);
  }

  private GameObject headRef;

  public GameObject HeadRef
  {
    get { return headRef; }
  }

  private List<GameObject> CreateVisual()
  {
    // Starts a fresh override controller on the base controller so no swapped clip from a previous
    // mash survives.
    dynamicCtrl = new AnimatorOverrideController();
    dynamicCtrl.runtimeAnimatorController = animController;

    List<GameObject> localPartList = new List<GameObject>();

    // --------  HEAD --------
    localPartList.Add(AddPart(headCharDef.Head.Prefab, headCharDef.Head, headCharDef.Id));

    // --------  CHEST --------    
    localPartList.Add(AddPart(chestCharDef.Chest.ChestPrefab, chestCharDef.Chest, chestCharDef.Id));
    // Chest equipment goes to the equipment list, not the parts list, so SetColorShade does not
    // shade it.
    if(chestCharDef.Chest.Equipment.Object != null)
      AddEquipment(chestCharDef.Chest.Equipment, CharacterBone.RigCharacter_Bone_SpineC);

    // --------  LEFT ARM --------
    localPartList.Add(AddPart(leftArmCharDef.LeftArm.UpperArmPrefab, leftArmCharDef.LeftArm, leftArmCharDef.Id));
    localPartList.Add(AddPart(leftArmCharDef.LeftArm.ForeArmPrefab, leftArmCharDef.LeftArm, leftArmCharDef.Id));

    // Arm equipment, by contrast, is added as a part of its arm and is shaded like the arm.
    if(leftArmCharDef.LeftArm.EquipmentPrefab.Object != null)
      localPartList.Add(AddPart(leftArmCharDef.LeftArm.EquipmentPrefab, leftArmCharDef.LeftArm, leftArmCharDef.Id));

    // --------  RIGHT ARM --------
    localPartList.Add(AddPart(rightArmCharDef.RightArm.UpperArmPrefab, rightArmCharDef.RightArm, rightArmCharDef.Id));
    localPartList.Add(AddPart(rightArmCharDef.RightArm.ForeArmPrefab, rightArmCharDef.RightArm, rightArmCharDef.Id));
    if(rightArmCharDef.RightArm.EquipmentPrefab.Object != null)
      localPartList.Add(AddPart(rightArmCharDef.RightArm.EquipmentPrefab, rightArmCharDef.RightArm, rightArmCharDef.Id));

    // --------  LEFT LEG --------
    localPartList.Add(AddPart(leftLegCharDef.LeftLeg.ThighPrefab, leftLegCharDef.LeftLeg, leftLegCharDef.Id));
    localPartList.Add(AddPart(leftLegCharDef.LeftLeg.LegPrefab, leftLegCharDef.LeftLeg, leftLegCharDef.Id));

    // --------  RIGHT LEG --------
    localPartList.Add(AddPart(rightLegCharDef.RightLeg.ThighPrefab, rightLegCharDef.RightLeg, rightLegCharDef.Id));
    localPartList.Add(AddPart(rightLegCharDef.RightLeg.LegPrefab, rightLegCharDef.RightLeg, rightLegCharDef.Id));

    // Filters out any null entries before they reach shading and the fade loops.
    localPartList.RemoveAll(removeNullPart);

    // The override clip at index i is taken from the definition's own controller at the same
    // index. This assumes both controllers list clips in the same order. For example, if
    // GEN_SpecialL is at index 7, index 7 of the left arm definition's controller supplies it.
    AnimationClipPair[] clips = dynamicCtrl.clips;
    if(combatCharacter)
    {
      for(int i = 0; i < clips.Length; ++i)
      {
        AnimationClipPair clip = clips[i];
        if(animMap.ContainsKey(clip.originalClip.name))
        {
          AnimatorOverrideController controller = animMap[clip.originalClip.name].OverrideController;
          clip.overrideClip = controller.clips[i].overrideClip;
        }
      }
    }
    // The edited pairs take effect only once the array is written back to the controller.
    dynamicCtrl.clips = clips;
    // Rebind makes the animator pick up the newly parented part objects.
    animator.runtimeAnimatorController = dynamicCtrl;
    animator.Rebind();

    SetColorShade(localPartList);

    return localPartList;
  }

  void SetColorShade(List<GameObject> parts)
  {
    // Applies only when the head id is 1000 or more, and then shades only parts with ids below
    // 1000. For example, with head 1003, an arm with id 12 gets Vilain set to 1, while a chest
    // with id 1005 is left unchanged.
    if(headCharDef.Id >= 1000)
    {
      for(int i = 0; i < parts.Count; ++i)
      {
        if(parts[i].GetComponent<PartInformation>().partID < 1000)
        {
          // Reading material creates a per-renderer copy, so only this character is affected.
          parts[i].GetComponent<Renderer>().material.SetFloat("Vilain", 1f);
        }
      }
    }
  }

  private bool removeNullPart(GameObject obj)
  {
    return obj == null;
  }
  #endregion

  public void MoveTo(Vector3 destination)
  {
    machine.SwitchState(new CharacterMoveState(machine, this, destination));
  }

  // ask our fsm to tell us where to go
  public void MoveToIdlePos()
  {
    // Only horizontal distance counts, and moves shorter than 0.1 are skipped to avoid switching
    // state for a negligible step.
    var dist = Mathf.Abs(idlePos.x - transform.position.x);
    if(dist > 0.1f)
    {
      MoveTo(idlePos);
    }
  }

  void Update()
  {
    // The state machine is advanced once per frame here.
    if(machine != null)
      machine.Update();

    if(headBone == null)
      headBone = transform.FindChild(CharacterBone.RigCharacter_Bone_Head.ToString());
    if(shadowBone == null)
      shadowBone = transform.FindChild(CharacterBone.RigCharacter_Bone_SpineC.ToString());
    // The shadow blob follows the spine bone only on x, keeping its own height and depth.
    if(shadowBlob != null && shadowBone != null)
    {
      Vector3 tempPos = shadowBlob.transform.position;
      tempPos.x = shadowBone.position.x;
      shadowBlob.transform.position = tempPos;
    }
  }

  void OnHit()
  {
    if(OnHitEvent != null)
      OnHitEvent();
  }

  void OnKoEvent() { }

  void OnCamShake()
  {
    Manager<CameraManager>.Instance.DoCamShake(0.3f);
  }

  private void PlaySound(AudioItem sound)
  {
    if(sound != null)
    {
      AudioManager.Play(sound);
    }
  }

  /// <summary>
  /// Switches every part and equipment renderer to the transparent shader, then animates alpha from
  /// 1 to 0. A head uses only its own renderer, while other parts include their children. The
  /// shader stays transparent afterwards, since only a fade to 1 restores it.
  /// </summary>
  private void FadeOut(float duration)
  {
    for(int i = characterPartsList.Count - 1; i >= 0; --i)
    {
      PartInformation pi = characterPartsList[i].GetComponent<PartInformation>();
      Renderer[] rd;
      if(pi.Part.PartType == AbstractPart.BodyPartsType.Head)
      {
        rd = new Renderer[] { characterPartsList[i].GetComponent<Renderer>() };
      }
      else
      {
        rd = characterPartsList[i].GetComponentsInChildren<Renderer>();
      }
      SetShaderForRenderers(rd, Manager<CombatManager>.Instance.characterTransparent);
    }

    for(int i = 0; i < characterEquipmentList.Count; ++i)
    {
      Renderer[] rd = characterEquipmentList[i].GetComponentsInChildren<Renderer>();
      SetShaderForRenderers(rd, Manager<CombatManager>.Instance.characterTransparent);
    }

    StartCoroutine(FadeCoroutine(duration, 1.0f, 0.0f));
  }

  void SetShaderForRenderers(Renderer[] renderers, Shader shader)
  {
    for(int i = renderers.Length - 1; i >= 0; --i)
    {
      Material[] mat = renderers[i].materials;
      for(int j = mat.Length - 1; j >= 0; --j)
      {
        mat[j].shader = shader;
      }
    }
  }

  /// <summary>
  /// Alpha is lerped by elapsed time over duration. The last frame can overshoot, and Lerp clamps
  /// it. For example, with duration 0.5 and 0.2 s frames, t goes 0.4, 0.8, then 1.2 clamped to 1. A
  /// duration of 0 skips the loop, so no alpha is written.
  /// </summary>
  private IEnumerator FadeCoroutine(float duration, float startValue, float targetValue)
  {
    float progress = 0.0f;
    while(progress < duration)
    {
      progress += Time.deltaTime;
      for(int i = 0; i < characterPartsList.Count; ++i)
      {
        Renderer[] renderers = characterPartsList[i].GetComponentsInChildren<Renderer>();
        for(int j = 0; j < renderers.Length; ++j)
        {
          renderers[j].material.SetFloat("Alpha", Mathf.Lerp(startValue, targetValue, progress / duration));
        }
      }
      for(int i = 0; i < characterEquipmentList.Count; ++i)
      {
        Renderer[] renderers = characterEquipmentList[i].GetComponentsInChildren<Renderer>();
        for(int j = 0; j < renderers.Length; ++j)
        {
          renderers[j].material.SetFloat("Alpha", Mathf.Lerp(startValue, targetValue, progress / duration));
        }
      }
      yield return null;
    }

    // The normal shader is restored only when fading to fully opaque.
    if(targetValue == 1.0f)
    {
      for(int i = characterPartsList.Count - 1; i >= 0; --i)
      {
        PartInformation pi = characterPartsList[i].GetComponent<PartInformation>();
        Renderer[] rd;
        if(pi.Part.PartType == AbstractPart.BodyPartsType.Head)
        {
          rd = new Renderer[] { characterPartsList[i].GetComponent<Renderer>() };
        }
        else
        {
          rd = characterPartsList[i].GetComponentsInChildren<Renderer>();
        }
        SetShaderForRenderers(rd, Manager<CombatManager>.Instance.characterNormal);
      }

      for(int i = 0; i < characterEquipmentList.Count; ++i)
      {
        Renderer[] rd = characterEquipmentList[i].GetComponentsInChildren<Renderer>();
        SetShaderForRenderers(rd, Manager<CombatManager>.Instance.characterNormal);
      }
    }
  }

  /// <summary>
  /// Does not swap shaders itself; it animates alpha from 0 and restores the normal shader when
  /// done.
  /// </summary>
  private void FadeIn(float duration)
  {
    StartCoroutine(FadeCoroutine(duration, 0.0f, 1.0f));
  }

  /// <summary>
  /// With no dot, the character's own audio set is used, for example "hit". With a dot, the prefix
  /// chooses the set: "Attacker.hit" uses the attacker's audio, and any other prefix uses the
  /// receiver's. Only the second segment is used as the sound name.
  /// </summary>
  public void PlayCharacterSpecificSound(string soundID)
  {
    string soundName = string.Empty;
    CombatCharacterAudio combatCharacterAudio = null;

    string[] soundPath = soundID.Split(new char[] { '.' });

    if(soundPath.Length == 1) // means that the sound is not spacecific to an Atacker or a Receiver
    {
      if(isPlayer)
      {
        combatCharacterAudio = Manager<CombatManager>.Instance.combatPlayerAudio;
      }
      else
      {
        combatCharacterAudio = Manager<CombatManager>.Instance.GetOpponentAudio();
      }
      soundName = soundPath[0];
    }
    else
    {
      if(soundPath[0] == "Attacker")
      {
        combatCharacterAudio = Manager<CombatManager>.Instance.GetAttackerAudio(isPlayer);
      }
      else
      {
        combatCharacterAudio = Manager<CombatManager>.Instance.GetReceiverAudio(isPlayer);
      }
      soundName = soundPath[1];
    }

    if(combatCharacterAudio == null)
    {
      return;
    }

    // Get attack audio !
    if(soundName == "attack")
    {
      soundName = combatCharacterAudio.GetAttackAudioItem(false);
    }

    // The sound name is resolved as a field of the audio object, public or not. Unknown names, or
    // fields that are not AudioItem, play nothing.
    const BindingFlags REFLECTRION_FLAGS = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance;
    System.Type combatCharacterAudioType = combatCharacterAudio.GetType();
    System.Reflection.FieldInfo specificSoundFieldInfo = combatCharacterAudioType.GetField(soundName, REFLECTRION_FLAGS);
    if(specificSoundFieldInfo != null)
    {
      AudioItem sound = specificSoundFieldInfo.GetValue(combatCharacterAudio) as AudioItem;

      if(sound != null)
        AudioManager.Play(sound);
    }
  }

  /// <summary>
  /// Any legSide other than "left" plays the right-leg sound.
  /// </summary>
  public void PlayFootstep(string legSide)
  {
    AudioItem sound = null;

    if(isPlayer)
    {
      if(legSide == "left")
      {
        sound = Manager<CombatManager>.Instance.playerLeftLegFootstep;
      }
      else
      {
        sound = Manager<CombatManager>.Instance.playerRightLegFootstep;
      }
    }
    else
    {
      if(legSide == "left")
      {
        sound = Manager<CombatManager>.Instance.GetOpponentLeftLegAudio();
      }
      else
      {
        sound = Manager<CombatManager>.Instance.GetOpponentRightLegAudio();
      }
    }
    AudioManager.Play(sound);
  }

  /// <summary>
  /// Returns null when the object is not an FXDefinition; otherwise returns the spawned object.
  /// </summary>
  public GameObject PlayFX(UnityEngine.Object fx)
  {
    FXDefinition fxDef = fx as FXDefinition;
    if(fxDef is FXDefinition)
    {
      return fxDef.Spawn(gameObject);
    }
    return null;
  }

  private void PlayFXAB(UnityEngine.Object fx)
  {
    FXDefinitionAB fxDef = fx as FXDefinitionAB;
    // Spawns from this character to the current target, so target must be set.
    fxDef.Spawn(gameObject, target.gameObject);
  }

  /// <summary>
  /// Forwards to whichever special-attack state is current; in any other state it does nothing.
  /// </summary>
  private void AnimDone()
  {
    if(machine.CurrentState is CharacterSpecialAttackState)
    {
      (machine.CurrentState as CharacterSpecialAttackState).OnAnimDone();
    }
    else if(machine.CurrentState is CharacterReceiveSpecialAttackState)
    {
      (machine.CurrentState as CharacterReceiveSpecialAttackState).OnAnimDone();
    }
  }

  public void BackpackHit()
  {
    if(backAnimator != null)
    {
      // Picks trigger A1 or A2 with equal odds.
      float randomFloat = UnityEngine.Random.Range(0f, 1f);
      if(randomFloat < 0.5f)
      {
        BackAnimator.SetTrigger("A1");
      }
      else
      {
        BackAnimator.SetTrigger("A2");
      }
    }
  }

  private void BackpackFalldown()
  {
    if(backAnimator != null)
    {
      backAnimator.SetTrigger("Falldown");
    }
  }

  private void BackpackKO()
  {
    if(backAnimator != null)
    {
      backAnimator.SetTrigger("KO");
    }
  }

  private void BackpackBigHitMid()
  {
    if(backAnimator != null)
    {
      backAnimator.SetTrigger("BigHitMid");
    }
  }

  public void BackPackChestSpecial()
  {
    if(backAnimator != null)
    {
      backAnimator.SetTrigger("ChestSpecial");
    }
  }

  public void DoNormalAttack(int attackCount)
  {
    machine.SwitchState(new CharacterMeleeAttackState(machine, this, target, meleeAttackTrail, attackCount));
  }

  public void StartQuickAttackMode()
  {
    machine.ForceSwitchState(new CharacterFreeQuickAttackState(machine, this, target));
  }

  public void StartPrecisionHeavyAttack()
  {
    machine.ForceSwitchState(new CharacterPrecisionHeavyAttackState(machine, this, target));
  }

  public void StartStunnedState()
  {
    machine.ForceSwitchState(new CharacterStunnedState(machine, this));
  }

  /// <summary>
  /// Unknown keys fall through to the chest special, and that path always uses aSkipQTE false.
  /// </summary>
  public void DoSpecialForKey(string aKey, bool aSkipQTE = false)
  {
    switch(aKey)
    {
      case "C":
        DoSpecialMove("C", chestCharDef.Id, aSkipQTE);
        break;
      case "L":
        DoSpecialMove("L", leftArmCharDef.Id, aSkipQTE);
        break;
      case "R":
        DoSpecialMove("R", rightArmCharDef.Id, aSkipQTE);
        break;
      case "H":
        DoSpecialMove("H", headCharDef.Id, aSkipQTE);
        break;
      default:
        DoChestSpecial();
        break;
    }
  }

  private List<string> mSepcialMoveKeys;

  /// <summary>
  /// Draws keys without replacement and refills the pool once it is empty. For example, a player
  /// gets C, L, R and H across four calls, and the fifth call refills the pool. Non-players get H
  /// only when their head id is 1006.
  /// </summary>
  public string GetRandomSpecialMoveKey()
  {
    string lKey = string.Empty;
    if(mSepcialMoveKeys == null)
    {
      mSepcialMoveKeys = new List<string>();
    }
    if(mSepcialMoveKeys.Count <= 0)
    {
      mSepcialMoveKeys.Add("C");
      mSepcialMoveKeys.Add("L");
      mSepcialMoveKeys.Add("R");
      if(isPlayer || headCharDef.Id == 1006)
      {
        mSepcialMoveKeys.Add("H");
      }
    }
    int randomInt = UnityEngine.Random.Range(0, mSepcialMoveKeys.Count);
    lKey = mSepcialMoveKeys[randomInt];
    mSepcialMoveKeys.RemoveAt(randomInt);
    return lKey;
  }

  public void DoChestSpecial()
  {
    DoSpecialMove("C", chestCharDef.Id, false);
  }

  public void DoLeftArmSpecial()
  {
    DoSpecialMove("L", leftArmCharDef.Id, false);
  }

  public void DoRightArmSpecial()
  {
    DoSpecialMove("R", rightArmCharDef.Id, false);
  }

  /// <summary>
  /// Passes skipQTE true, so DoSpecialMove leaves the energy meter as it is.
  /// </summary>
  public void DoHeadSpecial()
  {
    DoSpecialMove("H", headCharDef.Id, true);
  }

  public void DoSpecialAttackDamage()
  {

  }

  public void ReceiveSpecialDamage()
  {
    if(machine.CurrentState is CharacterReceiveSpecialAttackState)
    {
      (machine.CurrentState as CharacterReceiveSpecialAttackState).ReceiveDamage();
    }
  }

  /// <summary>
  /// Empties the meter unless the QTE is skipped, and records actor and target on the combat
  /// manager. It then forces both machines into their paired attack and receive states, so target
  /// must not be null.
  /// </summary>
  private void DoSpecialMove(string aAttackAppend, int aHeroId, bool aSkipQTE = false)
  {
    if(!aSkipQTE)
    {
      SpecialMoveEnergy = 0;
    }
    Manager<CombatManager>.Instance.specialMoveActor = this;
    Manager<CombatManager>.Instance.specialMoveTarget = target;
    machine.ForceSwitchState(new CharacterSpecialAttackState(machine, this, target, aAttackAppend, aHeroId, aSkipQTE));
    target.Machine.ForceSwitchState(new CharacterReceiveSpecialAttackState(target.Machine, target));
  }

  private void OnKnockOut()
  {
    // Unlocks the machine first so the forced switch into KO is not held back by a locked state.
    machine.Locked = false;
    machine.ForceSwitchState(new CharacterKOState(machine, this));
  }

  private void OnSpecialKnockOut()
  {
    machine.Locked = false;
    machine.ForceSwitchState(new CharacterSpecialKOState(machine, this));
  }

  public bool IsReadyForSpecialMove()
  {
    // The meter counts as ready only at the full maximum, which the clamp in SpecialMoveEnergy
    // caps.
    return specialMoveEnergy >= maxSpecialMoveEnergy;
  }

  public float GetDistanceToTarget()
  {
    if(target != null)
    {
      // Only horizontal separation is measured; with no target the distance is reported as 0.
      return Mathf.Abs(transform.position.x - target.transform.position.x);
    }
    return 0.0f;
  }

  public void ReceiveHit(HitData hitData)
  {
    // Cheat flags and the M key override the damage before it is applied.
    if(CheatManager.invulnerability && isPlayer)
    {
      hitData.damage = 0;
    }
    if((CheatManager.autoLose && isPlayer) ||
        (CheatManager.autoWin && !isPlayer))
    {
      hitData.damage = 100000;
    }

    if(Input.GetKey("m"))
    {
      hitData.damage = 100000;
    }

    // Goes through the Hp setter, so OnReceiveHit, OnHPChanged and a possible KO switch all happen
    // here.
    Hp = Hp - hitData.damage;

    Manager<CombatManager>.Instance.FreezeHitImpact();

    // Reaction triggers fire only if the character survives. A heavy hit that is blocked takes the
    // normal path with Blocking set to true.
    if(Hp > 0)
    {
      if(hitData.isHeavyAttack && !hitData.block)
      {
        switch(hitData.attackPos)
        {
          case HitData.AttackPos.High:
            SetTrigger(AnimatorTrigger.BigHit);
            break;
          case HitData.AttackPos.Mid:
            SetTrigger(AnimatorTrigger.BigHitMid);
            break;
          case HitData.AttackPos.Low:
            SetTrigger(AnimatorTrigger.BigHitLow);
            break;
          default:
            SetTrigger(AnimatorTrigger.BigHit);
            break;
        }
      }
      else
      {
        animator.SetBool("Blocking", hitData.block);
        SetTrigger(AnimatorTrigger.ReceiveHit);
      }
    }

    CombatSettings settings = Manager<CombatManager>.Instance.CombatSettings;
    // Energy is gained even on a KO hit. For example, Power 100 and a ratio of 0.1 add 10, clamped
    // to the maximum.
    SpecialMoveEnergy += hitData.block ? settings.ReceiveBlockedAttackPowerGainRatio * Power : settings.ReceiveSuccessfulAttackPowerGainRatio * Power;
  }

  public void SetTrigger(AnimatorTrigger trigger)
  {
    animator.SetTrigger(trigger.ToString());
  }

  /// <summary>
  /// Only set and cleared here; it does not count down in this class.
  /// </summary>
  public int mDamageBoostTurnsLeft;
  private float mDamageBoostCoeff = 1.0f;

  /// <summary>
  /// Boosts stack by multiplication: 1.5 followed by 2 gives a coefficient of 3 until
  /// RemoveDamageBoost resets it to 1. A duration of 0 is ignored.
  /// </summary>
  public void GiveDamageBoost(int duration, float damageFactor)
  {
    if(duration == 0)
      return;
    mDamageBoostTurnsLeft = duration;
    mDamageBoostCoeff *= damageFactor;
  }

  public void RemoveDamageBoost()
  {
    mDamageBoostTurnsLeft = 0;
    mDamageBoostCoeff = 1.0f;
  }

  public void ResetHead()
  {
    SwitchHead("Neutral");
  }

  public void SwitchHead(string aWantedExpression = "Neutral")
  {
    GameObjectRef lWantedPrefab = headCharDef.Head.Prefab;
    // Matching is case-insensitive, and any unknown expression gets the neutral prefab.
    aWantedExpression = aWantedExpression.ToLower();
    switch(aWantedExpression)
    {
      case "smiling":
        lWantedPrefab = headCharDef.Head.SmilingHeadPrefab;
        break;
      case "angry":
        lWantedPrefab = headCharDef.Head.AngryHeadPrefab;
        break;
      case "surprised":
        lWantedPrefab = headCharDef.Head.SurprisedHeadPrefab;
        break;
      case "impressed":
        lWantedPrefab = headCharDef.Head.ImpressedHeadPrefab;
        break;
      default:
        lWantedPrefab = headCharDef.Head.Prefab;
        break;
    }
    // Destroy is deferred, so headRef still points to the old head during AddPart, and the new
    // head spawns at its pose. The new head is appended to the end of the parts list.
    if(headRef != null)
    {
      characterPartsList.Remove(headRef);
      Destroy(headRef);
    }
    characterPartsList.Add(AddPart(lWantedPrefab, headCharDef.Head, headCharDef.Id));
  }

  /// <summary>
  /// Found lazily in Update and used only to keep the shadow blob under the spine on x.
  /// </summary>
  private Transform shadowBone;
}
