// Stand-in for TextMesh Pro's TMPro.TextMeshProUGUI.
namespace TMPro
{
	public class TextMeshProUGUI : TMP_Text
	{
	}
}
