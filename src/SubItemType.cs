/// <summary>
/// The kinds of combat items; Count is the number of kinds and stands for none.
/// </summary>
public enum SubItemType
{
	Damage1,
	Damage2,
	Damage3,
	Pizza1,
	Pizza2,
	Pizza3,
	Power1,
	Power2,
	Power3,
	Switch,
	Shield,
	Count
}
