/*
 * Runs one level of a puzzle where connected same-colour groups are cleared from a grid kept in
 * flat row-major arrays, with index = column + row*w and row 0 at the top. A first click
 * flood-fills and marks a group. A second click on it saves an undo snapshot, removes the group,
 * drops the blocks above, slides columns toward the centre, adds the score and then checks for a
 * cleared or stuck board. Single blocks can instead be swapped or bombed when swaper or bomb
 * report Exist(). Per-level unlock/star state and best scores are read from and written to
 * PlayerPrefs.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class game : MonoBehaviour
{
	/// <summary>
	/// Capacity of the board and the undo stack; every per-cell array is sized maxw*maxh, while
	/// only the first w*h entries of the current level are used, with stride w.
	/// </summary>
	private int maxw;
	private int maxh;
	private int maxundo;
	
	public Bomb bomb;
	public Bomb swaper;
	public Finished finished;
	public HelpScreen help;

	/// <summary>
	/// Cell colour 1..8, or 0 for empty.
	/// </summary>
	private int[] _field;
	/// <summary>
	/// Scene object for each cell, moved in step with _field whenever a cell's contents move.
	/// </summary>
	private FlyingBlock[] block;
	
	/// <summary>
	/// 1 marks a cell in the current selection; it also blocks revisiting during the flood fill.
	/// </summary>
	private int[] _sel;
	/// <summary>
	/// Drawing offsets in cells. A moved block starts displaced back to its old spot, and
	/// ComputeMovement eases the offset to zero.
	/// </summary>
	private float[] _fdx;
	private float[] _fdy;
	/// <summary>
	/// Snapshot n of w*h cells starts at w*h*n; _undoscore, _undobomb and _undoswap are parallel
	/// per-snapshot arrays, and _undos counts stored snapshots.
	/// </summary>
	private int[] _undofield;
	private int[] _undoscore;
	private int[] _undobomb;
	private int[] _undoswap;
	private int _undos;
	
	private bool runMovement;
	private float speed;
	private int score;
	private int groupSize;
	
	private float offsetx;
	private float offsety;
	
	private int w;
	private int h;
	private int colors;
	
	/// <summary>
	/// Static, so the level picked in the menu scene survives the scene load.
	/// </summary>
	public static int currentLevel;
	
	/// <summary>
	/// 0 locked, 1 unlocked with no stars, and 2..4 for one to three stars earned.
	/// </summary>
	private int[] level;
	private int[] hiScore;
	
	/// <summary>
	/// Indexed by currentLevel % 12, so the board sizes repeat every 12 levels.
	/// </summary>
	public static int[] w_arr = {5, 5, 5, 6, 6, 6, 7, 7, 7, 8, 8, 8};
	public static int[] h_arr = {6, 8, 9, 6, 8, 10, 8, 9, 10, 8, 9, 10};
		
	private int firstcolor;
	
	private int menuScreen;
	private int lastMenuScreen;
	
	/// <summary>
	/// goal1..goal3 are the score thresholds for one to three stars; 0 means that star is already
	/// earned and EndGame skips it.
	/// </summary>
	private int goal;
	private int goal1;
	private int goal2;
	private int goal3;
	
	/// <summary>
	/// Multiplier for a group that holds every remaining block of its colour.
	/// </summary>
	private int bonus;
	private bool showhelp;
	
	private int stars;
	/// <summary>
	/// Blocks of this colour score double (bonusColorValue 2).
	/// </summary>
	private int bonusColor;
	private int bonusColorValue;
	
	public TextMesh textScore;
	public TextMesh textScorePlus;
	public TextMesh textScoreBonus;
	public TextMesh textLevel;
	public TextMesh[] textTutorial;
	
	private bool started;
	
	private GameObject blockPrefab;
	
	public GameObject bonusColorButton;
	public GameObject undoButton;
	public GameObject finishedMenu;
	public GameObject gameMenu;
	public GameObject nextButton;
	
	public Material starOnMaterial;
	public Material starOffMaterial;
	public GameObject[] star;
	
	/// <summary>
	/// w, h and colors are overwritten by CalculateCWH during Restart.
	/// </summary>
	public game()
	{
		maxw = 8;
		maxh = 11;
		maxundo = 32;
		_field = new int[maxw * maxh];
		block = new FlyingBlock[maxw * maxh];
		_sel = new int[maxw * maxh];
		_fdx = new float[maxw * maxh];
		_fdy = new float[maxw * maxh];
		_undofield = new int[maxw * maxh * maxundo];
		_undoscore = new int[maxundo];
		_undobomb = new int[maxundo];
		_undoswap = new int[maxundo];
		speed = 6f;
		w = 8;
		h = 11;
		colors = 8;
		level = new int[GAME.levels];
		hiScore = new int[GAME.levels];
		goal = 5;
		bonus = 1;
		bonusColor = -1;
		bonusColorValue = 1;
	}
	
	public virtual void  AddBomb( int i)
	{
		bomb.Add(i);
		bomb.Print();
	}
	
	public virtual void  Menu()
	{
		Application.LoadLevel("menu");
	}
	
	public virtual void  Replay()
	{
		Application.LoadLevel("loading");
	}
	
	public virtual void  PlayNext()
	{
		// Clamped, so on the last level this replays that same level.
		currentLevel = Mathf.Min(currentLevel + 1, GAME.levels - 1);
		Application.LoadLevel("loading");
	}
	
	/// <summary>
	/// A win gives one bomb and one swap and unlocks the next level. Beating an earlier non-zero
	/// best adds one more of each. Because only unearned goals are non-zero, level[] can only rise
	/// here.
	/// </summary>
	public virtual void  EndGame( bool result)
	{
		int nb = 0;
		int ns = 0;
		bool openNew = false;
		if (result)
		{
			PrintScore();
			nb = 1;
			ns = 1;
			if (currentLevel < GAME.levels - 1 && level[currentLevel + 1] == 0)
			{
				level[currentLevel + 1] = 1;
				openNew = true;
			}
		}
		
		_undos = 0;
		undoButton.SetActive(false);
		HideNextScore();
		finishedMenu.SetActive(true);
		gameMenu.SetActive(false);
		nextButton.SetActive(currentLevel < GAME.levels - 1 && level[currentLevel + 1] > 0);
		
		started = false;
		stars = 0; 
		// Highest threshold reached wins; e.g. goal2 = 1200 and score 1300 give 2 stars and level
		// 3.
		if (goal3 > 0 && score >= goal3)
		{
			stars = 3;
			level[currentLevel] = 4;
		}
		else if (goal2 > 0 && score >= goal2)
		{
			stars = 2;
			level[currentLevel] = 3;
		}
		else if (goal1 > 0 && score >= goal1)
		{
			stars = 1;
			level[currentLevel] = 2;
		}
		bool newBest = false;
		if (score > hiScore[currentLevel])
		{
			// A first-ever score (best still 0) is stored but doesn't count as a new best.
			if (hiScore[currentLevel] > 0)
			{
				nb++;
				ns++;
				newBest = true;
			}
			hiScore[currentLevel] = score;
		}
		
		bomb.Add(nb);
		swaper.Add(ns);
		PrintStars();
		StartCoroutine(finished.Show(result, openNew, newBest, stars, nb, ns));
		Save();
	}
	
	public virtual void  PrintScore()
	{
		textScore.text = string.Empty + score;
	}
	
	public virtual void  PrintStars()
	{
		// Lit stars = level value minus one, floored at 0; level 4 lights all three.
		int k = Mathf.Max(0, level[currentLevel] - 1);
		for (int i = 0; i < k; i++)
		{
			star[i].renderer.material = starOnMaterial;
		}
		for (int i = k; i < 3; i++)
		{
			star[i].renderer.material = starOffMaterial;
		}
	}
	
	public virtual void  PrintHelp()
	{
		help.Show(hiScore[currentLevel], goal, goal1, goal2, goal3, currentLevel + 2);
	}
	
	/// <summary>
	/// Saves must be loaded before Restart, because CalculateCWH reads level[currentLevel] to
	/// choose goals; the button texture is set after Restart, which picks bonusColor.
	/// </summary>
	public virtual void  Start()
	{
		blockPrefab = (GameObject)Resources.Load("blockPrefab");
		
		lastMenuScreen = GAME.levels / (MENU.cols * MENU.rows) - 1;
		
		bomb.Init();
		swaper.Init();
		
		StartCoroutine(StartTutorial());
		
		for (int i = 1; i < GAME.levels; i++)
		{
			level[i] = 0;
			hiScore[i] = 0;
		}
		
		level[0] = 1;
		hiScore[0] = 0;
		
		// Save writes 72 values each followed by ':', so Split yields a trailing empty element
		// that the i < GAME.levels bound never reaches; int.Parse throws on any non-numeric entry.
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
		Restart();
		
		// Colour c maps to a horizontal texture offset of (c-1)/8, so colour 1 gives 0 and colour
		// 8 gives 0.875.
		float xofs = 0.125f * (bonusColor - 1);
		Vector2 offset = bonusColorButton.renderer.material.mainTextureOffset;
		offset.x = xofs;
		bonusColorButton.renderer.material.mainTextureOffset = offset;
		
		textLevel.text = string.Empty + (currentLevel + 1);
		textLevel.gameObject.SendMessage("Calculate");
		
		PrintStars();
		MUI_Input.AddLayer("Block");
		HideNextScore();
		started = true;
	}
	
	/// <summary>
	/// Writes each array as values followed by colons, e.g. "1:2:0:".
	/// </summary>
	public virtual void  Save()
	{
		string saved = string.Empty;
		for (int i = 0; i < GAME.levels; i++)
		{
			saved += level[i] + ":";
		}
		PlayerPrefs.SetString("savegame1", saved);
		
		saved = string.Empty;
		for (int i = 0; i < GAME.levels; i++)
		{
			saved += hiScore[i] + ":";
		}
		PlayerPrefs.SetString("savegame2", saved);
	}
	
	public virtual void  CalculateCWH()
	{
		// Three colours on levels 0–11, one more for each further 12 levels, reaching 8 on levels
		// 60–71.
		colors = 3 + currentLevel / 12;
		if (colors > 8)colors = 8;
		
		firstcolor = game.currentLevel % 8;
		w = w_arr[currentLevel % 12];
		h = h_arr[currentLevel % 12];
		float p;
		switch (colors)
		{
			case 3:
				p = 1.0f / 3;
				break;
			case 4:
				p = 2.0f / 7;
				break;
			case 5:
				p = 1.0f / 5;
				break;
			case 6:
				p = 1.0f / 6;
				break;
			case 7:
				p = 1.0f / 7;
				break;
			default:
				p = 1.0f / colors;
				break;
		}
		// Example, level 0: w = 5, h = 6, p = 1/3*1.5 = 0.5, so goal1 = floor(30*25*0.5) = 375,
		// rounded below to 370; goal2 = 600 and goal3 = 825 → 820.
		p *= 1.5f;
		goal = 0;
		goal1 = 0;
		goal2 = 0;
		goal3 = 0;
		// Only stars not yet earned get a threshold.
		if (level[currentLevel] < 2) goal1 = (int)Mathf.Floor(w * h * 25 * p);
		if (level[currentLevel] < 3) goal2 = (int)Mathf.Floor(w * h * 40 * p);
		if (level[currentLevel] < 4) goal3 = (int)Mathf.Floor(w * h * 55 * p);
		
		goal1 -= goal1 % 10;
		goal2 -= goal2 % 10;
		goal3 -= goal3 % 10;
	}
	
	public virtual void  Restart()
	{
		CalculateCWH();
		CreateField();
		undoButton.SetActive(false);
		PrintScore();
	}
	
	public virtual void  CreateField()
	{
		score = 0;
		groupSize = 0;
		_undos = 0;
		bonus = 1;
		stars = 0;
		// The grid is centred in a board maxw columns wide; offsety puts row 0 at the top.
		offsetx = Mathf.Max(0, (maxw - w) / 2.0f);
		offsety = h - 1;
		
		//?warning: generator can't guarantee pairing
		
		for (int i = 0; i < w * h; i++)
		{
			// Colours start at firstcolor and wrap within 1..8; e.g. firstcolor 7 with 3 colours
			// gives 8, 1 or 2.
			int color = firstcolor + UnityEngine.Random.Range(0, colors);
			_field[i] = 1 + color % 8;
			_sel[i] = 0;
			_fdx[i] = 0;
			// Row r starts raised by (h - r)/2 cells, so the board falls into place with higher
			// rows dropping further.
			_fdy[i] = (h - i / w) / 2f;
		}
		// The star-bonus colour is whatever random colour lands in cell 1.
		bonusColor = _field[1];
		
		CreateButtons();
		runMovement = true;
	}
	
	/// <summary>
	/// Replaces the whole "root" container and its children with one fresh block object per
	/// non-empty cell, so it also serves to rebuild the view after Undo.
	/// </summary>
	public virtual void  CreateButtons()
	{
		GameObject r = GameObject.Find("root");
		if (r) Destroy(r);
		
		r = new GameObject();
		r.name = "root";
		r.transform.parent = gameMenu.transform;
		
		for (int i = 0; i < w * h; i++)
		{
			if (_field[i] < 1)
			{
				continue;
			}			
			GameObject go = (GameObject)Instantiate(blockPrefab, Vector3.zero, Quaternion.identity);
			go.transform.parent = r.transform;
			block[i] = go.GetComponent<FlyingBlock>();
			
			block[i].Init(i, _field[i], _field[i] == bonusColor);
			
			UpdateBlockPosition(i);
		}
	}
	
	public virtual void  CreateUndo()
	{
		undoButton.SetActive(true);
		
		// When full, snapshots shift down one slot, dropping the oldest, and the new one goes in
		// the last slot.
		if (_undos > maxundo - 1)
		{
			for (int i = 0; i < maxundo - 1; i ++)
			{
				_undoscore[i] = _undoscore[i + 1];
				_undobomb[i] = _undobomb[i + 1];
				_undoswap[i] = _undoswap[i + 1];
			}
			for (int i = 0; i < w * h * (maxundo - 1); i ++)
			{
				_undofield[i] = _undofield[i + w * h];
			}
			_undos = maxundo - 1;
		}
		
		_undoscore[_undos] = score;
		_undobomb[_undos] = bomb.Get();
		_undoswap[_undos] = swaper.Get();
		int c = w * h * _undos;
		for (int i = 0; i < w * h; i ++)
		{
			_undofield[i + c] = _field[i];
		}
		_undos ++;
	}
	
	/// <summary>
	/// Restores the newest snapshot and hides the button once none remain.
	/// </summary>
	public virtual void  Undo()
	{
		if (_undos < 1)return;
		if (_undos == 1)undoButton.SetActive(false);
		bonus = 1;
		_undos --;
		score = _undoscore[_undos];
		bomb.Set(_undobomb[_undos]);
		swaper.Set(_undoswap[_undos]);
		groupSize = 0;
		int c = w * h * _undos;
		for (int i = 0; i < w * h; i ++)
		{
			_field[i] = _undofield[i + c];
			_sel[i] = 0;
		}
		CreateButtons();
		PrintScore();
	}
	
	public virtual void  StepBlocks()
	{
		// Scanning bottom-up moves each block one row into an empty cell below, and the emptied
		// cell is filled on the same pass; repeating h times settles every column. _fdy grows by
		// one per step so the block is drawn where it was.
		for (int j = h; j > 0; j --)
		for (int i = w * h - 1; i > w - 1; i --)
		{
			if (_field[i] == 0 && _field[i - w] > 0)
			{
				_field[i] = _field[i - w];
				block[i] = block[i - w];
				if (block[i]) block[i].ChangeID(i);
				_field[i - w] = 0;
				block[i - w] = null;
				
				_fdy[i] = _fdy[i - w] + 1;
				_fdy[i - w] = 0;
				
				runMovement = true;
			}
		}
		
		// The left half shifts right and the right half shifts left, centre-most first, so inner
		// columns make room; e.g. w = 5: columns 1, 0 right; 2, 3, 4 left.
		for (int i = w / 2 - 1; i > - 1; i --)
		{
			MoveColumn(i, 1);
		}
		for (int i = w / 2; i < w; i ++)
		{
			MoveColumn(i, - 1);
		}
	}
	
	/// <summary>
	/// Only the bottom cell is tested; after the drop, an empty bottom cell means an empty column.
	/// </summary>
	public virtual bool  CanMoveColumn( int k,  int dir)
	{
		int i = w * h - w + k;
		bool b = false;
		if (dir > 0 && i % w < w - 1 && _field[i + 1] == 0)
		{
			b = true;
		}
		if (dir < 0 && i % w > 0 && _field[i - 1] == 0)
		{
			b = true;
		}
		return b;
	}
	
	public virtual bool  MoveColumn( int k,  int dir)
	{
		if (! CanMoveColumn(k, dir)) return false;
		runMovement = true;
		// k is reused as the cell index for each row of the column.
		int i = w * h - w + k;
		for (int j = 0; j < h; j ++)
		{
			k = i - j * w;
			_field[k + dir] = _field[k];
			block[k + dir] = block[k];
			if (block[k + dir])block[k + dir].ChangeID(k + dir);
			block[k] = null;
			_field[k] = 0;
			
			// Offset set to the old column so the block slides across.
			_fdx[k + dir] = _fdx[k] - dir;
			_fdx[k] = 0;
			
			_fdy[k + dir] = _fdy[k];
			_fdy[k] = 0;
		}
		return true;
	}
	
	/// <summary>
	/// Recursive four-way flood fill; groupSize counts the cells reached, and 0 never matches
	/// because colour is positive.
	/// </summary>
	public virtual void  SelectBlock( int index,  int color)
	{
		_sel[index] = 1;
		if (block[index])block[index].Select();
		int x = index % w;
		int y = index / w;
		groupSize ++;
		if (x < w - 1 && _field[index + 1] == color && _sel[index + 1] == 0)
		{
			SelectBlock(index + 1, color);
		}
		if (x > 0 && _field[index - 1] == color && _sel[index - 1] == 0)
		{
			SelectBlock(index - 1, color);
		}      
		if (y < (h - 1) && _field[index + w] == color && _sel[index + w] == 0)
		{
			SelectBlock(index + w, color);
		}
		if (y > 0 && _field[index - w] == color && _sel[index - w] == 0)
		{
			SelectBlock(index - w, color);
		}
	}
	
	public virtual void  RemoveSelectedBlocks()
	{
		// groupSize is recounted from the marks, so scoring uses the cells actually removed,
		// including a single bomb-marked cell.
		groupSize = 0;
		for (int i = 0; i < w * h; i ++)
		{
			if (_sel[i] != 0)
			{
				if (block[i]) block[i].SendMessage("FlyAway");
				block[i] = null;
				
				_sel[i] = 0;
				groupSize ++;
				_field[i] = 0;
			}
		}
	}
	
	public virtual void  ClearSelection()
	{
		for (int i = 0; i < w* h; i ++)
		{
			_sel[i] = 0;
			// Block objects may already be destroyed, hence the gameObject check.
			if ((block[i]) && block[i].gameObject)
			{
				block[i].Deselect();
			}
		}
		groupSize = 0;
	}
	
	public virtual void  SetScoreToBlocks()
	{
		string s = string.Empty + groupSize;
		for (int i = 0; i < w * h; i ++)
		{
			if (_sel[i] > 0 && (block[i]) && block[i].gameObject)
			{
				block[i].SetScore(s);
			}
		}
	}
	
	/// <summary>
	/// True when no four-way neighbour shares the colour.
	/// </summary>
	public virtual bool  IsSingle( int i)
	{
		int c = _field[i];
		if ((i % w > 0) && _field[i - 1] == c)
		{
			return false;
		}
		else
		{
			if ((i % w < w - 1) && _field[i + 1] == c)
			{
				return false;
			}
			else
			{
				if ((i / w > 0) && _field[i - w] == c)
				{
					return false;
				}
				else
				{
					if ((i / w < h - 1) && _field[i + w] == c)
					{
						return false;
					}
				}
			}
		}
		return true;
	}
	
	public virtual void  ShowSingleBlocks( int color)
	{
		for (int i = 0; i < w * h; i ++)
		{
			if (_field[i] > 0 && _field[i] != color && block[i] && block[i].gameObject && IsSingle(i))
			{
				block[i].SelectSwap(color);
			}
		}
	}
	
	public virtual void  CheckCleared()
	{
		int sum = 0;
		// Colours are positive, so the sum is 0 only on an empty board.
		for (int i = 0; i < w * h; i++) sum += _field[i];
		if (sum == 0) EndGame(true);
	}
	
	public virtual void  CheckFailed()
	{
		if (!started) return;

		// Stuck check: for every non-empty cell, compare with its right neighbour and the cell
		// above. Any match means a move is left. Row 0 has no cell above it.
		for (int i = 0; i < w - 1; i++)
		{
			for (int j = h - 1; j >= 0; j--)
			{
				int k = i + j * w;
				if (_field[k] > 0)
					if (_field[k] == _field[k + 1] || (j > 0 && _field[k] == _field[k - w])) return;
			}
		}
		// The loop above stops before the last column to keep k + 1 in its row; the last column's
		// vertical pairs are checked here.
		for (int j = h - 1; j > 0; j--)
		{
			int k = (w - 1) + j * w;
			if (_field[k] > 0)
				if (_field[k] == _field[k - w]) return;
		}

		EndGame(false);
	}
	
	public virtual void  CheckBonus( int color)
	{
		bonus = 1;
		for (int i = 0; i < w * h; i ++)
		{
			if (_field[i] == color && (_sel[i] == 0))
			{
				return;
			}
		}
		// With 3 colours this gives x2, with 8 colours x4.
		bonus = ((colors - 1)/2) + 1;
	}
	
	public virtual void  ClickOnBlock( int i)
	{
		if (i > - 1 && _field[i] > 0)
		{
			if (_sel[i] > 0)
			{
				// The snapshot is taken before any change so Undo returns to the pre-move board.
				CreateUndo();
				swapStartIndex = -1;
				if (bomb.IsActive())
				{
					bomb.Use();
					MUI_Sound.Play(2);
				}
				else
				{
					MUI_Sound.Play(1);
				}
				HideNextScore();  
				
				RemoveSelectedBlocks();

				for (int j = 0; j < h; j ++)
				{
					StepBlocks();
				}
				
				// Uses the recount from RemoveSelectedBlocks before ClearSelection zeroes it; e.g.
				// group 4, bonus 2, star colour 2 → 4*4*2*2 = 64.
				score += groupSize * groupSize * bonus * bonusColorValue;
				PrintScore();
				
				groupSize = 0;
				ClearSelection();
				
				// A cleared board ends the game first, setting started false so CheckFailed
				// returns at once.
				CheckCleared();
				CheckFailed();
			}
			else
			{
				
				ClearSelection();
				HideNextScore();
				int color = _field[i];
				groupSize = 0;
				SelectBlock(i, color);
				
				bonusColorValue = color != bonusColor ? 1 : 2;
				
				if (groupSize > 1)
				{
					swapStartIndex = -1;
					if (bomb.IsActive())
					{
						bomb.Off();
					}
					SetScoreToBlocks();
					CheckBonus(color);
					MUI_Sound.Play(0);
					PrintNextScore();  
				}
				else
				{
					// A second single block of a different colour completes the swap; the same
					// colour makes it the new start.
					if (swaper.Exist() && swapStartIndex > -1 && swapStartIndex != i)
					{
						if (_field[i] != _field[swapStartIndex])
						{
							CreateUndo();
							ClearSelection();
							MUI_Sound.Play(1);
							swaper.Use();
							SwapBlocks(swapStartIndex, i);
							swapStartIndex = -1;
							return;
						}
						else
						{
							swapStartIndex = i;
							ShowSingleBlocks(_field[i]);
						}
					}
					else if (swaper.Exist())
					{
						swapStartIndex = i;
						ShowSingleBlocks(_field[i]);
					}
					else
					{
						swapStartIndex = -1;
					}
					
					// A bomb keeps this cell marked, so clicking it again removes it alone.
					if (bomb.Exist())
					{
						bomb.On();
						groupSize = 0;
						MUI_Sound.Play(0);
						block[i].SelectBomb();
					}
					else
					{
						bonus = 1;
						groupSize = 0;
						_sel[i] = 0;
						block[i].Deselect();
					}
				}
			}
		}
	}
	
	public virtual void  PrintNextScore()
	{
		// Preview uses the same formula as the score added on removal.
		textScorePlus.text = "+" + (groupSize*groupSize*bonus*bonusColorValue);
		textScoreBonus.text = string.Empty;
		
		if (bonus> 1) textScoreBonus.text += Trl.Get("tBonus") + " x" + bonus + "\n";
		if (bonusColorValue > 1) textScoreBonus.text += Trl.Get("tStarBonus") + " x" + bonusColorValue + "\n";
		
	}
	
	public virtual void  HideNextScore()
	{
		textScorePlus.text = string.Empty;
		textScoreBonus.text = string.Empty;
	}
	
	public virtual void  onClick()
	{
		if( MUI_Input.hitObject )
		{
			// Clicking the background cancels both the selection and a pending swap.
			if( MUI_Input.hitObject.name == "bkg" )
			{
				ClearSelection();
				swapStartIndex = -1;
			}
			else
			{
				FlyingBlock fb = MUI_Input.hitObject.GetComponent<FlyingBlock>();
				if (fb) ClickOnBlock(fb.id);
			}
		}
	}
	
	/// <summary>
	/// Index of the first block picked for a swap, or -1 when none.
	/// </summary>
	public int swapStartIndex= -1;
	public virtual void  SwapBlocks( int i1,  int i2)
	{
		int temp = _field[i1];
		FlyingBlock tempblock = block[i1];
		_field[i1] = _field[i2];
		block[i1] = block[i2];
		_field[i2] = temp;
		block[i2] = tempblock;
		// Ids are updated first; each object then flies toward the other's position read from its
		// transform.
		block[i1].ChangeID(i1);
		block[i2].ChangeID(i2);
		block[i1].FlyTo(block[i2].transform.position);
		block[i2].FlyTo(block[i1].transform.position);
	}

	public virtual void  UpdateBlockPosition( int i)
	{
		if (! block[i]) return;
		block[i].StopFly();
		// Example: w = 5, h = 6, cell 7 (column 2, row 1), no offsets → x = 2 + 1.5 = 3.5, y = -1
		// + 5 = 4.
		float x = i % w + _fdx[i] + offsetx;
		float y = - (i / w - _fdy[i]) + offsety;
		block[i].transform.position = new Vector3(x, y, - 3);
	}
	
	public virtual void  ComputeMovement()
	{
		if (runMovement)
		{
			runMovement = false;
			for (int i = 0; i < w * h; i ++)
			{
				// Vertical offsets are eased first; horizontal ones only once all falls finish, so
				// blocks drop before sliding. Speed is 6 cells per second, clamped at zero.
				if (_fdy[i] > 0)
				{
					runMovement = true;
					
					_fdy[i] = _fdy[i] - speed * Time.deltaTime;
					if (_fdy[i] < 0) _fdy[i] = 0;
					
					UpdateBlockPosition(i);
				}
			}
			if (! runMovement)
			{
				for (int i = 0; i < w * h; i ++)
				{
					if (_fdx[i] > 0)
					{
						runMovement = true;
						
						_fdx[i] = _fdx[i] - speed * Time.deltaTime;
						if (_fdx[i] < 0) _fdx[i] = 0;
						UpdateBlockPosition(i);
					}
					else if (_fdx[i] < 0)
					{
						runMovement = true;
						
						_fdx[i] = _fdx[i] + speed * Time.deltaTime;
						if (_fdx[i] > 0) _fdx[i] = 0;
						UpdateBlockPosition(i);
					}
				}
			}
		}
	}
	
	public virtual void  Update()
	{
		// Input and animation wait until Start finishes and stop after EndGame.
		if (!started) return; 
		onClick();
		ComputeMovement();
	}
	
	public virtual IEnumerator  StartTutorial()
	{
		// Only the first level shows the tutorial; it also grants a bomb and a swap if none are
		// held, then cycles the texts every 10 seconds for as long as the coroutine runs.
		if (currentLevel > 0)
		{
			foreach (TextMesh t in textTutorial)
			{
				t.gameObject.SetActive(false);
			}
			yield break;
		}
		if (!bomb.Exist())
		{
			bomb.Add(1);
			bomb.Print();
		}
		if (!swaper.Exist())
		{
			swaper.Add(1);
			swaper.Print();
		}
		int j = 1;
		for (int i = 0; i < textTutorial.Length; i ++)
		{
			textTutorial[i].gameObject.SetActive(true);
			textTutorial[i].text = Trl.Get("tHelp" + j);
			textTutorial[i].gameObject.SendMessage("TextChanged");
			textTutorial[i].gameObject.SetActive(false);
			j ++;
		}
		while (true)
		{
			foreach (TextMesh t in textTutorial)
			{
				t.gameObject.SetActive(true);
				yield return new WaitForSeconds(10);
				t.gameObject.SetActive(false);
			}
		}
	}
}

[Serializable]
public class GAME
{
	/// <summary>
	/// Sizes every per-level array and the saved strings.
	/// </summary>
	public static int levels = 72;
	
	public static int dropPrice;
}
