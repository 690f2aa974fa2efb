using System.Collections;
using UnityEngine;

public static class Preference {
	const string USER = "USER_";
	const string AUTOSAVE = "AutoSave";
	const float SAVEDELAY = 0.6f;

	static bool saveRequested = false;
	static bool suspended = false;
	static Profile activeProfile = null;

	public static event GenericEventHandler OnProfileLoaded;

	public static Profile ActiveProfile { get { return activeProfile; } }
	public static bool Suspended { get { return suspended; } set {
			if(suspended == value) return;
			suspended = value;
			// Writes a save still pending when suspension ends.
			if(!suspended && saveRequested) Save(); 
		} }

	
	public static void Load(string id) {
		if(activeProfile != null) activeProfile.OnChanged -= Changed;
		activeProfile = GetLocal(id);
		// Saving before subscribing stores a new profile, with AutoSave on, at once.
		Save();
		activeProfile.OnChanged += Changed;
		if(OnProfileLoaded != null) OnProfileLoaded();
	}

	static void ProfileLoaded(WebCall call) {
		string id = (string)call.Tag;
		Profile local = GetLocal(id);
		Profile remote = null;
		if(call.CheckCall()) {
			WWW www = call.WWW;
			remote = Profile.FromJSon(www.text);
		}
		
		// Remote wins on equal timestamps; local is kept when the call fails or the parse gives
		// null.
		if(remote == null || remote.TimeStamp < local.TimeStamp) { //If local is newer
			activeProfile = local; //Keep that version
		} else { //Otherwise it is outdated compared to backedup save
			activeProfile = remote; //So use that version from backend
		}
		Save();
		activeProfile.OnChanged += Changed;
		if(OnProfileLoaded != null) OnProfileLoaded();
	}


	static Profile GetLocal(string id) {
		if(!PlayerPrefs.HasKey(USER + id))
		{
			Profile p = new Profile(id);
			p.SetValue( AUTOSAVE, true );
			return p;
		}
		return Profile.FromJSon(PlayerPrefs.GetString(USER + id));
	}
	
	public static void Save() { //Save local version
		string str = activeProfile.ToJSon();
		PlayerPrefs.SetString(USER + activeProfile.ID, str);
		PlayerPrefs.Save();
		// Clearing the flag makes a pending delayed save skip its write.
		saveRequested = false;
	}

	static void Changed() {
		if(activeProfile.GetValue<bool>(AUTOSAVE)) {
			// Changes are merged while a save is pending, so twenty changes in one frame give one
			// write 0.6 s later. Changes made while suspended are written when suspension ends.
			if(saveRequested) return;
			saveRequested = true;
			if(!suspended && Universe.Instance != null) Universe.Instance.StartCoroutine(SaveDelay());
		}
	}
	static IEnumerator SaveDelay() {
		yield return new WaitForSeconds(SAVEDELAY); //Delay due to many changes in one frame
		if(saveRequested) Save();
	}
}
