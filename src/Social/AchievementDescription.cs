using UnityEngine;
using System;
using UnityEngine.SocialPlatforms;
using Inspector;
using Localization;

namespace Social{
	[Serializable]
	[AdvancedInspector]
	public sealed class AchievementDescription : IAchievementDescription {
		/// <summary>
		/// Unity serializes these fields. Here hidden is a stored flag, while in Achievement it
		/// comes from a negative percentage.
		/// </summary>
		[SerializeField]
		private bool _hidden = false;
		[SerializeField]
		private Texture2D _image;
		[SerializeField]
		private int _points = 0;
		[SerializeField]
		[Inspect(-3)]
		private TextID _title = new TextID();
		[SerializeField]
		[Inspect]
		private string _id = string.Empty;
		[SerializeField]
		[Inspect(-2)]
		private TextID _achievedDescription = new TextID();
		[Inspect(-1)]
		[SerializeField]
		private TextID _unachievedDescription = new TextID();

		/// <summary>
		/// Reading converts the TextID to a string. Writing only sets its temporary field, so the same
		/// TextID instance stays in place.
		/// </summary>
		public string title {
			get {return _title;}
			set{_title.temporary = value;}
		}
		
		/// <summary>
		/// Gets or sets the identifier.
		/// </summary>
		/// <value>The identifier.</value>
		public string id{
			get{return _id;}
			set{_id = value;}
		}
		
		/// <summary>
		/// Gets or sets the achieved description.
		/// </summary>
		/// <value>The achieved description.</value>
		public string achievedDescription{
			get{return _achievedDescription;}
			set{_achievedDescription.temporary = value;}
		}
		
		/// <summary>
		/// Gets or sets the unachieved description.
		/// </summary>
		/// <value>The unachieved description.</value>
		public string unachievedDescription{
			get{return _unachievedDescription;}
			set{_unachievedDescription.temporary = value;}
		}
		
		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="Social.AchievementDescription"/> is hidden.
		/// </summary>
		/// <value><c>true</c> if hidden; otherwise, <c>false</c>.</value>
		[Inspect]
		public bool hidden{
			get{return _hidden;}
			set{_hidden = value;}
		}
		
		/// <summary>
		/// Gets or sets the image.
		/// </summary>
		/// <value>The image.</value>
		[Inspect]
		public Texture2D image{
			get{return _image;}
			set{_image = value;}
		}
		
		/// <summary>
		/// Gets or sets the points.
		/// </summary>
		/// <value>The points.</value>
		[Inspect]
		public int points{
			get{return _points;}
			set{_points = value;}
		}
	}
}
