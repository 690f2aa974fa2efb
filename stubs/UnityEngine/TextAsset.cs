// Stand-in for Unity's UnityEngine.TextAsset: the text of a file under Resources.
namespace UnityEngine
{
	public class TextAsset : Object
	{
		public TextAsset() : this("") { }

		public TextAsset(string text) { this.text = text; }

		public string text { get; private set; }
	}
}
