namespace UI
{
	/// <summary>
	/// Layers of the UI, drawn in this order: one Main screen, prompts over it, modals over all.
	/// </summary>
	public enum ViewLayers
	{
		Main,
		Prompt,
		Modal
	}
}
