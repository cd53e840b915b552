/*
 * Connects UI button callbacks to the game manager and to Google Play leaderboards. The toggle
 * widgets show the inverse of GameManager's enabled flags, and initButtons must run first, because
 * each toggle handler ignores changes until initialized is set. Score submission and leaderboard
 * display run at once when the player is connected. Otherwise they start a connection and register
 * a "player_connected" listener that finishes the action and then removes itself, with
 * pendingScore holding the score across that wait.
 */
using UnityEngine;
using UnionAssets.FLE;

public class GUIActions : MonoBehaviour
{
		public UIToggle soundBtn;
		public UIToggle musicBtn;
		public UIToggle vibraBtn;
		private bool initialized;
		/// <summary>
		/// -1 means no score is waiting; any other value is the score captured by sendScore before
		/// connecting.
		/// </summary>
		private int pendingScore = -1;

		protected GUIActions ()
		{
		}

		private static GUIActions _instance = null;

		/// <summary>
		/// Finds the first GUIActions in the scene on first access and caches it; returns null if
		/// none exists.
		/// </summary>
		public static GUIActions Instance {
				get {
						if (_instance == null) {
								_instance = FindObjectOfType<GUIActions> ();
						}
						return _instance;
				}
		}
	
		void Awake ()
		{
				
		}

		public void initButtons ()
		{
				// A toggle that is on means the feature is off, so each flag is stored negated;
				// for example, soundEnabled true sets soundBtn.value to false.
				soundBtn.value = !GameManager.Instance.soundEnabled;
				musicBtn.value = !GameManager.Instance.musicEnabled;
				vibraBtn.value = !GameManager.Instance.vibraEnabled;
				initialized = true;
		}

		public void toggleSound ()
		{
				// Skips callbacks fired before initButtons has run, so the manager's flags are not
				// overwritten during setup.
				if (!initialized) {
						return;
				}
				GameManager.Instance.soundEnabled = !soundBtn.value;
		}

		public void toggleMusic ()
		{
				if (!initialized) {
						return;
				}
				GameManager.Instance.musicEnabled = !musicBtn.value;
		}

		public void toggleVibra ()
		{
				if (!initialized) {
						return;
				}
				GameManager.Instance.vibraEnabled = !vibraBtn.value;
		}

		public void toggleMenu (GameObject menu)
		{
				TweenPosition tween = menu.GetComponent<TweenPosition> ();
				Vector3 position = menu.transform.position;
				// Sets both tween endpoints' x to half the menu's current world x before toggling
				// the tween direction.
				tween.from.x = position.x / 2f;
				tween.to.x = position.x / 2f;
				tween.Toggle ();
		}

		public void flipScreen ()
		{
				GameManager.Instance.flipScreen ();
		}

		public void startGame (GameObject startScreen)
		{
				startScreen.SetActive (false);
				GameManager.Instance.resetGame ();
		}

		public void sendScore ()
		{
				if (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED) {
						SA_Singleton<GooglePlayManager>.instance.submitScoreById ("YOUR_LEADERBOARD_ID", GameManager.Instance.score);
						SA_Singleton<GooglePlayManager>.instance.showLeaderBoardById ("YOUR_LEADERBOARD_ID");
				} else {
						// Captures the score now, so the value submitted after connecting is the
						// one at click time.
						pendingScore = GameManager.Instance.score;
						SA_Singleton<GooglePlayConnection>.instance.connect ();
						SA_Singleton<GooglePlayConnection>.instance.addEventListener ("player_connected", new EventHandlerFunction (OnPlayerConnectedSubmit));
				}
		}

		private void OnPlayerConnectedSubmit ()
		{
				if (pendingScore != -1) {
						SA_Singleton<GooglePlayManager>.instance.submitScoreById ("YOUR_LEADERBOARD_ID", pendingScore);
						SA_Singleton<GooglePlayManager>.instance.showLeaderBoardById ("YOUR_LEADERBOARD_ID");
				}
				// Unsubscribes after firing, so a later connection does not submit and show again.
				SA_Singleton<GooglePlayConnection>.instance.removeEventListener ("player_connected", new EventHandlerFunction (OnPlayerConnectedSubmit));
		}

		public void showLeaderBoard ()
		{
				if (GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED) {
						SA_Singleton<GooglePlayManager>.instance.showLeaderBoardById ("YOUR_LEADERBOARD_ID");
				} else {
						SA_Singleton<GooglePlayConnection>.instance.connect ();
						SA_Singleton<GooglePlayConnection>.instance.addEventListener ("player_connected", new EventHandlerFunction (OnPlayerConnectedShow));
				}
		}

		private void OnPlayerConnectedShow ()
		{
				SA_Singleton<GooglePlayManager>.instance.showLeaderBoardById ("YOUR_LEADERBOARD_ID");
				SA_Singleton<GooglePlayConnection>.instance.removeEventListener ("player_connected", new EventHandlerFunction (OnPlayerConnectedShow));
		}

		public void replay ()
		{
				GameManager.Instance.resetGame ();
		}

		public void quit ()
		{
				Application.Quit ();
		}

		public void connect ()
		{
				SA_Singleton<GooglePlayConnection>.instance.connect ();
		}

		public void disconnect ()
		{
				SA_Singleton<GooglePlayConnection>.instance.disconnect ();
		}
		
}
