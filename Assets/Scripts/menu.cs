/*
 * Shows the level picker: reads the same two PlayerPrefs strings as the game scene, creates one
 * button per level in pages of 12 (3 columns by 4 rows) spaced pageSpace apart, and shifts root so
 * the page holding the current level is visible. StartLevel ignores locked levels.
 */
using System;
using UnityEngine;

[Serializable]
public class menu : MonoBehaviour
{
	private MissionButton[] button = new MissionButton[GAME.levels];
	
	private int firstScreenLevel;
	
	private int[] level = new int[GAME.levels];
	private int[] hiScore = new int[GAME.levels];
	
	private int pageSpace = 11;
	
	public GameObject buttonPrefab;
	public GameObject textPrefab;
	public GameObject root;
	
	public virtual void  Exit()
	{
		Application.LoadLevel("menu");
	}
	
	public virtual void  StartLevel( int i)
	{
		if (level[i] < 1)return;
		game.currentLevel = i;
		Application.LoadLevel("game");
	}

	public virtual void  Start()
	{
		for (int i = 1; i < GAME.levels; i++)
		{
			level[i] = 0;
			hiScore[i] = 0;
		}
		
		level[0] = 1;
		hiScore[0] = 0;

		string saved = PlayerPrefs.GetString("savegame1");
		if (! string.IsNullOrEmpty(saved))
		{
			string[] sa = saved.Split(':');
			for (int i = 0; i < GAME.levels && i < sa.Length; i++) level[i] = int.Parse(sa[i]);
		}
		saved = PlayerPrefs.GetString("savegame2");
		if (! string.IsNullOrEmpty(saved))
		{
			string[] sa = saved.Split(':');
			for (int i = 0; i < GAME.levels && i < sa.Length; i++) hiScore[i] = int.Parse(sa[i]);
		}
		CreateButtons();
		// Example: currentLevel 25 is on page 2, so root moves to x = -22.
		int pageOffset = -(game.currentLevel / 12) * pageSpace;
		Vector3 position = root.transform.position;
		position.x = pageOffset;
		root.transform.position = position;
	}
	
	public virtual void  CreateButtons()
	{
		float x;
		float y;
		GameObject go;
		for (int i = 0; i < GAME.levels; i++)
		{
			
			// Example: level 14 → column 2, first row of page 1 → x = 5 + 11 = 16, y = 11.
			x = (i % MENU.cols) * 2.5f + (i / 12) * pageSpace;
			y = 11 - 2.5f * ((i % 12) / MENU.cols);
			go = (GameObject)Instantiate(buttonPrefab, new Vector3(x, y, - 3), Quaternion.identity);
			go.transform.parent = root.transform;
			button[i] = go.GetComponent<MissionButton>();
			button[i].Init(i, level[i]);
		}
		// One heading per page, six pages of 12 levels.
		for (int i = 0; i < 6; i++)
		{
			
			x = 2.5f + i * pageSpace;
			y = 12.26f;
			go = (GameObject)Instantiate(textPrefab, new Vector3(x, y, - 3), Quaternion.identity);
			go.transform.parent = root.transform;
			go.GetComponent<TextMesh>().text = Trl.Get("tDif" + (1 + i));
		}
		Destroy(textPrefab);
	}
}

[Serializable]
public class MENU
{
	public static int iconSize = 96;
	
	public static int cols = 3;
	
	public static int rows = 4;

	public static int maxlevels = 72;
	
	public static bool gendata = true;
}
