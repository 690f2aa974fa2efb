using System.Collections.Generic;
using UnityEngine;

//Holds the input timings of the hand drawn minigame rhythm input.
public class RhythmQTEData : ScriptableObject
{
    /// <summary>
    /// Times for the rhythm inputs, one entry for each input.
    /// </summary>
    public List<float> InputTime = new List<float>();
}
