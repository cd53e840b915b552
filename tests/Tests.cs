/*
 * Drives the game through the same Example.Handle and Example.Frame calls as the console host,
 * then checks the scene those calls leave. The static constructor builds the scene once. Run
 * captures what a command or a frame prints. At reads the positions of enabled sprite renderers by
 * sprite name prefix or tag.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The scene lasts for the run: each test sets up what it checks.
public class Tests
{
	static Tests ()
	{
		Example.BuildScene ();
	}

	/// <summary>
	/// xUnit makes a new Tests object for each test, and the static constructor has run by then, so
	/// the GameManager already exists.
	/// </summary>
	GameManager gm = GameManager.Instance;

	static SpriteRenderer[] Bricks => GameObject.FindObjectsOfType<SpriteRenderer> ();

	/// <summary>
	/// Sorted by x, then by y: (-288, -288) has the key -288.288 and (-288, 288) has -287.712. An
	/// empty prefix matches every enabled renderer.
	/// </summary>
	static Vector3[] At (string sprite) => Bricks.Where (b => b.enabled && (b.sprite.name.StartsWith (sprite) || b.gameObject.tag == sprite)).Select (b => b.transform.position).OrderBy (p => p.x + p.y / 1000).ToArray ();

	// what the line, or a frame, printed
	static string Run (string line)
	{
		var output = new System.IO.StringWriter ();
		System.Console.SetOut (output);
		if (line == "frame") {
			Example.Frame ();
		} else {
			Example.Handle (line);
		}
		return output.ToString ();
	}

	// a frame inside, then one out of the arena
	static void NextLevel (float x, float y)
	{
		Run ("move 0 0");
		Run ("frame");
		// The coordinates go through int.Parse in Handle, so they must be whole numbers: the exit
		// (96, -288) doubled gives "move 192 -576".
		Run ("move " + x + " " + y);
		Run ("frame");
	}

	static void AssertFirstLevel ()
	{
		// 36 is 4 × 10 − 4, the number of cells on the edge of the 10-by-10 grid.
		Assert.Equal (36, At ("").Length);
		Assert.Equal (new[] { new Vector3 (-288, -288, 9), new Vector3 (-288, 288, 9), new Vector3 (288, -288, 9), new Vector3 (288, 288, 9) }, At ("corner"));
		Assert.Equal (new[] { new Vector3 (96, -288, 10), new Vector3 (160, -288, 10) }, At ("exit"));
		Assert.Equal (At ("exit"), At ("gateway"));
	}

	[Fact]
	public void StartGameDrawsTheFirstLevel ()
	{
		Run ("startGame");
		Assert.False (Example.startScreen.activeSelf);
		AssertFirstLevel ();
	}

	[Fact]
	public void ReplayStartsANewGame ()
	{
		Run ("startGame");
		Run ("score 20");
		NextLevel (0, -400);
		Run ("replay");
		Assert.Equal (0, gm.score);
		Assert.Equal (Vector3.zero, gm.player.transform.position);
		AssertFirstLevel ();
	}

	[Fact]
	public void NextLevelIsEnteredRightAcrossFromTheLastExit ()
	{
		Run ("startGame");
		int bricks = Bricks.Length;
		for (int level = 0; level < 30; level++) {
			Vector3[] exit = At ("exit");
			Assert.Equal (2, exit.Length);
			NextLevel (exit [0].x * 2, exit [0].y * 2);
			Vector3[] entry = At ("entry");
			// An exit on a side wall (|x| = 288) mirrors x, and any other exit mirrors y: exits at
			// (96, -288) and (160, -288) expect entries at (96, 288) and (160, 288).
			Assert.Equal (exit.Select (p => System.Math.Abs (p.x) == 288 ? new Vector3 (-p.x, p.y, 9) : new Vector3 (p.x, -p.y, 9)), entry);
			// If the entries lie on one row, no new exit may share that row; otherwise no new exit
			// may share their column.
			Assert.DoesNotContain (At ("exit"), p => entry [0].y == entry [1].y ? p.y == entry [0].y : p.x == entry [0].x);
		}
		Vector3[] last = At ("exit");
		Run ("frame");
		Assert.Equal (last, At ("exit"));
		Assert.Equal (bricks, Bricks.Length);
	}

	[Fact]
	public void ObstaclesFollowTheScoreAndKeepClear ()
	{
		Run ("startGame");
		Run ("score 20");
		NextLevel (0, -400);
		Assert.Equal (3, At ("obstacle").Length);
		Assert.DoesNotContain (At ("obstacle"), o => At ("e").Any (g => Vector3.Distance (o, g) < 256)); // exit, entry
		Run ("score 60");
		gm.gameOver = true;
		NextLevel (0, -400);
		Assert.Equal (8, At ("obstacle").Length);
		Assert.DoesNotContain (At ("obstacle"), o => Vector3.Distance (o, new Vector3 (0, 0, 10)) < 192);
	}

	[Fact]
	public void SettingsTogglesStoreTheInverseOnceInitialized ()
	{
		bool[] before = { gm.soundEnabled, gm.musicEnabled, gm.vibraEnabled };
		GUIActions fresh = new GameObject ("GUI").AddComponent<GUIActions> ();
		fresh.soundBtn = fresh.gameObject.AddComponent<UIToggle> ();
		fresh.soundBtn.value = before [0];
		fresh.toggleSound ();
		Assert.Equal (before [0], gm.soundEnabled);
		GUIActions gui = GUIActions.Instance;
		// After initButtons each toggle holds the inverse of its setting, and the click on the
		// uninitialized fresh copy above left sound unchanged.
		Assert.Equal (before, new[] { !gui.soundBtn.value, !gui.musicBtn.value, !gui.vibraBtn.value });
		Run ("toggleSound");
		Run ("toggleMusic");
		Run ("toggleVibra");
		// Run flips each toggle and then clicks it: sound true gives a false toggle, which is
		// flipped to true and stored as false.
		Assert.Equal (before.Select (v => !v), new[] { gm.soundEnabled, gm.musicEnabled, gm.vibraEnabled });
	}

	[Fact]
	public void ToggleMenuSlidesTheMenu ()
	{
		TweenPosition tween = Example.menu.GetComponent<TweenPosition> ();
		float x = Example.menu.transform.position.x;
		Run ("toggleMenu");
		// From the built x of 4, both ends of the tween end up at x 2.
		Assert.Equal (new[] { x / 2, x / 2 }, new[] { tween.from.x, tween.to.x });
		Assert.Equal (tween.to, Example.menu.transform.position);
	}

	[Fact]
	public void FlipScreenTurnsUpsideDownAndBack ()
	{
		Run ("flipScreen");
		Assert.Equal (ScreenOrientation.PortraitUpsideDown, Screen.orientation);
		Run ("flipScreen");
		Assert.Equal (ScreenOrientation.Portrait, Screen.orientation);
	}

	[Fact]
	public void SendScoreSubmitsAtOnceOrOnceAfterSignIn ()
	{
		Run ("connect");
		Run ("frame");
		Run ("score 500");
		Assert.Contains ("best 500", Run ("sendScore"));
		Run ("disconnect");
		Run ("score 600");
		Assert.DoesNotContain ("best", Run ("sendScore"));
		// While signed out, sendScore prints nothing, and the frame that completes sign-in prints
		// best 600 exactly once.
		Assert.Single (Run ("frame").Split ('\n'), line => line.Contains ("best 600"));
		Run ("disconnect");
		Run ("connect");
		Assert.DoesNotContain ("best", Run ("frame"));
	}

	[Fact]
	public void ShowLeaderBoardSignedOutShowsAfterSignIn ()
	{
		Run ("disconnect");
		Assert.DoesNotContain ("best", Run ("showLeaderBoard"));
		Assert.Contains ("best", Run ("frame"));
	}

	[Fact]
	public void QuitRaisesQuitting ()
	{
		bool quit = false;
		Application.quitting += () => quit = true;
		// Main never runs here, so Example's Exit handler is not registered and the test run
		// continues.
		Run ("quit");
		Assert.True (quit);
	}
}
