/*
 * A ScriptableObject asset holding one leaderboard identifier string per platform, edited in the
 * inspector and read through properties.
 */
using UnityEngine;
using Inspector;

namespace Social{
	[AdvancedInspector]
	public class LeaderboardDescription : ScriptableObject{
		[Inspect]
		[SerializeField]
		private string iPhoneID = string.Empty;

		[Inspect]
		[SerializeField]
		private string androidID = string.Empty;

		public string IPhoneID { get { return iPhoneID; } }
		public string AndroidID { get { return androidID; } }

		/// <summary>
		/// ID reads and writes the same field as AndroidID, so setting ID changes AndroidID.
		/// </summary>
		public string ID { get { return androidID; } set { androidID = value; } }
	}
	
}
