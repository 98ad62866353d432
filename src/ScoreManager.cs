using UnityEngine;

/// <summary>
/// Counts the score of a round while it runs, and keeps the best score in PlayerPrefs so it
/// survives a restart.
/// </summary>
public class ScoreManager : MonoBehaviour
{
	private static ScoreManager MyInstance;
	public TextMesh ScoreText;
	public TextMesh HighText;
	public float ScorePerSecond = 10f;
	float score;
	int high;
	bool play=false;

	public static ScoreManager Instance{
		get{
			if(MyInstance == null){
				MyInstance = FindObjectOfType(typeof (ScoreManager)) as ScoreManager;
			}
			return MyInstance;
		}
	}

	static int instances = 0;
	void Start () {
		instances++;
		if(instances > 1){
			Debug.Log("Warning: There are more than one Score Manager at the level");
		} else{
			MyInstance = this;
		}
		high = PlayerPrefs.GetInt("HighScore",0);
		ResetHigh();
	}

	void Update () {
		// The text keeps the last round's score until the next round runs.
		if(play){
			score += ScorePerSecond*Time.deltaTime;
			ScoreText.text = ((int)score).ToString();
		}
	}

	public void Play(){
		play=true;
	}

	public void Pause(){
		play=false;
	}

	/// <summary>
	/// Ends the round. A new best is saved, shown and posted to the leaderboard, and the next
	/// round starts from 0.
	/// </summary>
	public void Stop(){
		play=false;
		ScoreText.text = ((int)score).ToString();
		if((int)score > high){
			SetHighScore((int)score);
			ResetHigh();
			MyGps.Instance.Post(high);
		}
		score=0;
	}

	public void IncScore(int points){
		score+=points;
	}

	public int GetScoreHigh(){
		return high;
	}

	public void SetHighScore(int best){
		high=best;
		PlayerPrefs.SetInt("HighScore",high);
		PlayerPrefs.Save();
	}

	public void ResetHigh(){
		HighText.text = high.ToString();
	}

	public void ShowHigh(){
		HighText.gameObject.SetActive(true);
	}

	public void HideHigh(){
		HighText.gameObject.SetActive(false);
	}
}
