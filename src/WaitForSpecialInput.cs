/// <summary>
/// Done when the player's special input of the given hero begins: the special move code dispatches
/// "OnSpecialInput" with the hero id once its input QTE has started.
/// </summary>
public class WaitForSpecialInput : WaitForEvent
{
	public WaitForSpecialInput(int heroID) : base("OnSpecialInput", heroID)
	{
	}
}
