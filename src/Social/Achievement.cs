using UnityEngine;
using System;
using UnityEngine.SocialPlatforms;

namespace Social{
	/// <summary>
	/// Achievement.
	/// </summary>
	public class Achievement : IAchievement {
		/// <summary>
		/// The ID.
		/// </summary>
		private string _id = string.Empty;
		/// <summary>
		/// The percent completed.
		/// </summary>
		private double _percentCompleted = HIDDEN;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="Achievement"/> class.
		/// </summary>
		/// <param name='id'>Identifier.</param>
		public Achievement(string id){
			this.id = id;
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
		/// Gets a value indicating whether this <see cref="Achievement"/> is completed.
		/// </summary>
		/// <value><c>true</c> if completed; otherwise, <c>false</c>.</value>
		public bool completed{
			// The setter caps values at COMPLETED, so equality is the usual way this becomes true.
			get{return _percentCompleted >= COMPLETED;}
		}
		
		/// <summary>
		/// Gets a value indicating whether this <see cref="Achievement"/> is hidden.
		/// </summary>
		/// <value><c>true</c> if hidden; otherwise, <c>false</c>.</value>
		public bool hidden{	
			// Any negative percentage means hidden. A new achievement starts at HIDDEN, so it
			// stays hidden until progress is set.
			get{return _percentCompleted < 0.0;}
		}
		
		/// <summary>
		/// Gets or sets the percent completed.
		/// </summary>
		/// <value>The percent completed.</value>
		public double percentCompleted{
			get{return _percentCompleted;}
			set{
				// Values above COMPLETED are capped at 100, and any negative value becomes HIDDEN,
				// so -0.5 is stored as -1.0 and reads as hidden.
				if(value > COMPLETED)
					_percentCompleted = COMPLETED;
				else if(value < 0.0)
					_percentCompleted = HIDDEN;
				else
					_percentCompleted = value;
			}
		}
		
		public DateTime lastReportedDate 
		{
			get { return DateTime.MinValue; }
		}
		
		public void ReportProgress(Action<bool> callback)
		{
			callback(false);
		}
		
		/// <summary>
		/// Hidden.
		/// </summary>
		public const double HIDDEN = -1.0;
		
		/// <summary>
		/// Completed.
		/// </summary>
		public const double COMPLETED = 100.0;
	}
}
