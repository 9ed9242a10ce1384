/*
 * Builds the scenes in code. Register names the layers and maps each scene name to a builder for
 * Engine.Load; the loading scene only asks for the game scene. Each builder makes a camera and
 * sound, then the objects whose fields the game scripts read. Helpers place objects at z -3 and
 * make texts, pictures and buttons on the MUI layer, and the panel buttons pass taps on as
 * messages through SendButton. The level button and the block are registered with Resources as
 * prefabs for the scripts to clone.
 */
using System.Linq;
using UnityEngine;

// The host's part: the scenes that the engine would load from its scene files, built in code
// with every field that the scripts read. Art is left out: a material is only a name.
public static class Scenes
{
	/// <summary>
	/// Show lists MUI objects as tap targets; Block is set on the board background and the block
	/// prefab.
	/// </summary>
	public const int MUI = 8;
	public const int Block = 9;

	public static void Register()
	{
		LayerMask.names[MUI] = "MUI";
		LayerMask.names[Block] = "Block";
		Engine.scenes["menu"] = Menu;
		Engine.scenes["game"] = Game;
		// LoadLevel only records the name, so the game scene is built at the end of a later frame,
		// not during this one.
		Engine.scenes["loading"] = () => Application.LoadLevel("game");
	}

	static void Menu()
	{
		Camera(2.5f, 7.5f);
		Sound();
		// A drag turns the six pages, 11 units apart, and snaps to a page.
		GameObject root = new GameObject("root");
		MUI_Scroll scroll = root.AddComponent<MUI_Scroll>();
		scroll.stepX = 11;
		scroll.size = new Vector2(55, 0);
		scroll.startOffset = new Vector2(-27.5f, 0);
		scroll.speed = 16;

		// The menu clones this template for each level, and the clone's MissionButton.text points
		// at the clone's own number text.
		GameObject button = Button("level", null, 0, 0, 2, 2);
		button.AddComponent<MissionButton>().text = Text("number", button.transform, 0, 0);
		// Registering takes the button out of the scene, so it gets no Awake or Start and Show
		// does not list it.
		Resources.Register("buttonPrefab", button);

		menu m = new GameObject("menu").AddComponent<menu>();
		m.root = root;
		m.buttonPrefab = button;
		m.textPrefab = Text("title", null, 0, 0).gameObject;

		GameObject volume = Button("volume", null, 2.5f, 1, 4, 0.6f);
		MUI_Slider slider = volume.AddComponent<MUI_Slider>();
		// The slider's square is a separate top-level object, not a child of the volume button.
		slider.square = Picture("square", null, 0, 0, "square").transform;

		GameObject ads = new GameObject("ads");
		BannerParams banner = ads.AddComponent<BannerParams>();
		banner.id = "menu";
		banner.bannerKey = "BANNER_KEY";
		banner.position = BannerParams.BannerPosition.BOTTOM;
		banner.margin = new RectOffset();
		ads.AddComponent<AdMobController>().testDevices = new string[0];
	}

	static void Game()
	{
		Camera(3.5f, 6);
		Sound();
		game g = new GameObject("game").AddComponent<game>();
		g.bomb = Counter("bombs", 2, 13);
		g.swaper = Counter("swaps", 3.5f, 13);
		g.textLevel = Text("level", null, 0, 13, 0.9f);
		g.textScore = Text("score", null, 0, 11.5f, 2.5f);
		g.textScorePlus = Text("scorePlus", null, 3, 11.5f, 2.5f);
		g.textScoreBonus = Text("scoreBonus", null, 5.5f, 11.5f, 2.5f);
		// All three tutorial texts share the spot (3.5, 10.3) and an 8-unit box.
		g.textTutorial = new[] { 1, 2, 3 }.Select(i => Text("tutorial" + i, null, 3.5f, 10.3f, 8)).ToArray();
		g.starOnMaterial = new Material { name = "star on" };
		g.starOffMaterial = new Material { name = "star off" };
		// Stars at x 5, 6 and 7 are named star1 to star3 and start with the off material.
		g.star = new[] { 5, 6, 7 }.Select(x => Picture("star" + (x - 4), null, x, 13, "star off")).ToArray();
		g.bonusColorButton = Picture("bonusColor", null, 7.5f, 11.5f, "colors");

		g.gameMenu = new GameObject("gameMenu");
		GameObject bkg = Place("bkg", g.gameMenu.transform, 3.5f, 4.5f);
		bkg.transform.localPosition = new Vector3(3.5f, 4.5f, 0);
		// The background is 8 by 10, centred at (3.5, 4.5), and carries a collider on the Block
		// layer behind the board.
		bkg.transform.localScale = new Vector3(8, 10, 1);
		bkg.AddComponent<Collider>();
		bkg.layer = Block;
		// Of these three buttons, only Undo is kept in a field; Help and Menu act only through
		// their messages.
		g.undoButton = SendButton("Undo", g.gameMenu, 1, -1.5f, "Undo");
		SendButton("Help", g.gameMenu, 3.5f, -1.5f, "PrintHelp");
		SendButton("Menu", g.gameMenu, 6, -1.5f, "Menu");

		g.finishedMenu = new GameObject("finishedMenu");
		g.finished = g.finishedMenu.AddComponent<Finished>();
		g.finished.text = Text("result", g.finishedMenu.transform, 3.5f, 8);
		g.nextButton = SendButton("Next", g.finishedMenu, 6, 4, "PlayNext");
		SendButton("Replay", g.finishedMenu, 3.5f, 4, "Replay");
		SendButton("Menu", g.finishedMenu, 1, 4, "Menu");
		// The finished panel is hidden after its children are made, so they are built inactive
		// along with it.
		g.finishedMenu.SetActive(false);

		GameObject help = Button("help", null, 3.5f, 5, 8, 10);
		// At z -5 the help screen is nearer the camera at z -10 than everything else at z -3.
		help.transform.position = new Vector3(3.5f, 5, -5);
		g.help = help.AddComponent<HelpScreen>();
		g.help.text = Text("helpText", help.transform, 0, 0);
		// It stays hidden until HelpScreen.Show activates it.
		help.SetActive(false);

		// The block template is a colours picture on the Block layer with label and star-mark
		// texts as children; FlyingBlock.Init later sets its colour offset.
		GameObject block = Picture("block", null, 0, 0, "colors");
		block.layer = Block;
		block.AddComponent<Collider>();
		FlyingBlock fb = block.AddComponent<FlyingBlock>();
		fb.label = Text("label", block.transform, 0, 0);
		fb.starMark = Text("starMark", block.transform, 0, 0);
		Resources.Register("blockPrefab", block);
	}

	static void Camera(float x, float y)
	{
		GameObject go = new GameObject("camera");
		go.transform.position = new Vector3(x, y, -10);
		go.AddComponent<Camera>().orthographicSize = 8;
		go.AddComponent<MUI_Input>();
	}

	// Clips 0 select, 1 remove and swap, 2 bomb.
	static void Sound()
	{
		GameObject go = new GameObject("sound");
		go.AddComponent<AudioSource>();
		go.AddComponent<MUI_Sound>().soundParam = new[] { "select", "remove", "bomb" }
			.Select(n => new MUI_Sound.SoundParameters { clip = new AudioClip { name = n } }).ToArray();
	}

	static GameObject Place(string name, Transform parent, float x, float y)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		// With a parent, the position is relative to that parent.
		go.transform.localPosition = new Vector3(x, y, -3);
		return go;
	}

	// A text, fitted to a box boxWidth wide when boxWidth is given.
	static TextMesh Text(string name, Transform parent, float x, float y, float boxWidth = 0)
	{
		GameObject go = Place(name, parent, x, y);
		go.AddComponent<Renderer>();
		TextMesh t = go.AddComponent<TextMesh>();
		t.anchor = TextAnchor.MiddleCenter;
		// Without boxWidth, the text is not fitted.
		if (boxWidth > 0) go.AddComponent<MUI_setup_TextArea>().W = boxWidth;
		return t;
	}

	static GameObject Picture(string name, Transform parent, float x, float y, string material)
	{
		GameObject go = Place(name, parent, x, y);
		go.AddComponent<Renderer>().material = new Material { name = material };
		return go;
	}

	// An object on the MUI layer that MUI_Input sends Down, Up and Click to.
	static GameObject Button(string name, Transform parent, float x, float y, float width, float height)
	{
		GameObject go = Place(name, parent, x, y);
		go.transform.localScale = new Vector3(width, height, 1);
		go.layer = MUI;
		go.AddComponent<Collider>();
		return go;
	}

	static GameObject SendButton(string name, GameObject panel, float x, float y, string message)
	{
		GameObject go = Button(name, panel.transform, x, y, 2, 1);
		SendButton b = go.AddComponent<SendButton>();
		// Find runs while the game scene is being built, so it works only because Game makes the
		// game object before any SendButton.
		b.target = GameObject.Find("game");
		b.message = message;
		return go;
	}

	static Bomb Counter(string key, float x, float y)
	{
		GameObject go = Place(key, null, x, y);
		Bomb b = go.AddComponent<Bomb>();
		// The counter's key is also its PlayerPrefs key, so bombs and swaps are saved separately.
		b.key = key;
		b.text = Text(key, go.transform, 0, 0);
		return b;
	}
}

// A scene button: a tap sends its message to the target, as the engine's button scripts do.
public class SendButton : MonoBehaviour
{
	public GameObject target;
	public string message;

	void Click()
	{
		// The message goes with no argument to the scripts on the target.
		target.SendMessage(message);
	}
}
