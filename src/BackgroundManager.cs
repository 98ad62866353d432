using UnityEngine;

/// <summary>
/// This class controls the scrolling backgrounds applied to the level.
/// </summary>
public class BackgroundManager : MonoBehaviour {

	private static int instances = 0;

	public float cloudSpeedFactor = 5f;
	public float buildingSpeedFactor= 10f;
	public float fruitSpeedFactor = 20f;

	private float pauseTime ; //how long the background has been paused

	public Material Buildings;
	public Material Clouds;
	public Material Fruit;

	private bool pause = true;

    #region Singleton Class:BackgroundManager
    private static BackgroundManager MyInstance = null;

    public static BackgroundManager Instance
    {
        get
        {
            if (MyInstance == null)
            {
                MyInstance = FindObjectOfType(typeof(BackgroundManager)) as BackgroundManager;
            }
            return MyInstance;
        }
    }
    #endregion

  

    // Use this for initialization
    void Start () {
        instances++;
        if (instances > 1)
        {
            Debug.Log("Warning: There are more than one BackgroundManager at the level");
        }
        else
        {
            MyInstance = this;
        }

        // The ground layers stay still until Play is called.
        Pause ();


	}
	
	// Update is called once per frame
	void Update () {

		
		// Clouds ignore pauseTime, so they keep drifting while paused. The % 1 keeps the offset in
		// [0,1): at time 12 with factor 5, 12/5 = 2.4 gives 0.4, one loop every 5 seconds.
		Clouds.mainTextureOffset = new Vector2 (Time.time/cloudSpeedFactor % 1, 0 ); //calculates the new offset


		//if the game is paused it dont set the new offset so the movement dont keep going
		//and adds the difference to the pauseTime variable to use it
		if (pause) {
			// Paused time is added up and subtracted below, so buildings and fruit resume from
			// where they stopped instead of jumping ahead.
			pauseTime += Time.deltaTime;
			return;
		}
		Buildings.mainTextureOffset = new Vector2 ((Time.time-pauseTime)/buildingSpeedFactor % 1, 0 );
		Fruit.mainTextureOffset = new Vector2 ((Time.time-pauseTime)/fruitSpeedFactor % 1, 0 );



	}

	/*These functions Pause or Resume the movement of the background.*/
	public void Pause()
	{
		pause = true;
	}
	public void Play()
	{
		pause = false;
	}
}
