// Stand-in for the Google Play games plug-in and its toast: not the service. Signing in always works;
// the leaderboard service keeps the player's best on each board set up in it.
using System.Collections.Generic;
using UnityEngine;

public enum GPConnectionState { STATE_DISCONNECTED, STATE_CONNECTED }
public enum GPBoardTimeSpan { ALL_TIME }
public enum GPCollectionType { GLOBAL }

public class GooglePlayConnection : SA_Singleton<GooglePlayConnection>
{
	GPConnectionState current = GPConnectionState.STATE_DISCONNECTED;

	public static GPConnectionState state { get { return instance.current; } }

	public void connect()
	{
		current = GPConnectionState.STATE_CONNECTED;
		Debug.Log("Google Play: signed in");
		dispatch("player_connected");
	}
}

public class GPScore
{
	public int score;
}

public class GPLeaderBoard
{
	public string id, name;
	readonly GPScore best = new GPScore();

	public GPScore GetCurrentPlayerScore(GPBoardTimeSpan timeSpan, GPCollectionType collection) { return best; }
}

public class GooglePlayManager : SA_Singleton<GooglePlayManager>
{
	/// <summary>The boards as the game's console sets them up.</summary>
	public readonly List<GPLeaderBoard> LeaderBoards = new List<GPLeaderBoard>();

	public GPLeaderBoard GetLeaderBoard(string id) { return LeaderBoards.Find(b => b.id == id); }

	GPScore Best(string name) { return LeaderBoards.Find(b => b.name == name).GetCurrentPlayerScore(GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL); }

	public void submitScore(string name, int score)
	{
		GPScore best = Best(name);
		if (score > best.score) best.score = score;
		Debug.Log("Google Play: " + score + " submitted to " + name);
		dispatch("score_submited");
	}

	public void loadLeaderBoards() { dispatch("leaderboards_loeaded"); }

	public void showLeaderBoard(string name) { Debug.Log("Google Play: board " + name + ", your best " + Best(name).score); }
}

public static class AndroidToast
{
	public static void ShowToastNotification(string text) { Debug.Log("Toast: " + text); }
	public static void ShowToastNotification(string text, int duration) { ShowToastNotification(text); }
}
