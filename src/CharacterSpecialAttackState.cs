using States;

/// <summary>
/// A special move. The player first plays the special input QTE of the hero whose part does the
/// move (unless the QTE is skipped); its 0..1 result scales the damage. Then the special animation
/// ("Special" + key) plays, and the target's reaction ("ReactionSpecial" + key) deals the damage.
/// A target stunned by a lost mash brawl takes the winner's final hit instead when the animation
/// is done.
/// </summary>
public class CharacterSpecialAttackState : CharacterCombatActionState
{
	private Character target;
	private string attackAppend;
	private int heroId;
	private bool skipQTE;
	private float qteResult = 1f;
	private bool begun;
	private bool ready;
	private bool played;

	public CharacterSpecialAttackState(StateMachine machine, Character character, Character target, string attackAppend, int heroId, bool skipQTE) : base(machine, character)
	{
		this.target = target;
		this.attackAppend = attackAppend;
		this.heroId = heroId;
		this.skipQTE = skipQTE;
	}

	public override void Constructor()
	{
		CombatManager combat = Manager<CombatManager>.Instance;
		combat.specialMoveThisTurn = true;
		combat.SetCombatHUDVisibility(false);
		combat.ShowCinematicBorder();
		Manager<CameraManager>.Instance.ChangeContext(character.isPlayer ? combat.playerAttackCam : combat.enemyAttackCam, CharacterMoveState.DASH_TIME);
	}

	/// <summary>
	/// Starts the QTE and plays from Update: the QTE begins after the special button's handlers
	/// have run, and the target enters its reaction state after this state is entered.
	/// </summary>
	public override void Update()
	{
		if (!begun)
		{
			begun = true;
			if (character.isPlayer && !skipQTE)
			{
				Manager<QuickTimeEventManager>.Instance.StartSpecialQTE(heroId, OnQTEDone);
			}
			else
			{
				ready = true;
			}
		}
		if (ready && !played)
		{
			played = true;
			PlaySpecial();
		}
	}

	public override void Destructor()
	{
		Manager<QuickTimeEventManager>.Instance.StopSpecialQTE();
	}

	private void OnQTEDone(double result)
	{
		qteResult = (float)result;
		ready = true;
	}

	private void PlaySpecial()
	{
		if (character.isPlayer)
		{
			WinNoAttackAchievement.playerHasAttacked = true;
		}
		character.Animator.SetTrigger("Special" + attackAppend);

		CharacterReceiveSpecialAttackState reaction = target.Machine.CurrentState as CharacterReceiveSpecialAttackState;
		if (reaction != null)
		{
			reaction.Play(attackAppend, GetDamage());
		}
	}

	/// <summary>
	/// The override (set by tutorials) deals a fraction of the target's maximum HP instead.
	/// </summary>
	private float GetDamage()
	{
		CombatManager combat = Manager<CombatManager>.Instance;
		if (combat.OverrideSpecialDamage)
		{
			return target.MaxHP * combat.OverrideDamagePercentage;
		}
		float coeff = character.isPlayer ? combat.CombatSettings.SpecialDamageCoeff * combat.DamageMultiplier : combat.CombatSettings.EnemySpecialDamageCoeff;
		return character.Damage * coeff * qteResult;
	}

	/// <summary>
	/// Sent by the special animation when it ends. A character swapped in for this move is swapped
	/// back, which ends the turn; otherwise the turn ends here.
	/// </summary>
	public void OnAnimDone()
	{
		if (!IsCurrent || !played)
		{
			return;
		}
		CombatManager combat = Manager<CombatManager>.Instance;

		CharacterStunnedState stunned = target.Machine.CurrentState as CharacterStunnedState;
		if (stunned != null)
		{
			stunned.ReceiveFinalHit(character.Damage * combat.CombatSettings.BrawlWinnerDamageCoeff);
		}

		combat.HideCinematicBorder();
		CombatActionDone();

		if (character.isPlayer && combat.CharacterSwitched)
		{
			combat.SwitchCharacterBack();
		}
		else
		{
			combat.OnActionDone();
		}
	}
}
