/*
 * Serializable record pairing a difficulty label with a cleared flag.
 */
using System;

[System.Serializable]
public class LevelDifficulty 
{
	public string difficulty;

	public bool isCleared;

	/// <summary>
	/// Leaves difficulty null and isCleared false.
	/// </summary>
	public LevelDifficulty(){}
}
