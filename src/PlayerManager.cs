/*
 * Runs the player character in a runner game: jumping and double jumping, sliding, three kinds of
 * death, note collection and a timed invincible mode, plus caching and showing Chartboost
 * interstitial and more-apps ads. PlayerJump and PlayerSlide only act while GUIManager reports a
 * running game, and collisions with objects tagged Road keep OnGround and SecondJump in step.
 * Collecting MustNotesPickuped notes starts GodModeTimer, which shares the time field with
 * NotePickedUp and the death handlers, so pickups lengthen the mode and hits shorten it. Outside
 * that mode, a death stops the obstacle, note and score managers, counts toward an ad and may open
 * a rating prompt.
 */
using UnityEngine;
using System.Collections;
using EventHandlers;
using Chartboost;

public class PlayerManager : MonoBehaviour {

	public Sprite[] guitars;
	public SpriteRenderer changeGuitar;

	/// <summary>
	/// Counts deaths outside god mode since the last ShowAd call.
	/// </summary>
	private int deaths = 0;
	/// <summary>
	/// True only between a cache success and the next show or load failure, so an interstitial is
	/// never shown uncached.
	/// </summary>
	private bool CanShowAd = false;
	private bool MoreApps = false;

	private static PlayerManager MyInstance = null;

	/// <summary>
	/// Finds a PlayerManager in the scene on first read if Start has not set one yet.
	/// </summary>
	public static PlayerManager Instance {
		get {

			if(MyInstance == null) {
				
				MyInstance = FindObjectOfType(typeof(PlayerManager)) as PlayerManager;
			
			}

			return MyInstance;

		}
	}

	private string androidAppId = "ANDROID_APP_ID";
	private string androidSignature = "ANDROID_APP_SIGNATURE";
	private string iosAppId = "IOS_APP_ID";
	private string iosAppSignature = "IOS_APP_SIGNATURE";
	
	public Transform Player;
	public float JumpPower;
	private bool OnGround;
	private bool SecondJump;

	private Animator anim;

	public AudioClip jump;
	public AudioClip slice;
	public AudioClip knife;
	public AudioClip saw;
	public AudioClip getNote;
	public AudioClip outNote;

	public int MustDieToAd = 3;
	public Transform noteSc;
	public Transform[] notesSc;
	public Transform notesHide;
	public Transform notesShow;
	public GameObject bar;
	public SpriteRenderer barr;

	private int NotesPickuped;
	public int MustNotesPickuped;

	/// <summary>
	/// Static, so it counts every PlayerManager that has started and is never lowered; only the
	/// first one becomes MyInstance.
	/// </summary>
	private static int instances = 0;

	public int NoteScoreInc;
	public float GodModeTime;
	public bool godmode = false;
	public float NoteTimeUp = 2;
	public float ObstacleTimeDown = 5;
	private float time;
	private bool pause = false;
	public bool muteb = false;
	private bool firstPlay = true;

	private BoxCollider2D[] boxs;
	private BoxCollider2D box;

	public ParticleSystem deffTrapFX;
	public Transform stupid;

	private bool sliding = false;
	public ParticleSystem smoke;
	
	private bool rateUs = true;
	
	/// <summary>
	/// Handlers are subscribed before the cache requests so a cache that completes is reported to
	/// AdLoaded and the more-apps handler.
	/// </summary>
	void OnEnable() {

		Chartboost.CBBinding.init (androidAppId,androidSignature);
		
		CBManager.didCacheInterstitialEvent += AdLoaded;
		CBManager.didFailToLoadInterstitialEvent += AdFailedLoaded;
		CBManager.didCloseInterstitialEvent += AdClosed;
		
		CBManager.didCloseMoreAppsEvent += CBManager_didCloseMoreAppsEvent;
		CBManager.didFailToLoadMoreAppsEvent += CBManager_didFailToLoadMoreAppsEvent;
		CBManager.didCacheMoreAppsEvent += CBManager_didCacheMoreAppsEvent;
		
		CBBinding.cacheInterstitial();
		CBBinding.cacheMoreApps();
		
	}
	
	void Awake() {
		
		anim = GetComponent<Animator>();
		
	}

	// Use this for initialization
	void Start () {
		
		instances += 1;

		if(instances > 1) {

			Debug.Log("Warning: There are more than one PlayerManager at the level");

		} else {

			MyInstance = this;

		}

		boxs = GetComponents<BoxCollider2D>();
		// Needs at least two BoxCollider2D components: index 1 is the normal collider and index 0
		// the slide collider that SlideTimer swaps in.
		box = boxs[1];

		noteSc.gameObject.SetActive(false);

		NotesPickuped = 0;
		
		OnGround = false;
		SecondJump = false;
		godmode = false;

		// The int overload of Random.Range excludes its maximum, so any index from 0 to Length - 1
		// can be picked.
		changeGuitar.sprite = guitars[Random.Range(0, guitars.Length)];
	}

	/// <summary>
	/// A failed interstitial load is retried after 5 seconds; RetryMoreApps waits 20 seconds for
	/// the more-apps cache.
	/// </summary>
	IEnumerator RetryInterstitial() {
		
		yield return new WaitForSeconds(5);
		
		CBBinding.cacheInterstitial();
		
	}
	
	IEnumerator RetryMoreApps() {
		
		yield return new WaitForSeconds(20);
		
		CBBinding.cacheMoreApps();
		
	}

	void CBManager_didCacheMoreAppsEvent ()
	{
		MoreApps = true;
	}
	

	void CBManager_didFailToLoadMoreAppsEvent (CBManager.CBImpressionError error)
	{
		MoreApps = false;
		StartCoroutine(RetryMoreApps());
	}

	void CBManager_didCloseMoreAppsEvent ()
	{
		MoreApps = false;
		CBBinding.cacheMoreApps();
	}

	/// <summary>
	/// Does nothing until a cache has succeeded; clearing the flag first blocks a second show
	/// before the close handler caches again.
	/// </summary>
	public void ShowMoreApps() {
		if(MoreApps) {
			MoreApps = false;
			CBBinding.showMoreApps();
		}
	}

	private void AdClosed(string other) {
		
		CBBinding.cacheInterstitial();
		
	}	

	private void OnRatePopUpClose(CEvent e) {
		
		(e.dispatcher as AndroidRateUsPopUp).removeEventListener ("complete", OnRatePopUpClose);
		
		var ButtonPressed = e.data.ToString();
		
		// Only these two results store Rate = 1, which stops later prompts across launches; any
		// other result leaves the prompt eligible again once a new component has rateUs true.
		if(ButtonPressed == "RATED" || ButtonPressed == "DECLINED") {
			PlayerPrefs.SetInt ("Rate", 1);
		}
		
	}

	private void AdLoaded(string other) {
		
		CanShowAd = true;
		
	}

	private void AdFailedLoaded(string other, CBManager.CBImpressionError error) {
		
		CanShowAd = false;
		StartCoroutine(RetryInterstitial());
		
	}

	private void ShowAd() {

		deaths = 0;

		if(CanShowAd) {
			
			CanShowAd = false;	
			
			CBBinding.showInterstitial();
			
		}
	}
	
	void Update() {

		if(!sliding && !pause) {

			// Feeds vertical speed to the animator; skipped while sliding or paused.
			anim.SetFloat("UpSpeed", Player.rigidbody2D.velocity.y);

		}

	}

	public void PlayerJump() {

		// Jumping from the ground leaves SecondJump false, so after OnCollisionExit2D clears
		// OnGround one more press in the air sets it and further presses do nothing until a Road
		// collision resets it.
		if(OnGround || !SecondJump) {

			if(GUIManager.Instance.GetGame() && !sliding) {

				Player.rigidbody2D.AddForce(Vector2.up * JumpPower);

				if(!OnGround) {

					SecondJump = true;

				}

				audio.PlayOneShot(jump);

			}

		} 
	}	

	public void SawDeath() {

		// In god mode a hit only costs time; with time 3 and ObstacleTimeDown 5 it becomes -2, and
		// GodModeTimer ends on its next check.
		if(godmode) {

			audio.PlayOneShot(outNote);

			deffTrapFX.Play();

			time -= ObstacleTimeDown;

		} else {

			smoke.Stop();

			audio.PlayOneShot(saw);

			HideNotes();
			
			anim.SetBool("SawDeath", true);

			GUIManager.Instance.ShowMenu(GUIManager.Instance.MenuDeath);

			ObstacleManager.Instance.DisActiveAll();

			NoteManager.Instance.DisActiveAll();

			ScoreManager.Instance.Stop();

			deaths++;

			// ShowAd resets deaths to 0 even when no interstitial is cached, so the count
			// restarts every MustDieToAd deaths.
			if(deaths == MustDieToAd) {
				ShowAd();
			}

			// The prompt opens at most once per component, and only while no choice has been saved
			// under Rate.
			if(rateUs && PlayerPrefs.GetInt ("Rate", 0) == 0) {

				AndroidRateUsPopUp popup = AndroidRateUsPopUp.Create("Feedback!","If You like Banana RockStar, please rate us!","market://details?id=com.example.bananarocksfree");

				popup.addEventListener ("complete", OnRatePopUpClose);

				rateUs = false;

			}

		}
	}	

	/// <summary>
	/// Same flow as SawDeath but hides noteSc directly and sets the TrapDeath animator bool.
	/// </summary>
	public void TrapDeath() {

		if(godmode) {

			audio.PlayOneShot(outNote);

			deffTrapFX.Play();

			time -= ObstacleTimeDown;

		} else {

			smoke.Stop();

			audio.PlayOneShot(saw);
			
			noteSc.gameObject.SetActive(false);
			
			anim.SetBool("TrapDeath", true);

			GUIManager.Instance.ShowMenu(GUIManager.Instance.MenuDeath);

			ObstacleManager.Instance.DisActiveAll();

			NoteManager.Instance.DisActiveAll();

			ScoreManager.Instance.Stop();

			deaths++;

		if(deaths == MustDieToAd) {
			ShowAd();
		}

			if(rateUs && PlayerPrefs.GetInt ("Rate", 0) == 0) {
				
				AndroidRateUsPopUp popup = AndroidRateUsPopUp.Create("Feedback!","If You like Banana RockStar, please rate us!","market://details?id=com.example.bananarocksfree");
				
				popup.addEventListener ("complete", OnRatePopUpClose);
				
				rateUs = false;
				
			}

		}
	}	

	/// <summary>
	/// Same flow as SawDeath but plays the knife clip and fires a trigger rather than a bool.
	/// </summary>
	public void ObstacleDeath() {

		if(godmode) {

			audio.PlayOneShot(outNote);

			deffTrapFX.Play();

			time -= ObstacleTimeDown;

		} else {

			smoke.Stop();

			audio.PlayOneShot(knife);

			HideNotes();
			
			anim.SetTrigger("ObstacleDeath");

			GUIManager.Instance.ShowMenu(GUIManager.Instance.MenuDeath);

			ObstacleManager.Instance.DisActiveAll();
			
			NoteManager.Instance.DisActiveAll();

			ScoreManager.Instance.Stop();

			deaths++;

			if(deaths == MustDieToAd) {
				ShowAd();
			}

			if(rateUs && PlayerPrefs.GetInt ("Rate", 0) == 0) {
				
				AndroidRateUsPopUp popup = AndroidRateUsPopUp.Create("Feedback!","If You like Banana RockStar, please rate us!","market://details?id=com.example.bananarocksfree");
				
				popup.addEventListener ("complete", OnRatePopUpClose);
				
				rateUs = false;
				
			}

		}
	}

	public void HideNotes() {

		noteSc.gameObject.SetActive(false);

	}

	public void ShowNotes() {
		
		noteSc.gameObject.SetActive(true);
		
	}

	public void ShowBar() {
	
	}

	public void HideBar() {
	
	}

	void OnCollisionEnter2D(Collision2D coll) {
		
		if (coll.gameObject.CompareTag("Road")) {
			
			OnGround = true;
			SecondJump = false;

			anim.SetBool("Jump", !OnGround);
		}
	}

	void OnCollisionExit2D(Collision2D coll) {
		
		if (coll.gameObject.CompareTag("Road")) {
			
			OnGround = false;
			
			anim.SetBool("Jump", !OnGround);
		}
	}

	public bool IsOnGround() {
		
		return OnGround;
	}

	public void Pause() {

		pause = true;

		anim.enabled = false;

		HideNotes();

	}
	
	public void RePlay() {

		pause = false;

		// Note icons stay hidden in god mode, where GodModeTimer shows the bar instead.
		if(!godmode) {

		ShowNotes();

		}
			

		anim.enabled = true;

		// Unlike Play, RePlay also fires the Start trigger to restart the animation.
		anim.SetTrigger("Start");

		if(firstPlay) {

			stupid.gameObject.SetActive(false);

			firstPlay = false;

		}

	}

	public void Play() {
		
		pause = false;

		if(!godmode) {
			ShowNotes();
			
		}

		anim.enabled = true;

		if(firstPlay) {
			
			stupid.gameObject.SetActive(false);
			
			firstPlay = false;
			
		}

	}

	/// <summary>
	/// Clears the pickup count and icons, then pauses, which also hides the note panel.
	/// </summary>
	public void Stop() {

		NotesPickuped = 0;

		ResetNotes();

		Pause();

	}

	IEnumerator GodModeTimer() {
		
		BackMusic.Instance.PlaySolo();
		
		noteSc.gameObject.SetActive(false);
		
		bar.gameObject.SetActive(true);
		
		time = GodModeTime;
		
		// At the start this x works out to 1.05, but it reaches the transform only after the loop
		// has recomputed it.
		Vector3 godBarScale = new Vector3((100 / GodModeTime) * time * 0.0105f, 1, 1);
		
		while(time > 0) {
			
			// While paused, time is not lowered, so the mode freezes; yield return 0 waits one
			// frame.
			if(!pause) {

			// Scale is the fraction of time left, so a 10 second mode with 5 seconds left gives
			// 0.5; the colour fades from yellow at full time to red near zero.
			godBarScale.x = (1 / GodModeTime) * time;
			
			time -= Time.deltaTime;
				
			barr.transform.localScale = godBarScale;
			
			barr.material.color = Color.Lerp(Color.red, Color.yellow, ((100 / GodModeTime) * time) * 0.01f);
			
			}
			yield return 0;
		}
		
		// Ending the mode clears the pickup count and icons, so the next god mode needs a full set
		// again.
		godmode = false;
		
		bar.gameObject.SetActive(false);
		
		NotesPickuped = 0;
		
		anim.SetBool("GodMode", false);
		
		ResetNotes();

		noteSc.gameObject.SetActive(true);
		
		BackMusic.Instance.StopSolo();
		
	}

	public void ResetNotes() {

		foreach (Transform NS in notesSc) {

			NS.gameObject.SetActive(false);

		}

	}

	public void PlayerSlide() {

		// The !sliding check means only one SlideTimer runs at a time, so the collider swap cannot
		// overlap.
		if(GUIManager.Instance.GetGame() && OnGround && !sliding) {

		sliding = true;

		anim.SetTrigger("pidkat");

		// This is started by name. Renaming SlideTimer breaks the slide without a compile error.
		StartCoroutine("SlideTimer");

		smoke.Play();

		audio.PlayOneShot(slice);

		}

	}

	IEnumerator SlideTimer() {
		
		// Swaps to the slide collider for 1.13 seconds of unpaused frames; if paused when this
		// starts, the wait is skipped and the normal collider comes back at once.
		box.enabled = false;

		boxs[0].enabled = true;	

		float time = 1.13F;
		
		if(!pause) {
		
		while(time > 0) {
			
			time -= Time.deltaTime;
			
			yield return 0;
			
		}
		
		yield return 0;

		}

		box.enabled = true;

		boxs[0].enabled = false;

		sliding = false;
		
	}


	public void NotePickedUp() {
		
		ScoreManager.Instance.IncScore(NoteScoreInc);
		audio.PlayOneShot(getNote);

		if(godmode) {

			// Pickups extend the mode but never past GodModeTime: with a cap of 10, 9 seconds left
			// plus 2 gives 10.
			time += NoteTimeUp;

			if(time > GodModeTime) {
				time = GodModeTime;
			}

		} else {

			NotesPickuped++;
			// Lights the icon for this pickup, so notesSc needs at least MustNotesPickuped
			// entries.
			notesSc[NotesPickuped - 1].gameObject.SetActive(true);
			
			if(NotesPickuped == MustNotesPickuped) {

				changeGuitar.sprite = guitars[Random.Range(0, guitars.Length)];

				// The coroutine runs up to its first yield here, so time is already reset to
				// GodModeTime when godmode becomes true.
				StartCoroutine(GodModeTimer());
			
				anim.SetBool("GodMode", true);
				anim.SetTrigger("GodModeTrigger");

				godmode = true;

			}
			
		}
	}
}
