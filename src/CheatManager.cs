/// <summary>
/// Holds static cheat flags that other code can read or set; Init does nothing.
/// </summary>
public class CheatManager : Manager<CheatManager>
{
    public static bool autoLose = false;
    public static bool autoWin;
    public static bool invulnerability;
    public static bool quickFillSpecial;
    public static bool skipAgeGates;
    public static bool skipCutscenes;
    public static bool skipMoPubAds;

    public void Init()
    {

    }
}
