using UnityEngine;

/// <summary>
/// This class controls the mute state and the music of the game.
/// </summary>
public class BackMusic : MonoBehaviour
{
    public Transform son;
    public Transform soff;
    
    private bool muted;
    
    private AudioSource Solo;
    private AudioSource MainTheme;
    private static int instances = 0;
    public AudioSource Player;

    private static BackMusic MyInstance = null;

    /// <summary>
    /// To get an instance of the class.
    /// </summary>
    public static BackMusic Instance
    {
        get
        {
            if (MyInstance == null)
            {
                MyInstance = FindObjectOfType(typeof(BackMusic)) as BackMusic;
            }  
            return MyInstance;
        }
    }

    // Use this for initialization
    void Start()
    {

        AudioSource[] audio = GetComponents<AudioSource>();
        
        
        instances++;
        if (instances > 1)
        {
            Debug.Log("Warning: There are more than one PlayerManager at the level");
        }
        else
        {
            MyInstance = this;
        }


        // The object needs at least two AudioSource components. The first one is the solo track
        // and the second is the main theme.
        Solo = audio[0];
        MainTheme = audio[1];

        // A saved mute is applied before playback starts, so no sound is heard on launch when the
        // player had muted it.
        if (PlayerPrefs.GetInt("Mute",0) != 0) {
            Mute ();
        }
        // Both tracks always play together. PlaySolo and StopSolo only swap which one is muted, so
        // the two tracks stay in step.
        MainTheme.Play ();
        Solo.Play();


    }

    /// <summary>
    /// Starts the Solo track.
    /// </summary>
    public void PlaySolo()
    {
        // While muted, no track is unmuted here. DisMute later picks the right track from godmode.
        if (!muted)
        {
            MainTheme.mute = true;
            Solo.mute = false;
        }
    }

    /// <summary>
    /// Stops the Solo track.
    /// </summary>
    public void StopSolo()
    {
        if (!muted)
        {
            MainTheme.mute = false;
            Solo.mute = true;
        }
    }


    /// <summary>
    /// Mute this instance.
    /// </summary>
    public void Mute()
    {
        // son is the object shown while sound is off, and soff is shown while it is on.
        soff.gameObject.SetActive(false);
        son.gameObject.SetActive(true);
        
        muted = true;
        MainTheme.mute = true;
        Solo.mute = true;

        Player.mute = true;

        // Saved at once so the choice is kept between sessions.
        PlayerPrefs.SetInt("Mute", 1);
        PlayerPrefs.Save();

    }

    /// <summary>
    /// Dis-mutes this instance.
    /// </summary>
    public void DisMute()
    {
        son.gameObject.SetActive(false);
        soff.gameObject.SetActive(true);
        muted = false;
        Player.mute = false;
        if (PlayerManager.Instance.godmode)
        {
            Solo.mute = false;
        }
            
        else
        {
            MainTheme.mute = false;
        }
        PlayerPrefs.SetInt("Mute", 0);
        PlayerPrefs.Save();
    }


}
