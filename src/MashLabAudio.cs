/*
 * Builds a static lookup from string ids to the AudioItem fields set on this component, so other
 * code can fetch a sound through GetSoundById without a reference to the instance. Ids run from
 * pickUp1/release1 to pickUp20/release20, and several ids share the same pair of items. The map
 * exists only between this component's Awake and OnDestroy.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Audio;

public class MashLabAudio : MonoBehaviour
{
    

    public AudioItem grootPickUp;
    public AudioItem grootRelease;
    public AudioItem capPickUp;
    public AudioItem capRelease;
    public AudioItem spiderPickUp;
    public AudioItem spiderRelease;
    public AudioItem ironManPickUp;
    public AudioItem ironManRelease;
    public AudioItem hulkPickUp;
    public AudioItem hulkRelease;
    public AudioItem hulkBusterPickUp;
    public AudioItem hulkBusterRelease;
    public AudioItem winterSoldierPickUp;
    public AudioItem winterSoldierRelease;
    public AudioItem thorPickUp;
    public AudioItem thorRelease;
    public AudioItem betaRayBillPickUp;
    public AudioItem betaRayBillRelease;

    /// <summary>
    /// Shared by all instances: a second instance's Awake replaces the map, and destroying any
    /// instance clears it for everyone.
    /// </summary>
    public static Dictionary<string, AudioItem> soundByID;

    void Awake()
    {
        soundByID = new Dictionary<string, AudioItem>();

        // Ids map by number, not by name. For example, pickUp3, pickUp7, pickUp9 and pickUp16 all
        // resolve to hulkPickUp.
        soundByID["pickUp1"] = ironManPickUp;
        soundByID["release1"] = ironManRelease;
        soundByID["pickUp2"] = spiderPickUp;
        soundByID["release2"] = spiderRelease;
        soundByID["pickUp3"] = hulkPickUp;
        soundByID["release3"] = hulkRelease;
        soundByID["pickUp4"] = grootPickUp;
        soundByID["release4"] = grootRelease;
        soundByID["pickUp5"] = capPickUp;
        soundByID["release5"] = capRelease;
        soundByID["pickUp6"] = hulkBusterPickUp;
        soundByID["release6"] = hulkBusterRelease;
        soundByID["pickUp7"] = hulkPickUp;
        soundByID["release7"] = hulkRelease;
        soundByID["pickUp8"] = ironManPickUp;
        soundByID["release8"] = ironManRelease;
        soundByID["pickUp9"] = hulkPickUp;
        soundByID["release9"] = hulkRelease;
        soundByID["pickUp10"] = spiderPickUp;
        soundByID["release10"] = spiderRelease;
        soundByID["pickUp11"] = ironManPickUp;
        soundByID["release11"] = ironManRelease;
        soundByID["pickUp12"] = winterSoldierPickUp;
        soundByID["release12"] = winterSoldierRelease;
        soundByID["pickUp13"] = thorPickUp;
        soundByID["release13"] = thorRelease;
        soundByID["pickUp14"] = ironManPickUp;
        soundByID["release14"] = ironManRelease;
        soundByID["pickUp15"] = thorPickUp;
        soundByID["release15"] = thorRelease;
        soundByID["pickUp16"] = hulkPickUp;
        soundByID["release16"] = hulkRelease;
        soundByID["pickUp17"] = capPickUp;
        soundByID["release17"] = capRelease;
        soundByID["pickUp18"] = ironManPickUp;
        soundByID["release18"] = ironManRelease;
        soundByID["pickUp19"] = thorPickUp;
        soundByID["release19"] = thorRelease;
        soundByID["pickUp20"] = thorPickUp;
        soundByID["release20"] = thorRelease;
    }

    void OnDestroy()
    {
        // After this, GetSoundById throws because soundByID is null.
        soundByID.Clear();
        soundByID = null;
    }

    public static AudioItem GetSoundById(string id)
    {
        // An id not added in Awake throws KeyNotFoundException rather than returning null.
        return soundByID[id];
    }
}
