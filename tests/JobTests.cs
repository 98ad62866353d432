/*
 * Plays the game's scene through scripted commands and checks rounds, scoring, audio, menus, ads,
 * sign-in and sharing by reading the captured console log and the scene's objects. The constructor
 * points PlayerPrefs at a fresh temporary file, marks the ad service reachable, captures console
 * output and builds the scene, and Dispose undoes the first and third of these. Do splits a script
 * on semicolons and hands each command to Program.Do, WaitUntil advances time in 0.1-second steps
 * until a condition holds, and Count tallies a text in everything printed so far. Relaunch
 * rebuilds the scene while keeping the same prefs file, which is how the tests check what persists
 * across launches.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine's state is static, and each test builds its own scene.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test launches the example's scene and plays it with the example's commands, reading what it
/// prints and what the scene shows; a few set the public fields the scene sets, as the jobs name them.
/// </summary>
public class JobTests : IDisposable
{
	/// <summary>
	/// Holds all console output since the test began, so Count totals are cumulative over the whole
	/// test and every relaunch in it.
	/// </summary>
	readonly StringWriter printed = new StringWriter();
	/// <summary>
	/// Saved so Dispose can put the real console back after this test's redirection.
	/// </summary>
	readonly TextWriter console = Console.Out;

	public JobTests()
	{
		// xUnit makes a new class instance for each test, so each test starts from an empty prefs
		// file with no best score, mute setting or rating answer.
		PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs");
		// Ads load by default; the failed-load test sets this to false before it relaunches.
		Chartboost.CBBinding.reachable = true;
		// Redirected before Build so that output printed while the scene starts is counted too.
		Console.SetOut(printed);
		// False selects mouse and keyboard input; Relaunch(true) rebuilds the scene for touch
		// input.
		Program.Build(false);
	}

	public void Dispose()
	{
		Console.SetOut(console);
		// Removes this test's saved values from the temp folder.
		File.Delete(PlayerPrefs.FilePath);
	}

	static PlayerManager Player { get { return PlayerManager.Instance; } }
	static GUIManager Gui { get { return GUIManager.Instance; } }
	static ScoreManager Score { get { return ScoreManager.Instance; } }
	/// <summary>
	/// Number of counter marks currently shown, that is, notes collected toward the next solo.
	/// </summary>
	static int Lit { get { return Player.notesSc.Count(mark => mark.gameObject.activeSelf); } }
	/// <summary>
	/// Reads the on-screen score, so the text must hold a plain integer or Parse throws.
	/// </summary>
	static int Shown { get { return int.Parse(Score.ScoreText.text); } }
	/// <summary>
	/// The tests treat index 0 as the solo track, unmuted only during godmode, and index 1 as the
	/// normal track.
	/// </summary>
	static AudioSource[] Music { get { return BackMusic.Instance.GetComponents<AudioSource>(); } }
	/// <summary>
	/// Parked obstacles sit at x 12, so this gives the first one that has left the park, or null
	/// when none has.
	/// </summary>
	static Transform Moving { get { return ObstacleManager.Instance.Obstacles.FirstOrDefault(o => o.position.x < 12); } }
	/// <summary>
	/// Splitting on the text leaves one more piece than there are matches; for example, a log
	/// holding "Sound: jump" twice splits into 3 pieces and gives 2.
	/// </summary>
	int Count(string text) { return printed.ToString().Split(text).Length - 1; }

	void Do(string commands)
	{
		// Commands run in order, and each one finishes before the next begins.
		foreach (string command in commands.Split(';')) Program.Do(command);
	}

	/// <summary>The player closes the game and starts it again.</summary>
	void Relaunch(bool touch = false)
	{
		// PlayerPrefs.FilePath stays set, so the rebuilt scene reads the values the previous
		// launch saved.
		Application.Quit();
		Program.Build(touch);
	}

	bool WaitUntil(Func<bool> condition, float seconds)
	{
		// Each step waits 0.1 s, so a limit of 2 allows about 20 steps; the final check also
		// covers the state after the last wait.
		for (float waited = 0; waited < seconds && !condition(); waited += 0.1f) Do("wait 0.1");
		return condition();
	}

	void Die()
	{
		// Kills the player directly, then waits 2.1 s, the time the tests allow for the death menu
		// to slide in to y 0.
		Player.SawDeath();
		Do("wait 2.1");
	}

	/// <summary>
	/// The menu sits at y 0 when shown and y 10 when hidden; the slide takes about 2 s, and control
	/// stays off until it ends.
	/// </summary>
	[Fact]
	public void TitleMenuShowsTheBestAndStartBeginsTheRound()
	{
		Assert.Equal(0, Gui.Menu.position.y);
		Assert.True(Score.HighText.gameObject.activeSelf);
		Do("click Start; wait 1");
		Assert.InRange(Gui.Menu.position.y, 1, 9);
		Assert.False(Gui.GetGame());
		Do("wait 1.1");
		Assert.Equal(10, Gui.Menu.position.y);
		Assert.True(Gui.GetGame());
		Assert.True(Gui.Pause.gameObject.activeSelf);
		Assert.False(Score.HighText.gameObject.activeSelf);
		Assert.True(WaitUntil(() => NoteManager.Instance.Notes.Any(n => n.position.x < 12), 1.1f));
		Assert.True(Shown > 0);
		Assert.NotEqual(0, BackgroundManager.Instance.Buildings.mainTextureOffset.x);
	}

	/// <summary>
	/// A click 0.5 s into the start slide must leave the sound on and the sound_off button showing.
	/// </summary>
	[Fact]
	public void PressesDuringAMenuSlideDoNothing()
	{
		Do("click Start; wait 0.5; click sound_off");
		Assert.False(Music[1].mute);
		Assert.True(Program.Named("sound_off").gameObject.activeSelf);
	}

	/// <summary>
	/// The 2.5 s wait lets the 2-second menu slide finish, so the click reaches the player.
	/// </summary>
	[Fact]
	public void ClickJumpsAndThePlayerLands()
	{
		Do("click Start; wait 2.5; click; wait 0.3");
		Assert.False(Player.IsOnGround());
		Assert.True(Player.transform.position.y > -1.5f);
		Assert.True(WaitUntil(() => Player.IsOnGround(), 2));
		Assert.Equal(1, Count("Sound: jump"));
	}

	/// <summary>
	/// The first click lands on the title menu and is ignored; of the three clicks in the round,
	/// the ground jump and one air jump play a sound and the third does not, and landing allows a
	/// jump again.
	/// </summary>
	[Fact]
	public void OneJumpInTheAirUntilThePlayerLandsAndNoneInAMenu()
	{
		Do("click; click Start; wait 2.5; click; wait 0.3; click; wait 0.2; click");
		Assert.Equal(2, Count("Sound: jump"));
		Assert.True(WaitUntil(() => Player.IsOnGround(), 4));
		Do("click");
		Assert.Equal(3, Count("Sound: jump"));
	}

	/// <summary>
	/// The test shows collider 0 enabled only while sliding and collider 1 otherwise; the slide
	/// ends between 1.1 and 1.2 s, and Space in the air leaves collider 0 off.
	/// </summary>
	[Fact]
	public void SpaceSlidesOnTheGroundOnly()
	{
		BoxCollider2D[] boxes = Player.GetComponents<BoxCollider2D>();
		Do("click Start; wait 2.5; key Space");
		Assert.True(boxes[0].enabled);
		Assert.False(boxes[1].enabled);
		Assert.Equal(1, Count("Effect: smoke"));
		Assert.Equal(1, Count("Sound: slice"));
		Do("wait 1.1");
		Assert.True(boxes[0].enabled);
		Do("wait 0.1");
		Assert.False(boxes[0].enabled);
		Assert.True(boxes[1].enabled);
		Do("click; wait 0.1; key Space");
		Assert.False(boxes[0].enabled);
	}

	/// <summary>
	/// Two notes start a one-second solo, and obstacles every 100 s stay out of the way; the first
	/// note adds roughly 50 to the score.
	/// </summary>
	[Fact]
	public void NotesLightTheCounterAndStartTheSolo()
	{
		Player.MustNotesPickuped = 2;
		Player.GodModeTime = 1;
		ObstacleManager.Instance.TimeFrom = ObstacleManager.Instance.TimeTo = 100;
		Do("click Start");
		Assert.True(WaitUntil(() => Lit == 1, 5));
		Assert.Equal(1, Count("Sound: getNote"));
		Do("wait 0.02");
		Assert.InRange(Shown, 50, 60);
		Assert.True(WaitUntil(() => Player.godmode, 3));
		Assert.False(Music[0].mute);
		Assert.True(Music[1].mute);
		Assert.True(Player.bar.activeSelf);
		Assert.True(WaitUntil(() => !Player.godmode, 1.1f));
		Assert.False(Music[1].mute);
		Assert.True(Music[0].mute);
		Assert.Equal(0, Lit);
		Assert.False(Player.bar.activeSelf);
	}

	/// <summary>
	/// With one note needed, the solo starts on the first note, and a second note fills the bar to
	/// about 1; a hit halves it to about 0.5 and shifts it toward red without ending the round.
	/// </summary>
	[Fact]
	public void SoloTimeGrowsWithNotesUpToItsLengthAndHitsCutIt()
	{
		Player.MustNotesPickuped = 1;
		Player.NoteTimeUp = 5;
		ObstacleManager.Instance.TimeFrom = ObstacleManager.Instance.TimeTo = 100;
		Do("click Start");
		Assert.True(WaitUntil(() => Player.godmode, 5));
		Assert.True(WaitUntil(() => Count("Sound: getNote") == 2, 3));
		Do("wait 0.02");
		Assert.InRange(Player.barr.transform.localScale.x, 0.98f, 1);
		Player.ObstacleDeath();
		Do("wait 0.02");
		Assert.InRange(Player.barr.transform.localScale.x, 0.48f, 0.5f);
		Assert.True(Player.barr.material.color.g < 0.5f);
		Assert.True(Gui.GetGame());
		Assert.Equal(1, Count("Sound: outNote"));
		Assert.Equal(1, Count("Effect: trap effect"));
	}

	/// <summary>
	/// With a 0.1 s interval, none moves by 4.9 s but one does by 5.2 s, so the countdown holds the
	/// first obstacle back.
	/// </summary>
	[Fact]
	public void ObstaclesWaitForTheCountdownThenComeOneAtATimeAndSpeedUp()
	{
		ObstacleManager.Instance.TimeFrom = ObstacleManager.Instance.TimeTo = 0.1f;
		Do("click Start; wait 4.9");
		Assert.Null(Moving);
		Do("wait 0.3");
		Assert.NotNull(Moving);
		// The interval is raised so that a second obstacle cannot start before the single-obstacle
		// check.
		ObstacleManager.Instance.TimeFrom = ObstacleManager.Instance.TimeTo = 1;
		Assert.True(WaitUntil(() => Moving.position.x < -1, 3));
		Transform obstacle = Moving;
		Assert.Single(ObstacleManager.Instance.Obstacles, o => o.position.x < 12);
		if (obstacle.name == "Trap") Assert.Equal(-3, obstacle.position.y);
		else Assert.Equal(1, obstacle.GetComponent<Animator>().speed);
		// A jump clears the low Trap, a slide passes under the others; the return wall recycles it.
		Do(obstacle.name == "Trap" ? "click" : "key Space");
		Assert.True(WaitUntil(() => obstacle.position.x == 12, 2));
		Assert.True(Gui.GetGame());
		Do("wait 0.5");
		// The speed reads 10 once the first obstacle is passed, and a parked non-Trap obstacle has
		// its animation stopped.
		Assert.Equal(10, ObstacleManager.Instance.Speed);
		if (obstacle.name != "Trap") Assert.Equal(0, obstacle.GetComponent<Animator>().speed);
	}

	/// <summary>
	/// Outside a solo the first obstacle kills within 10 s, with the knife sound marking it, and
	/// every obstacle and note is parked at x 12 at once.
	/// </summary>
	[Fact]
	public void AnObstacleKillsOutsideASolo()
	{
		Do("click Start");
		Assert.True(WaitUntil(() => Count("Sound: knife") == 1, 10));
		Assert.False(Gui.GetGame());
		Assert.All(ObstacleManager.Instance.Obstacles, o => Assert.Equal(12, o.position.x));
		Assert.All(NoteManager.Instance.Notes, n => Assert.Equal(12, n.position.x));
		Do("wait 2.1");
		Assert.Equal(0, Gui.MenuDeath.position.y);
		// Animator parameters are read by name as objects, hence the cast.
		Assert.True((bool)Player.GetComponent<Animator>().parameters["ObstacleDeath"]);
	}

	[Fact]
	public void SawDeathAndTrapDeathEndTheRoundWithTheirAnimation()
	{
		Do("click Start; wait 2.5");
		Die();
		Assert.Equal(0, Gui.MenuDeath.position.y);
		Assert.True((bool)Player.GetComponent<Animator>().parameters["SawDeath"]);
		Assert.Equal(1, Count("Sound: saw"));
		Do("click Redo; wait 2.5");
		Player.TrapDeath();
		Do("wait 2.1");
		Assert.Equal(0, Gui.MenuDeath.position.y);
		Assert.True((bool)Player.GetComponent<Animator>().parameters["TrapDeath"]);
	}

	/// <summary>
	/// A score under 30 after Redo shows the score restarting, alongside the counter showing no
	/// notes.
	/// </summary>
	[Fact]
	public void RedoStartsANewRoundFromZeroNotes()
	{
		Do("click Start");
		Assert.True(WaitUntil(() => Lit == 1, 5));
		Die();
		Do("click Redo; wait 2.1");
		Assert.True(Gui.GetGame());
		Assert.Equal(10, Gui.MenuDeath.position.y);
		Assert.Equal(0, Lit);
		Assert.True(Shown < 30);
	}

	/// <summary>
	/// Both pause routes run in one round; the score and notes stay frozen for 3 s, and resuming
	/// does not replay the start animation.
	/// </summary>
	[Fact]
	public void PauseButtonAndEscapeStopTheRoundAndStartResumesIt()
	{
		Do("click Start; wait 3.5");
		foreach (string pause in new[] { "click Pause", "key Escape" })
		{
			Do(pause);
			int score = Shown;
			float note = NoteManager.Instance.Notes[0].position.x;
			Do("wait 3");
			Assert.Equal(0, Gui.Menu.position.y);
			Assert.False(Gui.GetGame());
			Assert.Equal(score, Shown);
			Assert.Equal(note, NoteManager.Instance.Notes[0].position.x);
			int restarts = Count("Animation: Start");
			Do("click Start; wait 2.1");
			Assert.True(Gui.GetGame());
			Assert.True(Shown > score);
			Assert.Equal(restarts, Count("Animation: Start"));
		}
	}

	/// <summary>
	/// The mute choice survives a relaunch; sound_on restores the normal track, but during a paused
	/// solo it restores the solo track.
	/// </summary>
	[Fact]
	public void MuteIsKeptAcrossLaunchesAndSoundOnBringsBackTheRightTrack()
	{
		Do("click sound_off");
		Assert.True(Music.All(track => track.mute));
		Assert.True(Player.audio.mute);
		Relaunch();
		Assert.True(Music.All(track => track.mute));
		Assert.True(Program.Named("sound_on").gameObject.activeSelf);
		Assert.False(Program.Named("sound_off").gameObject.activeSelf);
		Do("click sound_on");
		Assert.False(Music[1].mute);
		Assert.False(Player.audio.mute);
		Player.MustNotesPickuped = 1;
		Do("click Start");
		Assert.True(WaitUntil(() => Player.godmode, 5));
		Do("click Pause; wait 2.1; click sound_off; click sound_on");
		Assert.False(Music[0].mute);
		Assert.True(Music[1].mute);
	}

	/// <summary>
	/// The ground stays at offset 0 on the title menu while the clouds move; after resuming, the
	/// 2.2 s wait minus the 2-second slide leaves about 0.2 s of scrolling, hence the small range.
	/// </summary>
	[Fact]
	public void CloudsAlwaysDriftAndTheGroundScrollsOnlyInARound()
	{
		Material clouds = BackgroundManager.Instance.Clouds, buildings = BackgroundManager.Instance.Buildings;
		Do("wait 1");
		Assert.NotEqual(0, clouds.mainTextureOffset.x);
		Assert.Equal(0, buildings.mainTextureOffset.x);
		Do("click Start; wait 3; click Pause");
		float stopped = buildings.mainTextureOffset.x, cloud = clouds.mainTextureOffset.x;
		Assert.NotEqual(0, stopped);
		Do("wait 2");
		Assert.Equal(stopped, buildings.mainTextureOffset.x);
		Assert.NotEqual(cloud, clouds.mainTextureOffset.x);
		Do("click Start; wait 2.2");
		Assert.True(Gui.GetGame());
		Assert.InRange(buildings.mainTextureOffset.x - stopped, 0.001f, 0.05f);
	}

	/// <summary>
	/// The best is saved when a round ends with a new high, and a lower later round leaves it as it
	/// was.
	/// </summary>
	[Fact]
	public void TheBestScoreIsTheBestRoundAndIsKeptAcrossLaunches()
	{
		Do("click Start");
		Assert.True(WaitUntil(() => Count("Sound: knife") == 1, 10));
		Assert.True(Count("Sound: getNote") > 0);
		int best = Score.GetScoreHigh();
		Assert.True(best > 0);
		Assert.Equal(Shown, best);
		Assert.Equal(best.ToString(), Score.HighText.text);
		Relaunch();
		Assert.Equal(best.ToString(), Score.HighText.text);
		Do("click Start; wait 2.5");
		Die();
		Assert.True(Shown < best);
		Assert.Equal(best, Score.GetScoreHigh());
	}

	/// <summary>
	/// Exit also stops the engine, as Engine.Running shows.
	/// </summary>
	[Fact]
	public void NoAddOpensTheStoreAndExitQuits()
	{
		Do("click no_add");
		Assert.Equal(1, Count("Open market://details?id=com.example.bananarocks\n"));
		Do("click Exit");
		Assert.Equal(1, Count("Quit"));
		Assert.False(Engine.Running);
	}

	/// <summary>
	/// A tap on empty screen does not jump, but upward and downward swipes jump and slide.
	/// </summary>
	[Fact]
	public void TouchTapsPressButtonsAndSwipesJumpAndSlide()
	{
		Relaunch(true);
		Do("tap Start; wait 2.5; tap");
		Assert.True(Gui.GetGame());
		Assert.Equal(0, Count("Sound: jump"));
		Do("swipe up");
		Assert.Equal(1, Count("Sound: jump"));
		Assert.True(WaitUntil(() => Player.IsOnGround(), 2));
		Do("swipe down");
		Assert.Equal(1, Count("Sound: slice"));
	}

	/// <summary>
	/// The player's all-time global score on the game's leaderboard, as the Google Play manager
	/// singleton holds it.
	/// </summary>
	GPScore Online { get { return SA_Singleton<GooglePlayManager>.instance.GetLeaderBoard("YOUR_LEADERBOARD_ID").GetCurrentPlayerScore(GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL); } }

	/// <summary>
	/// "online" sets the score the service reports at sign-in; signing in hides the gps button and
	/// shows the leaderboard button.
	/// </summary>
	[Fact]
	public void SigningInWithAHigherOnlineBestMakesItTheBest()
	{
		Do("online 500; click gps");
		Assert.False(Program.Named("gps").gameObject.activeSelf);
		Assert.True(Program.Named("LB").gameObject.activeSelf);
		Assert.Equal(500, Score.GetScoreHigh());
		Assert.Equal("500", Score.HighText.text);
		Do("click LB");
		Assert.Equal(1, Count("board Leaderboard, your best 500"));
	}

	[Fact]
	public void SigningInWithALowerOnlineBestSubmitsTheLocalOneAndLaterBestsFollow()
	{
		Do("click Start; wait 2.5");
		Die();
		// A score of 0 shows nothing is submitted before signing in.
		Assert.Equal(0, Online.score);
		Relaunch();
		// The local best from the earlier round beats the online 5, so sign-in submits it, and the
		// later new best follows.
		Do("online 5; click gps");
		Assert.Equal(Score.GetScoreHigh(), Online.score);
		Do("click Start; wait 6");
		Die();
		Assert.Equal(Score.GetScoreHigh(), Online.score);
	}

	/// <summary>
	/// Both networks post the best score taken from the service, each with a confirmation toast.
	/// </summary>
	[Fact]
	public void SharingPostsTheBestScore()
	{
		Do("online 500; click gps; click Twitter; click Facebook");
		Assert.Equal(1, Count("Twitter: Look at my score, I've rocked 500"));
		Assert.Equal(1, Count("Facebook: http://bananarocks.example/ Look at my score I've rocked 500"));
		Assert.Equal(2, Count("Toast: Your score was posted"));
	}

	/// <summary>
	/// With the scene's MustDieToAd, the first two deaths show no interstitial and the third shows
	/// one.
	/// </summary>
	[Fact]
	public void EveryMustDieToAdThDeathShowsAnInterstitial()
	{
		Do("click Start; wait 2.5");
		Die();
		Do("click Redo; wait 2.5");
		Die();
		Assert.Equal(0, Count("Ad: interstitial shown"));
		Do("click Redo; wait 2.5");
		Die();
		Assert.Equal(1, Count("Ad: interstitial shown"));
	}

	[Fact]
	public void AdsThatFailedToLoadAreTriedAgainLater()
	{
		// The ad service is unreachable from launch, so neither More Apps nor a full run of deaths
		// shows an ad.
		Chartboost.CBBinding.reachable = false;
		Relaunch();
		Do("click MoreApps; click Start; wait 2.5");
		for (int death = 0; death < Player.MustDieToAd; death++)
		{
			Die();
			Do("click Redo; wait 2.5");
		}
		Assert.Equal(0, Count("Ad: "));
		// "ads on" makes the service reachable again, and the test allows 4 s for the ads to
		// reload before it opens More Apps and counts deaths a second time.
		Do("ads on; wait 4; click Pause; wait 2.1; click MoreApps; click Start; wait 2.1");
		Assert.Equal(1, Count("Ad: more apps shown"));
		for (int death = 0; death < Player.MustDieToAd; death++)
		{
			Die();
			Do("click Redo; wait 2.5");
		}
		Assert.Equal(1, Count("Ad: interstitial shown"));
	}

	/// <summary>
	/// The dialog appears on the first death of a launch; REMIND stops it for the rest of that
	/// launch only, and DECLINED stops it on later launches too.
	/// </summary>
	[Fact]
	public void RateUsAsksOnceALaunchUntilRatedOrDeclined()
	{
		Do("click Start; wait 2.5");
		Die();
		Assert.Equal(1, Count("Dialog: Feedback!"));
		Do("rate REMIND; click Redo; wait 2.5");
		Die();
		Assert.Equal(1, Count("Dialog: Feedback!"));
		Relaunch();
		Do("click Start; wait 2.5");
		Die();
		Assert.Equal(2, Count("Dialog: Feedback!"));
		Do("rate DECLINED");
		Relaunch();
		Do("click Start; wait 2.5");
		Die();
		Assert.Equal(2, Count("Dialog: Feedback!"));
	}
}
