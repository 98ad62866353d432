/*
 * MyTwitterManager posts the player's high score to Facebook and Twitter. Start registers the same
 * success and failure handlers on both services, then initialises them. Each outcome shows a short
 * Android toast.
 */
using UnityEngine;


public class MyTwitterManager : MonoBehaviour {
	
	private static MyTwitterManager MyInstance;
	
	private static string TWITTER_CONSUMER_KEY = "YOUR_TWITTER_CONSUMER_KEY";
	private static string TWITTER_CONSUMER_SECRET = "YOUR_TWITTER_CONSUMER_SECRET";
				
	public static MyTwitterManager Instance{
		get{
		if(MyInstance == null){
			MyInstance = FindObjectOfType(typeof (MyTwitterManager)) as MyTwitterManager;
		}
		return MyInstance;
		}
	}
	
	static int instances = 0;
	void Start () {
		instances++;
		if(instances > 1){
			Debug.Log("Warning: There are more than one MyTwitterManager at the level");
		} else{
		    MyInstance = this;
		}
		
		// Both services share these handlers, so the toast does not say which post succeeded or
		// failed.
		SA_Singleton<SPFacebook>.instance.addEventListener("post_succeeded", OnPost);
		SA_Singleton<SPFacebook>.instance.addEventListener("post_failed", OnPostFailed); 
		
		
		
		SA_Singleton<AndroidTwitterManager>.instance.addEventListener ("post_succeeded", OnPost);
		SA_Singleton<AndroidTwitterManager>.instance.addEventListener ("post_failed", OnPostFailed);
		

			// Twitter is initialised with the consumer key and secret before any PostTW call can
			// authenticate.
			SA_Singleton<AndroidTwitterManager>.instance.Init(
				TWITTER_CONSUMER_KEY, 
				TWITTER_CONSUMER_SECRET
				);
		
		SA_Singleton<SPFacebook>.instance.Init();
		
	}
	
	void OnPost() {
		
		AndroidToast.ShowToastNotification("Your score was posted", 1);
	}
	
	
	void OnPostFailed() {		
		AndroidToast.ShowToastNotification("Your score was not posted", 1);
	}
	
	
	
	void OnInit() {
		if(SA_Singleton<AndroidTwitterManager>.instance.IsAuthed) {
			OnAuth();
		}
	}
	

	void OnAuth() {
	}
	
	public void PostFB(int score){
		SA_Singleton<SPFacebook>.instance.PostWithAuthCheck(string.Empty, "http://bananarocks.example/", "Banana Rocks", 
                 "Look at my score", "I've rocked " + score, string.Empty, 
                 string.Empty, string.Empty, string.Empty);
	}
	
	public void PostTW(int score){
		SA_Singleton<AndroidTwitterManager>.instance.PostWithAuthCheck("Look at my score, I've rocked " + score + " http://bananarocks.example/");
	}
}
