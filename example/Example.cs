// The start: does Unity's part as host. It builds the scene's objects, turns typed lines
// into the clicks of NGUI's buttons and runs a frame after each.
using System.Reflection;
using UnityEngine;

public static class Example
{
	public static GameObject startScreen, menu;

	/// <summary>
	/// Each input line is handled and then followed by one frame, so even an ignored line advances
	/// the game; the loop ends when standard input closes and ReadLine returns null.
	/// </summary>
	public static void Main ()
	{
		BuildScene ();
		// Whatever raises Application.quitting ends the process with exit code 0 at once, so no
		// frame runs after that line.
		Application.quitting += () => System.Environment.Exit (0);
		string line;
		while ((line = System.Console.ReadLine ()) != null) {
			Handle (line);
			Frame ();
		}
	}

	public static void BuildScene ()
	{
		// GameManager first, since Level's Awake looks it up.
		new GameObject ("GameManager").AddComponent<GameManager> ().player = new GameObject ("Player");
		Level level = new GameObject ("Level").AddComponent<Level> ();
		// blank placeholders in place of the art
		foreach (FieldInfo field in typeof(Level).GetFields ()) {
			if (field.FieldType == typeof(Sprite)) {
				field.SetValue (level, new Sprite { name = field.Name, rect = new Rect { width = 64, height = 64 } });
			}
		}
		GUIActions gui = new GameObject ("GUI").AddComponent<GUIActions> ();
		gui.soundBtn = gui.gameObject.AddComponent<UIToggle> ();
		gui.musicBtn = gui.gameObject.AddComponent<UIToggle> ();
		gui.vibraBtn = gui.gameObject.AddComponent<UIToggle> ();
		menu = new GameObject ("Menu");
		menu.transform.position = new Vector3 (4, 0, 0);
		TweenPosition tween = menu.AddComponent<TweenPosition> ();
		tween.from = menu.transform.position;
		tween.to = new Vector3 (4, 200, 0);
		startScreen = new GameObject ("StartScreen");
		// Runs only after every object above exists, since GameManager's Start reaches
		// GUIActions.Instance.
		Send ("Start");
	}

	private static void Send (string message)
	{
		foreach (GameObject go in GameObject.FindObjectsOfType<GameObject> ()) {
			go.SendMessage (message);
		}
	}

	/// <summary>
	/// The first word picks the action: move and score set state directly and need integer
	/// arguments, or int.Parse throws; any other word that names a public GUIActions method clicks
	/// it; all other words are ignored.
	/// </summary>
	public static void Handle (string line)
	{
		string[] words = line.Split (' ');
		GUIActions gui = GUIActions.Instance;
		MethodInfo click = typeof(GUIActions).GetMethod (words [0]);
		if (words [0] == "move") {
			GameManager.Instance.player.transform.position = new Vector3 (int.Parse (words [1]), int.Parse (words [2]), 0);
		} else if (words [0] == "score") {
			GameManager.Instance.score = int.Parse (words [1]);
		} else if (click != null) {
			UIToggle toggle = words [0] == "toggleSound" ? gui.soundBtn : words [0] == "toggleMusic" ? gui.musicBtn : words [0] == "toggleVibra" ? gui.vibraBtn : null;
			if (toggle != null) {
				// The toggle flips before its click runs, so the called method reads the new
				// value.
				toggle.value = !toggle.value;
			}
			object target = words [0] == "startGame" ? startScreen : words [0] == "toggleMenu" ? menu : null;
			// startGame gets the start screen and toggleMenu gets the menu as its argument; every
			// other method is called with none.
			click.Invoke (gui, target == null ? null : new object[] { target });
		}
	}

	public static void Frame ()
	{
		Send ("Update");
		char[] grid = new string ('.', 100).ToCharArray ();
		foreach (SpriteRenderer brick in GameObject.FindObjectsOfType<SpriteRenderer> ()) {
			if (brick.enabled) {
				Put (grid, brick.transform.position, brick.sprite.name.StartsWith ("exit") ? 'X' : char.ToUpper (brick.sprite.name [0]));
			}
		}
		GameManager gm = GameManager.Instance;
		// Drawn after the bricks so '@' covers any brick in the same cell; among bricks, a later
		// renderer overwrites an earlier one.
		Put (grid, gm.player.transform.position, '@');
		for (int row = 0; row < 10; row++) {
			System.Console.WriteLine (new string (grid, row * 10, 10));
		}
		Vector3 m = menu.transform.position;
		System.Console.WriteLine ($"score {gm.score} sound {gm.soundEnabled} music {gm.musicEnabled} vibra {gm.vibraEnabled} {Screen.orientation} menu ({m.x}, {m.y}) startScreen {startScreen.activeSelf} {GooglePlayConnection.state}");
	}

	// one cell per 64-unit block of the ±320 arena, the top row first
	private static void Put (char[] grid, Vector3 p, char c)
	{
		// For (96, -288): col = floor(416 / 64) = 6 and row = floor(608 / 64) = 9, the bottom row;
		// y = -400 gives row 11 and is dropped.
		int col = Mathf.FloorToInt ((p.x + 320) / 64);
		int row = Mathf.FloorToInt ((320 - p.y) / 64);
		if (col >= 0 && col < 10 && row >= 0 && row < 10) {
			grid [row * 10 + col] = c;
		}
	}
}
