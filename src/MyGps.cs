/*
 * MyGps links the game to Google Play leaderboards. Start subscribes to connection and leaderboard
 * events, then runs the connect handler itself if a connection already exists. Once connected, the
 * sign-in object is swapped for the leaderboard button and the leaderboards are loaded. When they
 * arrive, the online best and the local best are reconciled.
 */
using UnityEngine;

public class MyGps : MonoBehaviour {
	
	private static MyGps MyInstance = null;
	
	public Transform gps;
	public Transform  LB;
	private const string LEADERBOARD_NAME = "Leaderboard";
	private const string LEADERBOARD_ID = "YOUR_LEADERBOARD_ID";
	public static MyGps Instance{
		get{
			if(MyInstance == null){
				MyInstance = FindObjectOfType(typeof (MyGps)) as MyGps;
			}
			return MyInstance;
		}
	}
	
	static int instances = 0;
	void Start () {
		// The leaderboard button stays hidden until OnPlayerConnected shows it.
		LB.gameObject.SetActive(false);
		instances++;
		if(instances > 1){
			Debug.Log("Warning: There are more than one MyGps at the level");
		} else{
			MyInstance = this;
		}
		
		
		SA_Singleton<GooglePlayConnection>.instance.addEventListener ("player_connected", OnPlayerConnected);
		SA_Singleton<GooglePlayConnection>.instance.addEventListener ("player_disconnected", OnPlayerDisconnected);
		SA_Singleton<GooglePlayManager>.instance.addEventListener("score_submited", OnScoreSubmited);
		SA_Singleton<GooglePlayManager>.instance.addEventListener("leaderboards_loeaded", OnLeaderBoardsLoaded);
		
		// The connected event won't be raised again for an existing connection, so the handler is
		// called directly.
		if(GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED) {
			OnPlayerConnected ();
		}
		
	}
	

	public void ShowLeaders(){
		SA_Singleton<GooglePlayManager>.instance.showLeaderBoard(LEADERBOARD_NAME);
	}
	void OnPlayerConnected() {
		gps.gameObject.SetActive(false);
		LB.gameObject.SetActive(true);
		// Completion arrives through the leaderboards-loaded listener, which runs
		// OnLeaderBoardsLoaded.
		SA_Singleton<GooglePlayManager>.instance.loadLeaderBoards();
	}
		
	void OnScoreSubmited() {
	}
	
	void OnPlayerDisconnected() {
	}
	
	public void Connect(){
		SA_Singleton<GooglePlayConnection>.instance.connect();
	}
	
	/// <summary>
	/// Scores are submitted only while connected; otherwise the call does nothing.
	/// </summary>
	public void Post(int score){
		if(GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED) {
		
		SA_Singleton<GooglePlayManager>.instance.submitScore(LEADERBOARD_NAME, score);
		}
	}
	
	public bool IsConnected(){
		if(GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED) {
			return true;
		}
		return false;
	}
	
	void OnLeaderBoardsLoaded(){
		// The board is looked up by LEADERBOARD_ID, while submitting and showing use
		// LEADERBOARD_NAME.
		GPLeaderBoard lb = SA_Singleton<GooglePlayManager>.instance.GetLeaderBoard(LEADERBOARD_ID);
		if(lb!=null){
			GPScore score = lb.GetCurrentPlayerScore(GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL);
			// The higher score wins. An online 120 against a local 80 sets the local best to 120;
			// a local 120 against 80 submits 120; equal scores change nothing.
			if(score.score>ScoreManager.Instance.GetScoreHigh()){
				ScoreManager.Instance.SetHighScore(score.score);
				ScoreManager.Instance.ResetHigh();
			}else 
				if(score.score<ScoreManager.Instance.GetScoreHigh()){
					Post(ScoreManager.Instance.GetScoreHigh());				
				}
			
		}else{
			AndroidToast.ShowToastNotification("Error");
		}
	}
}
