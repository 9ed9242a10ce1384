/*
 * Looks up the game's display texts by key in one static table that is filled when the class is
 * first used.
 */
using System;
using System.Collections.Generic;

// The game's texts, in English.
[Serializable]
public class Trl
{
	/// <summary>
	/// Keys must be unique, because the initializer calls Add, and a repeated key would throw when
	/// the class is first used.
	/// </summary>
	private static Dictionary<string, string> texts = new Dictionary<string, string>
	{
		{"tDif1", "Easy"},
		{"tDif2", "Normal"},
		{"tDif3", "Hard"},
		{"tDif4", "Expert"},
		{"tDif5", "Master"},
		{"tDif6", "Insane"},
		{"tBonus", "Whole colour"},
		{"tStarBonus", "Star colour"},
		{"tHelp1", "Tap a group of blocks to select it"},
		{"tHelp2", "Tap it again to remove it"},
		{"tHelp3", "Tap a lone block to use a bomb or a swap"},
		{"tCleared", "Board cleared!"},
		{"tNoMoves", "No moves left"},
		{"tOpened", "Next level open"},
		{"tNewBest", "New best score"},
		{"tBombs", "Bombs"},
		{"tSwaps", "Swaps"},
		{"tBest", "Best score"},
		{"tOpens", "Clearing it opens level"},
		{"tLocked", "locked"},
		{"tArmed", "armed"}
	};
	
	// A key with no text comes back as it is.
	public static string Get( string key)
	{
		string s;
		// TryGetValue avoids the KeyNotFoundException that the indexer would throw, but a null key
		// still throws ArgumentNullException.
		return texts.TryGetValue(key, out s) ? s : key;
	}
}
