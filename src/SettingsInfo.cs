/// <summary>
/// Carries view data for UI.IViewInfo: a loading flag that starts false and a language string that
/// defaults to "en".
/// </summary>
public class SettingsInfo : UI.IViewInfo {
	public bool initialLoading = false;
	public string lang = "en";
}
