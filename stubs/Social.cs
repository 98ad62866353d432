// Stand-ins for the Facebook and Twitter plug-ins and the rate-us dialog: not the services. A post
// signs in where needed and prints what is posted; the dialog stays open until the player answers.
using UnityEngine;

public class SPFacebook : SA_Singleton<SPFacebook>
{
	bool ready;

	public void Init() { ready = true; }

	public void PostWithAuthCheck(string toId, string link, string linkName, string caption, string description, string picture, string actionName, string actionLink, string reference)
	{
		if (!ready)
		{
			dispatch("post_failed");
			return;
		}
		Debug.Log("Facebook: " + link + " " + caption + " " + description);
		dispatch("post_succeeded");
	}
}

public class AndroidTwitterManager : SA_Singleton<AndroidTwitterManager>
{
	string key, secret;
	public bool IsAuthed;

	public void Init(string key, string secret)
	{
		this.key = key;
		this.secret = secret;
	}

	public void PostWithAuthCheck(string text)
	{
		if (key == null || secret == null)
		{
			dispatch("post_failed");
			return;
		}
		IsAuthed = true;
		Debug.Log("Twitter: " + text);
		dispatch("post_succeeded");
	}
}

public class AndroidRateUsPopUp : EventHandlers.EventDispatcher
{
	string url;

	public static AndroidRateUsPopUp Create(string title, string message, string url)
	{
		AndroidRateUsPopUp popup = new GameObject("RateUs").AddComponent<AndroidRateUsPopUp>();
		popup.url = url;
		Debug.Log("Dialog: " + title + " " + message + " [RATED, REMIND, DECLINED]");
		return popup;
	}

	/// <summary>The player's answer, from the example's "rate ANSWER"; the dialog closes.</summary>
	public void Answer(string answer)
	{
		gameObject.SetActive(false);
		if (answer == "RATED") Application.OpenURL(url);
		dispatch("complete", answer);
	}
}
