/*
 * Asset storing an ordered list of float input positions, empty by default.
 */
using System.Collections.Generic;
using UnityEngine;

public class DefenseQTEData : ScriptableObject
{
    public List<float> InputPositions = new List<float>();
}
