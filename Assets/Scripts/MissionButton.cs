/*
 * A level button on the menu: it labels itself with its one-based number, plus a lock or stars,
 * and a tap starts its level through the first menu object found.
 */
using System;
using UnityEngine;

[Serializable]
public class MissionButton : MonoBehaviour
{
	public TextMesh text;
	
	private int index;
	
	// level holds 0 = locked, 1 = open, and 2..4 = open with 1..3 stars.
	public virtual void  Init( int i,  int level)
	{
		index = i;
		text.text = string.Empty + (i + 1);
		if (level < 1) text.text += " " + Trl.Get("tLocked");
		// For example, button index 3 with level 3 reads "4 **".
		if (level > 1) text.text += " " + new string('*', level - 1);
	}
	
	public virtual void  Click()
	{
		menu m = (menu)FindObjectsOfType(typeof(menu))[0];
		m.StartLevel(index);
	}
}
