/// <summary>
/// The outcome of one QTE input.
/// </summary>
public class AttackQteFXResult
{
	public bool success;
}
