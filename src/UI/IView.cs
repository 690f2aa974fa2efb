namespace UI
{
	/// <summary>
	/// A view as UIManager reports it to its listeners.
	/// </summary>
	public interface IView
	{
	}
}
