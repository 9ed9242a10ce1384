/*
 * Checks the library layer under the game: pointer input and zoom, menu paging, the volume slider,
 * sound, stored settings, text fitting, ads and the Play Games wrapper. Frame feeds one engine
 * frame of mouse state, and Output captures what the code under test prints to the console. Most
 * tests restart the host and then drive it either with pixel commands or by setting Input fields
 * before Engine.Frame.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class LibraryTests
{
	static void Frame(float x, float y, bool down = false, bool held = false, bool up = false)
	{
		Input.mousePosition = new Vector3(x, y, 0);
		Input.mouseDown = down;
		// The press frame also counts as held. Down and up are cleared after the frame so each
		// lasts only one frame, while held must be passed again on every frame.
		Input.mouseHeld = down || held;
		Input.mouseUp = up;
		Engine.Frame();
		Input.mouseDown = Input.mouseUp = false;
	}

	static string Output(Action action)
	{
		StringWriter said = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(said);
		try
		{
			action();
		}
		finally
		{
			// Restored in finally so that a throwing action does not leave the console redirected
			// for later tests.
			Console.SetOut(console);
		}
		return said.ToString();
	}

	[Fact]
	public void InputPressesDragsWithoutClickClicksHitsOtherLayersAndZooms()
	{
		Host.Start(null, 7);
		Frame(115, 575, down: true);
		Assert.Equal("level", MUI_Input.MUIObject.name);
		// A 25-pixel move from the press starts a drag, which drops the pressed object, so the
		// release below opens nothing.
		Frame(140, 575, held: true);
		Assert.True(MUI_Input.drag);
		Assert.Null(MUI_Input.MUIObject);
		Frame(150, 575, held: true);
		// vDrag is the move since the last frame, 150 - 140, not since the press.
		Assert.Equal(new Vector2(10, 0), MUI_Input.vDrag);
		Frame(150, 575, up: true);
		Assert.Equal("menu", Engine.scene);
		Frame(115, 575, down: true);
		Frame(115, 575, up: true);
		Assert.Equal("game", Engine.scene);
		Host.Frames(1);
		Frame(240, 150, down: true);
		Assert.Equal("block", MUI_Input.hitObject.name);
		// The stub's ray meets a box at its front face, at centre z minus half its z scale, which
		// for this block is -3.5.
		Assert.Equal(-3.5f, MUI_Input.hitPoint.z);
		Frame(240, 150, up: true);
		Input.scrollWheel = 1;
		Engine.Frame();
		Input.scrollWheel = 0;
		Assert.True(MUI_Input.zoom);
		Assert.Equal(5f, MUI_Input.zoomVal);
	}

	[Fact]
	public void MovesWithinTheThresholdStillClickAndAPinchZoomsBySpread()
	{
		Host.Start(null, 7);
		Frame(115, 575, down: true);
		// A 5-pixel move stays short of a drag, so the release still opens the level.
		Frame(120, 575, held: true);
		Frame(120, 575, up: true);
		Assert.Equal("game", Engine.scene);
		Input.touches = new[] { new Touch { position = new Vector2(100, 400) }, new Touch { position = new Vector2(200, 400) } };
		Engine.Frame();
		Assert.True(MUI_Input.zoom);
		Input.touches = new[]
		{
			new Touch { position = new Vector2(90, 400), deltaPosition = new Vector2(-10, 0), phase = TouchPhase.Moved },
			new Touch { position = new Vector2(210, 400), deltaPosition = new Vector2(10, 0), phase = TouchPhase.Moved }
		};
		Engine.Frame();
		// The distance between the touches grows from 100 to 120 pixels, and zoomVal comes from
		// that 20-pixel growth.
		Assert.Equal(20 * 50 / 800f, MUI_Input.zoomVal);
		Input.touches = new Touch[0];
		Engine.Frame();
		Assert.False(MUI_Input.zoom);
	}

	[Fact]
	public void DragTurnsTheMenuPagesInsideTheirBoxAndSnapsToAPage()
	{
		Host.Start(null, 7);
		Transform root = GameObject.Find("root").transform;
		Host.Run("drag 50 400 450 400");
		// Dragging right from the first page is held at 0.
		Assert.Equal(0f, root.position.x);
		Host.Run("drag 450 400 50 400");
		// A 400-pixel drag left turns one page, a step of 11, and the first slot then shows level
		// 13.
		Assert.Equal(-11f, root.position.x);
		Assert.Contains("[level \"13 locked\"] tap 115 575", Host.Show());
		Host.Run("drag 300 400 100 400");
		// This 200-pixel drag ends back on the same page.
		Assert.Equal(-11f, root.position.x);
		// A pager that starts away from the origin snaps to a step from its own start.
		MUI_Scroll other = new GameObject("other").AddComponent<MUI_Scroll>();
		other.transform.position = new Vector3(3, 1, 0);
		other.stepX = 11;
		other.size = new Vector2(55, 0);
		other.startOffset = new Vector2(-27.5f, 0);
		other.speed = 16;
		Host.Run("drag 450 400 50 400");
		// The same drag moves this pager one step of 11 from its start at 3, to -8, and leaves y
		// alone.
		Assert.Equal(-8f, other.transform.position.x);
		Assert.Equal(1f, other.transform.position.y);
	}

	[Fact]
	public void SliderSetsTheVolumeLevelFromThePressedPointAndMovesItsSquare()
	{
		Host.Start(null, 7);
		Host.Run("tap 200 75");
		// The pressed point sets slot 0's level, and the drag below past the right end is held at
		// 1.
		Assert.Equal(0.25f, MUI_data.GetFloat(0), 3);
		Assert.Contains("square (square) at 200 75", Host.Show());
		Host.Run("drag 200 75 460 75");
		Assert.Equal(1f, MUI_data.GetFloat(0), 3);
	}

	[Fact]
	public void SoundPlaysItsClipAtTheVolumeLevelWhileSwitchedOnFromOneInstance()
	{
		Host.Start(null, 7);
		MUI_Sound first = Play.Find<MUI_Sound>();
		Host.Run("tap 115 575");
		// Loading the game scene keeps the first MUI_Sound and adds no second one.
		Assert.Same(first, Assert.Single(Play.All<MUI_Sound>()));
		AudioSource audio = Play.Find<AudioSource>();
		MUI_data.SetFloat(0, 0.5f);
		MUI_Sound.Play(2);
		Assert.Equal("bomb", audio.clip.name);
		Assert.Equal(0.5f, audio.volume);
		MUI_data.Switch(0);
		// With slot 0 switched off nothing plays, so the clip is still the bomb from before.
		MUI_Sound.Play(1);
		Assert.Equal("bomb", audio.clip.name);
	}

	[Fact]
	public void SettingsSurviveARestart()
	{
		string file = Path.GetTempFileName();
		Host.Start(file, 7);
		MUI_data.Switch(2);
		MUI_data.SetFloat(1, 0.5f);
		Host.Quit();
		MUI_data.Init();
		Host.Start(file, 7);
		File.Delete(file);
		// Slot 2, on by default, stays switched off after the restart, while slot 1 keeps its
		// default.
		Assert.False(MUI_data.Get(2));
		Assert.True(MUI_data.Get(1));
		Assert.Equal(0.5f, MUI_data.GetFloat(1));
	}

	[Fact]
	public void DataIgnoresOutOfRangeSlotsClampsLevelsAndSavesAndLoadsItsFormat()
	{
		Host.Start(null, 7);
		Assert.False(MUI_data.CanLoad());
		MUI_data.Switch(8);
		MUI_data.SetFloat(-1, 0);
		// Slot 8 and index -1 are out of range, so nothing changes: Get(8) reports true and
		// GetFloat(-1) gives 1.
		Assert.True(MUI_data.Get(8));
		Assert.Equal(1f, MUI_data.GetFloat(-1));
		MUI_data.Switch(0);
		MUI_data.SetFloat(1, 2);
		MUI_data.SetFloat(2, -1);
		MUI_data.SetFloat(3, 0.5f);
		MUI_data.Save();
		// Eight switch digits, a bar, then eight levels joined by x. Here 2 was clamped to 1, -1
		// to 0, and slot 0 is switched off.
		Assert.Equal("01111111|1x1x0x0.5x1x1x1x1", PlayerPrefs.GetString("MUI_data1"));
		PlayerPrefs.SetString("MUI_data1", "10|0.25");
		// The string gives only two switches and one level; the rest keep their values, such as
		// level 3 at 0.5.
		MUI_data.Load();
		Assert.True(MUI_data.Get(0));
		Assert.False(MUI_data.Get(1));
		Assert.Equal(0.25f, MUI_data.GetFloat(0));
		Assert.Equal(0.5f, MUI_data.GetFloat(3));
	}

	static TextMesh TextBox(float width, float height, string text)
	{
		GameObject go = new GameObject("text");
		go.AddComponent<Renderer>();
		TextMesh t = go.AddComponent<TextMesh>();
		t.text = text;
		MUI_setup_TextArea area = go.AddComponent<MUI_setup_TextArea>();
		area.W = width;
		area.H = height;
		return t;
	}

	[Fact]
	public void ChangedTextShrinksToFitItsBox()
	{
		Host.Start(null, 7);
		TextMesh t = TextBox(0.9f, 0.8f, "abcd");
		t.SendMessage("TextChanged");
		Host.Frames(0.2f);
		// Width 0.9 limits "abcd" to a scale of 0.45, applied after TextChanged and a wait,
		// whereas Calculate below needs no frames.
		Assert.Equal(0.45f, t.transform.localScale.x, 4);
	}

	[Fact]
	public void TextFitTakesTheSmallerRatioAndNeverGrows()
	{
		Host.Start(null, 7);
		TextMesh t = TextBox(0.9f, 0.3f, "abcd");
		t.SendMessage("Calculate");
		// Height 0.3 is the tighter limit here, so it wins over the width's 0.45.
		Assert.Equal(0.3f, t.transform.localScale.y, 4);
		t = TextBox(0.9f, 1, "a");
		t.SendMessage("Calculate");
		// Text that would fit at a larger size stays at scale 1.
		Assert.Equal(1f, t.transform.localScale.x);
	}

	[Fact]
	public void AdsShowAnInterstitialAndShowAndHideABannerById()
	{
		Host.Start(null, 7);
		string said = Output(() =>
		{
			foreach (string c in new[] { "LoadInterstitial", "DisplayInterstitial", "DisplayBanner menu", "HideBanner menu" }) Host.Run("send ads " + c);
		});
		// LoadInterstitial prints nothing, and HideBanner reports the banner by its key.
		Assert.Equal("ad: interstitial INTERSITIAL_KEY shown\nad: banner BANNER_KEY shown at 0x51, margins 0,0,0,0\nad: banner BANNER_KEY hidden\n", said);
	}

	[Fact]
	public void AdsKeepTheFirstOfADuplicatedIdAndIgnoreUnknownIds()
	{
		Host.Start(null, 7);
		GameObject go = new GameObject("ads2");
		foreach (string key in new[] { "first", "second" })
		{
			BannerParams b = go.AddComponent<BannerParams>();
			b.id = "top";
			b.bannerKey = key;
			b.margin = new RectOffset();
		}
		string said = Output(() =>
		{
			AdMobController ads = go.AddComponent<AdMobController>();
			ads.DisplayBanner("top");
			ads.DisplayBanner("other");
			ads.HideBanner("other");
		});
		// The second BannerParams with id top is rejected with an error, and the unknown id other
		// is neither shown nor hidden.
		Assert.Equal("error: Key banner: top is duplicated\nad: banner first shown at 0x31, margins 0,0,0,0\n", said);
	}

	[Fact]
	public void PlayGamesFailsBeforeInitThenSignsInAndKeepsCloudData()
	{
		Assert.False(MyGPGS.IsSignedIn());
		Assert.Throws<NullReferenceException>(() => MyGPGS.SignIn());
		MyGPGS.Init();
		MyGPGS.SignIn();
		Assert.True(MyGPGS.IsSignedIn());
		string said = Output(() =>
		{
			MyGPGS.UnlockAchievement("first");
			MyGPGS.SubmitScore("best", 1200);
		});
		Assert.Equal("play games: achievement first unlocked\nplay games: score 1200 sent to best\n", said);
		// Data saved to slot 3 reads back from the same slot after a load.
		MyGPGS.SaveToCloud(3, "progress");
		MyGPGS.LoadFromCloud(3, false);
		Assert.True(MyGPGS.IsDownloaded());
		Assert.Equal("progress", MyGPGS.GetData(3));
		MyGPGS.SignOut();
		Assert.False(MyGPGS.IsSignedIn());
	}
}
