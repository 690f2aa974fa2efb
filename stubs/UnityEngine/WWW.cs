// Stand-in for Unity's UnityEngine.WWW: a finished request.
using System.Text;

namespace UnityEngine
{
	public class WWW : CustomYieldInstruction
	{
		public byte[] bytes { get; private set; }
		public string error { get; private set; }
		public string text { get { return bytes == null ? "" : Encoding.UTF8.GetString(bytes); } }
		/// <summary>
		/// Always true in this stub, unlike Unity, where it stays false while the download runs.
		/// </summary>
		public bool isDone { get { return true; } }
		public override bool keepWaiting { get { return !isDone; } }
	}
}
