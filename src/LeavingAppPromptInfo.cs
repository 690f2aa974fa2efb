/*
 * Holds one URL string as IViewInfo data for the UI.
 */
using UI;

public class LeavingAppPromptInfo : IViewInfo
{
    public string url;
    
    public LeavingAppPromptInfo(string url)
    {
        // Stored as given, with no check for null or empty.
        this.url = url;
    }
}
