/*
 * Asset holding combat sound effects; the lists hold several clips for hit and countdown sounds.
 */
using System.Collections.Generic;
using Audio;

using UnityEngine;

public class GeneralCombatAudio : ScriptableObject
{
    public AudioItem swoopIn;
    public AudioItem attackTargetIn;
    public AudioItem specialReady;
    public AudioItem specialActivated;
    public AudioItem punches;
    public List<AudioItem> attackTargetHit;
    public List<AudioItem> countdownSFXList;
}
