namespace UI
{
	/// <summary>
	/// What the opener of a view hands it through UIManager.ShowView.
	/// </summary>
	public interface IViewInfo
	{
	}
}
