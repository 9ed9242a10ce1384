/*
 * Drives the game through the example's host and checks what it shows, what it saves and what it
 * keeps in private fields. Play wraps the host: it starts a run, taps menu buttons and board cells
 * by pixel, reads TextMesh labels, and reaches game's private fields by reflection. This lets a
 * test write its own 5x6 board before the game rebuilds its blocks. The engine's object list,
 * PlayerPrefs and game.currentLevel are static, so each test restarts the host and the tests run
 * one at a time.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The game as the example's host runs it; a test that needs a board of its own writes level 1's
// private 5x6 field and lets the game rebuild its blocks.
static class Play
{
	/// <summary>
	/// Taps the first level button of a fresh menu, at (115, 575), then returns the game component
	/// of the scene that loads.
	/// </summary>
	public static game Level1()
	{
		Host.Start(null, 7);
		Host.Run("tap 115 575");
		return Find<game>();
	}

	// Rows of colours, top row first, 0 for empty; starColour 9 gives no block the star colour.
	public static game Board(int starColour, params string[] rows)
	{
		game g = Level1();
		int[] field = (int[])Get(g, "_field");
		string cells = string.Concat(rows);
		// Each digit character minus '0' becomes a colour, read row by row, so index = row x 5 +
		// column; the rows must hold 30 digits in all or the indexing throws.
		for (int i = 0; i < 30; i++) field[i] = cells[i] - '0';
		Set(g, "bonusColor", starColour);
		g.CreateButtons();
		Host.Frames(1);
		return g;
	}

	// What game.Save writes: a value for each of the 72 levels, each followed by a colon.
	public static string Saved(params int[] first)
	{
		// Pads with zeros to 72 values: Saved(4, 3, 1) gives "4:3:1:0:...:0:", with the first
		// three levels set and the other 69 at zero.
		return string.Concat(first.Concat(Enumerable.Repeat(0, 72 - first.Length)).Select(v => v + ":"));
	}

	public static string Field(game g)
	{
		int[] field = (int[])Get(g, "_field");
		// Six groups of five digits, top row first, in the same form as the rows given to Board.
		return string.Join(" ", Enumerable.Range(0, 6).Select(r => string.Concat(field.Skip(r * 5).Take(5))));
	}

	public static void Tap(int column, int row)
	{
		// Cell centres are 50 pixels apart from (140, 350) for the top-left cell, and screen y
		// grows upward, so Tap(0, 5) on the bottom row sends "tap 140 100".
		Host.Run("tap " + (140 + 50 * column) + " " + (350 - 50 * row));
	}

	public static string Text(string name)
	{
		return All<TextMesh>().First(t => t.name == name).text;
	}

	public static T[] All<T>()
	{
		// Goes through the stub's FindObjectsOfType, so it lists only components on active
		// objects.
		return UnityEngine.Object.FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
	}

	public static T Find<T>()
	{
		return All<T>().FirstOrDefault();
	}

	public static object Get(object o, string field)
	{
		// GetField gives null for a name that is not a private instance field, and the call then
		// throws NullReferenceException.
		return o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);
	}

	public static void Set(object o, string field, object value)
	{
		o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(o, value);
	}
}

public class GameTests
{
	[Fact]
	public void MenuShowsSavedLevelsAndSixPageTitlesAndOpensOnTheCurrentLevelsPage()
	{
		Host.Start(null, 7);
		// In the saved string, 0 locks a level and any higher value opens it; the checks below
		// read 4 as three stars, 3 as two and 1 as none.
		PlayerPrefs.SetString("savegame1", Play.Saved(4, 3, 1));
		Host.Run("send menu Exit");
		string s = Host.Show();
		Assert.Contains("[level \"1 ***\"] tap 115 575", s);
		Assert.Contains("[level \"2 **\"] tap 240 575", s);
		Assert.Contains("[level \"3\"] tap 365 575", s);
		Assert.Contains("[level \"4 locked\"] tap 115 450", s);
		Assert.Equal(72, Play.All<MissionButton>().Length);
		Assert.Equal("Easy Normal Hard Expert Master Insane", string.Join(" ", Play.All<TextMesh>().Where(t => t.name == "title").Select(t => t.text)));
		// currentLevel counts from 0, so 30 is level 31, on the third page of twelve (Hard), which
		// starts at level 25.
		game.currentLevel = 30;
		Host.Run("send menu Exit");
		Assert.Contains("[level \"25 locked\"] tap 115 575", Host.Show());
	}

	[Fact]
	public void TapOnAnOpenLevelStartsItAndOnALockedOneDoesNothing()
	{
		Host.Start(null, 7);
		PlayerPrefs.SetString("savegame1", Play.Saved(1, 1));
		Host.Run("send menu Exit");
		// Saved(1, 1) opens levels 1 and 2 only, so level 3 at (365, 575) is locked and the scene
		// stays on the menu.
		Host.Run("tap 365 575");
		Assert.Equal("menu", Engine.scene);
		Host.Run("tap 240 575");
		Assert.Equal("game", Engine.scene);
		Assert.Equal(1, game.currentLevel);
	}

	[Fact]
	public void LevelStartsWithItsBoardStarColourNumberStarsAndTutorial()
	{
		Host.Start(null, 7);
		PlayerPrefs.SetString("savegame1", Play.Saved(3));
		Host.Run("send menu Exit");
		Host.Run("tap 115 575");
		game g = Play.Find<game>();
		int[] field = (int[])Play.Get(g, "_field");
		// Level 1 uses three colours, 1 to 3, and fills all 30 cells.
		Assert.All(field.Take(30), c => Assert.InRange(c, 1, 3));
		// A block of colour c has texture offset x = (c - 1) x 0.125; adding 1.5 before the cast
		// still truncates to c if the division falls a little short. For example, 0.25 gives 2 +
		// 1.5 = 3.5, which casts to 3.
		Assert.All(Play.All<FlyingBlock>(), b => Assert.Equal(field[b.id], (int)(b.renderer.material.mainTextureOffset.x / 0.125f + 1.5f)));
		Assert.Equal(new Vector3(1.5f, 5, -3), Play.All<FlyingBlock>().First(b => b.id == 0).transform.position);
		string s = Host.Show();
		Assert.Contains("bonusColor (colour " + field[1] + ")", s);
		Assert.Contains("level \"1\"", s);
		Assert.Contains("star2 (star on)", s);
		Assert.Contains("star3 (star off)", s);
		Assert.Contains("bombs \"1\"", s);
		Assert.Contains("swaps \"1\"", s);
		Assert.Contains("tutorial1 \"Tap a group of blocks to select it\"", s);
		Host.Run("wait 10");
		Assert.Contains("tutorial2 \"Tap it again to remove it\"", Host.Show());
	}

	[Fact]
	public void TapOnAGroupSelectsItWithItsSizeAndTheScoreItWouldGive()
	{
		Play.Board(1, "00000", "00000", "00000", "00000", "11200", "12300");
		// The group is the three 1s in columns 0 and 1 of row 4 and column 0 of row 5. The
		// expected +36 is 3 x 3 = 9, doubled once because these are all the 1s on the board and
		// once because 1 is the star colour.
		Play.Tap(0, 5);
		Assert.Equal(3, Play.All<FlyingBlock>().Count(b => b.label.text == "3"));
		Assert.Equal(3, Play.All<FlyingBlock>().Count(b => b.starMark.text == "*"));
		Assert.Equal("+36", Play.Text("scorePlus"));
		Assert.Equal("Whole colour x2\nStar colour x2\n", Play.Text("scoreBonus"));
		Assert.Equal("select", Play.Find<AudioSource>().clip.name);
	}

	[Fact]
	public void SecondTapRemovesTheGroupDropsTheBlocksAboveAndScores()
	{
		game g = Play.Board(1, "00000", "00000", "00000", "00300", "00110", "22331");
		Play.Tap(2, 4);
		// The second tap removes the two 1s of row 4 and the 3 above drops into row 4. The score 8
		// is 2 x 2 doubled for the star colour; the 1 in the corner keeps the whole-colour bonus
		// off.
		Play.Tap(2, 4);
		Assert.Equal("00000 00000 00000 00000 00300 22331", Play.Field(g));
		Assert.Equal("8", Play.Text("score"));
		Assert.Equal("remove", Play.Find<AudioSource>().clip.name);
	}

	[Fact]
	public void ClearingTheBoardWinsOpensTheNextLevelAndSaves()
	{
		// Star colour 9 matches no block, so the pair scores 2 x 2 doubled only by the
		// whole-colour bonus: the 8 that savegame2 then holds as level 1's best.
		Play.Board(9, "00000", "00000", "00000", "00000", "00000", "11000");
		Play.Tap(0, 5);
		Play.Tap(0, 5);
		string s = Host.Show();
		Assert.Contains("result \"Board cleared! / Next level open / Bombs +1 / Swaps +1\"", s);
		Assert.Contains("[Next] tap", s);
		Assert.Contains("bombs \"2\"", s);
		// Level 1 is stored as 1, cleared with no star, and level 2 as 1, now open.
		Assert.StartsWith("1:1:0:", PlayerPrefs.GetString("savegame1"));
		Assert.StartsWith("8:0:", PlayerPrefs.GetString("savegame2"));
	}

	[Fact]
	public void ArmedBombRemovesALoneBlock()
	{
		game g = Play.Board(9, "00000", "00000", "00000", "00000", "00000", "12100");
		// A lone block forms no group, so the first tap arms a bomb on it and the second spends
		// it. The 1 on the left then closes in toward the middle column.
		Play.Tap(1, 5);
		Assert.Equal("1 armed", Play.Text("bombs"));
		Play.Tap(1, 5);
		Assert.Equal("00000 00000 00000 00000 00000 01100", Play.Field(g));
		Assert.Equal("0", Play.Text("bombs"));
		Assert.Equal("bomb", Play.Find<AudioSource>().clip.name);
		Host.Run("send game AddBomb 2");
		Assert.Equal("2", Play.Text("bombs"));
	}

	[Fact]
	public void SwapExchangesALoneBlockWithALoneBlockOfAnotherColour()
	{
		game g = Play.Board(9, "00000", "00000", "00000", "00000", "00000", "12100");
		// With no bomb left, tapping a lone block offers a swap instead, and two blocks are marked
		// S.
		g.bomb.Set(0);
		Play.Tap(1, 5);
		Assert.Equal(2, Play.All<FlyingBlock>().Count(b => b.label.text == "S"));
		Play.Tap(0, 5);
		Assert.Equal("00000 00000 00000 00000 00000 21100", Play.Field(g));
		Assert.Equal("0", Play.Text("swaps"));
	}

	[Fact]
	public void UndoRestoresBoardScoreBombsAndSwaps()
	{
		game g = Play.Board(9, "00000", "00000", "00000", "00000", "00000", "12100");
		Play.Tap(1, 5);
		Play.Tap(0, 5);
		// These taps swap the 2 with the 1 on its left, then arm and fire a bomb on that 2, which
		// scores 1; each move is recorded for undo.
		Play.Tap(0, 5);
		Play.Tap(0, 5);
		Assert.Equal("00000 00000 00000 00000 00000 01100", Play.Field(g));
		Assert.Equal("1", Play.Text("score"));
		Host.Run("send game Undo");
		Assert.Equal("00000 00000 00000 00000 00000 21100", Play.Field(g));
		// The first undo returns to just after the swap: the bomb is back but the swap stays
		// spent.
		Assert.Equal(new[] { "0", "1", "0" }, new[] { "score", "bombs", "swaps" }.Select(Play.Text));
		Host.Run("send game Undo");
		Assert.Equal("00000 00000 00000 00000 00000 12100", Play.Field(g));
		Assert.Equal(new[] { "0", "1", "1" }, new[] { "score", "bombs", "swaps" }.Select(Play.Text));
	}

	[Fact]
	public void HelpShowsTheBestScoreAndWhatEachStarNeedsUntilTapped()
	{
		Play.Level1();
		Host.Run("send game PrintHelp");
		Assert.Contains("[help \"Best score 0 / *: 370 / **: 600 / ***: 820 / Clearing it opens level 2\"] tap 240 350", Host.Show());
		Host.Run("tap 240 350");
		Assert.DoesNotContain("[help", Host.Show());
	}

	[Fact]
	public void ReplayNextAndMenuLoadTheirScenes()
	{
		game g = Play.Level1();
		Host.Run("send game Replay");
		Assert.NotSame(g, Play.Find<game>());
		Assert.Equal(0, game.currentLevel);
		Host.Run("send game PlayNext");
		Assert.Contains("level \"2\"", Host.Show());
		Host.Run("tap 365 25");
		Assert.Equal("menu", Engine.scene);
	}

	[Fact]
	public void GoalsFollowSizeAndColoursAndAreZeroForStarsAlreadyWon()
	{
		game g = Play.Level1();
		System.Func<int[]> goals = () => new[] { "goal1", "goal2", "goal3" }.Select(f => (int)Play.Get(g, f)).ToArray();
		Assert.Equal(new[] { 370, 600, 820 }, goals());
		((int[])Play.Get(g, "level"))[0] = 3;
		g.CalculateCWH();
		Assert.Equal(new[] { 0, 0, 820 }, goals());
		game.currentLevel = 12;
		g.CalculateCWH();
		Assert.Equal(4, (int)Play.Get(g, "colors"));
		Assert.Equal(new[] { 320, 510, 700 }, goals());
	}

	[Fact]
	public void BlocksFallThenColumnsCloseTowardTheMiddle()
	{
		game g = Play.Board(9, "00000", "00000", "00000", "00000", "00100", "20003");
		// In one step, the 1 of row 4 falls to the bottom of its column. Then the 2 in column 0
		// and the 3 in column 4 each move one column toward column 2, giving 02130.
		g.StepBlocks();
		Assert.Equal("00000 00000 00000 00000 00000 02130", Play.Field(g));
	}

	[Fact]
	public void NoMoveLeftLosesAndAPairEvenInTheTopRowKeepsPlaying()
	{
		// No two neighbouring cells share a colour, so no group exists; the second board differs
		// only by a pair of 1s in the top row.
		game g = Play.Board(9, "31232", "23123", "31231", "12312", "23123", "31231");
		g.CheckFailed();
		Assert.Contains("result \"No moves left\"", Host.Show());
		g = Play.Board(9, "11232", "23123", "31231", "12312", "23123", "31231");
		g.CheckFailed();
		Assert.False(g.finishedMenu.activeSelf);
	}

	[Fact]
	public void UndoKeepsTheLast32MovesDroppingTheOldest()
	{
		game g = Play.Level1();
		int[] field = (int[])Play.Get(g, "_field");
		// Records 33 snapshots, i = 0 to 32, each with score i and field[0] = i % 3 + 1.
		for (int i = 0; i <= 32; i++)
		{
			Play.Set(g, "score", i);
			field[0] = i % 3 + 1;
			g.CreateUndo();
		}
		// Only the last 32 are kept, so 33 undos stop at the snapshot for i = 1: score 1 and
		// field[0] = 1 % 3 + 1 = 2.
		for (int i = 0; i <= 32; i++) g.Undo();
		Assert.Equal(1, (int)Play.Get(g, "score"));
		Assert.Equal(2, field[0]);
	}

	[Fact]
	public void EndGameGivesStarsByGoalsAndExtraToolsOnlyForANewBestOverAnEarlierScore()
	{
		game g = Play.Level1();
		g.swaper.Set(0);
		// Three wins on level 1. Bombs go from 1 at the start, +1 for the first win, +2 when 900
		// beats the earlier 600 and +1 for the 100, giving 5; swaps go from 0 the same way to 4.
		foreach (int score in new[] { 600, 900, 100 })
		{
			Play.Set(g, "score", score);
			g.EndGame(true);
		}
		Assert.Equal(1 + 1 + 2 + 1, g.bomb.Get());
		// 900 reaches all three goals, so level 1 is stored as 4 and level 2 as 1. savegame2 keeps
		// the best score, 900, not the later 100.
		Assert.StartsWith("4:1:0:", PlayerPrefs.GetString("savegame1"));
		Assert.StartsWith("900:0:", PlayerPrefs.GetString("savegame2"));
		Host.Run("send game Menu");
		Assert.Contains("[level \"1 ***\"]", Host.Show());
		Assert.Contains("[level \"2\"]", Host.Show());
		Host.Run("tap 115 575");
		Host.Run("send game PrintHelp");
		string s = Host.Show();
		Assert.Contains("Best score 900 / *: 0 / **: 0 / ***: 0", s);
		Assert.Contains("bombs \"5\"", s);
		Assert.Contains("swaps \"4\"", s);
	}
}
