// GameManager.cs
// Attached to GameManager
using UnityEngine;

// holds the game's state and its stored settings

public class GameManager : MonoBehaviour
{
	public GameObject player;
	public int blockSize = 64;
	public int nbBlocks = 10;
	public int score;
	public bool gameOver;

	//singleton
	protected GameManager () {}
	/// <summary>
	/// Found with FindObjectOfType on first use and then cached; while no GameManager exists it
	/// returns null and looks again on the next call.
	/// </summary>
	private static GameManager _instance = null;
	public static GameManager Instance{
		get {
			if (_instance == null) {
				_instance = FindObjectOfType(typeof(GameManager)) as GameManager;
			}
			return _instance;
		}
	}

	/// <summary>
	/// Stored as 1 or 0; a key never set reads as 1, so every setting starts enabled, and any other
	/// stored number reads false.
	/// </summary>
	public bool soundEnabled {
		get { return PlayerPrefs.GetInt ("sound", 1) == 1; }
		set { PlayerPrefs.SetInt ("sound", value ? 1 : 0); }
	}

	public bool musicEnabled {
		get { return PlayerPrefs.GetInt ("music", 1) == 1; }
		set { PlayerPrefs.SetInt ("music", value ? 1 : 0); }
	}

	public bool vibraEnabled {
		get { return PlayerPrefs.GetInt ("vibra", 1) == 1; }
		set { PlayerPrefs.SetInt ("vibra", value ? 1 : 0); }
	}

	void Start ()
	{
		GUIActions.Instance.initButtons ();
	}

	public void flipScreen ()
	{
		if (Screen.orientation == ScreenOrientation.PortraitUpsideDown) {
			Screen.orientation = ScreenOrientation.Portrait;
		} else {
			Screen.orientation = ScreenOrientation.PortraitUpsideDown;
		}
	}

	/// <summary>
	/// Needs player to be assigned; the player goes back to (0, 0), which is grid cell row 5,
	/// column 5 in Example's drawing.
	/// </summary>
	public void resetGame ()
	{
		score = 0;
		gameOver = false;
		player.transform.position = Vector3.zero;
		Level.Instance.resetLevel ();
	}
}
