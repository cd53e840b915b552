// Stand-in for the Google Play plugin, as Google's services are not here: a sign-in succeeds
// a frame after it starts, and leaderboards keep their best scores in memory.
using System.Collections.Generic;
using UnityEngine;
using UnionAssets.FLE;

namespace UnionAssets.FLE
{
	public delegate void EventHandlerFunction ();

	public class EventDispatcher : MonoBehaviour
	{
		private Dictionary<string, EventHandlerFunction> listeners = new Dictionary<string, EventHandlerFunction> ();

		public void addEventListener (string eventName, EventHandlerFunction handler)
		{
			listeners [eventName] = listeners.GetValueOrDefault (eventName) + handler;
		}

		public void removeEventListener (string eventName, EventHandlerFunction handler)
		{
			listeners [eventName] = listeners.GetValueOrDefault (eventName) - handler;
		}

		// A delegate never changes: a listener that removes itself leaves the running call whole.
		public void dispatch (string eventName)
		{
			EventHandlerFunction handlers = listeners.GetValueOrDefault (eventName);
			if (handlers != null) {
				handlers ();
			}
		}
	}
}

public class SA_Singleton<T> : EventDispatcher where T : MonoBehaviour
{
	private static T _instance = null;

	public static T instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType<T> () ?? new GameObject (typeof(T).Name).AddComponent<T> ();
			}
			return _instance;
		}
	}
}

public enum GPConnectionState { STATE_DISCONNECTED, STATE_CONNECTING, STATE_CONNECTED }

public class GooglePlayConnection : SA_Singleton<GooglePlayConnection>
{
	public static GPConnectionState state = GPConnectionState.STATE_DISCONNECTED;

	public void connect ()
	{
		if (state == GPConnectionState.STATE_DISCONNECTED) {
			state = GPConnectionState.STATE_CONNECTING;
		}
	}

	public void disconnect ()
	{
		state = GPConnectionState.STATE_DISCONNECTED;
	}

	// the frame after connect, as the real sign-in answers later
	void Update ()
	{
		if (state == GPConnectionState.STATE_CONNECTING) {
			state = GPConnectionState.STATE_CONNECTED;
			dispatch ("player_connected");
		}
	}
}

public class GooglePlayManager : SA_Singleton<GooglePlayManager>
{
	private Dictionary<string, int> bestScores = new Dictionary<string, int> ();

	public void submitScoreById (string leaderboardId, int score)
	{
		if (score > bestScores.GetValueOrDefault (leaderboardId)) {
			bestScores [leaderboardId] = score;
		}
	}

	public void showLeaderBoardById (string leaderboardId)
	{
		Debug.Log ("leaderboard " + leaderboardId + ": best " + bestScores.GetValueOrDefault (leaderboardId));
	}
}
