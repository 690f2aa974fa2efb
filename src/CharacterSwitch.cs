using System;

/// <summary>
/// An item that swaps the player's fighter for a hero for one special move.
/// </summary>
[Serializable]
public class CharacterSwitch
{
	public CharacterDefinition switchToCharacter;
}
