/*
 * Shows a level's best score, its three star goals and the level that clearing it opens, all in
 * one text, and hides itself again on Click.
 */
using System;
using UnityEngine;

[Serializable]
public class HelpScreen : MonoBehaviour
{
	public TextMesh text;
	
	// A star's goal is 0 once that star is won.
	public virtual void  Show( int hiScore,  int goal,  int goal1,  int goal2,  int goal3,  int nextLevel)
	{
		gameObject.SetActive(true);
		text.text = Trl.Get("tBest") + " " + hiScore + "\n*: " + goal1 + "\n**: " + goal2 + "\n***: " + goal3 + "\n" + Trl.Get("tOpens") + " " + nextLevel;
	}
	
	public virtual void  Click()
	{
		gameObject.SetActive(false);
	}
}
