/*
 * GUIManager slides the start, pause and death menus in and out, handles menu button presses, and
 * starts, pauses and resumes the other managers. InputManager calls ButtonDown and ButtonUp with
 * the pressed transform. The CanDo flag gates button presses, the game flag gates Escape-to-pause,
 * and both are cleared while a menu moves. Showing a menu pauses play. Hiding a menu restarts
 * generation and resumes play, calling PlayerManager.Play after a pause and RePlay otherwise.
 */
using UnityEngine;
using System.Collections;

public class GUIManager : MonoBehaviour
{
	private static GUIManager MyInstance = null;
	public float  Speed = 5f;
	public Transform  Menu;
	public Transform  MenuDeath;
	public Transform  Pause;
	/// <summary>
	/// Buttons react only while this is true; MoveMenuDown and MoveMenuUp clear it for the whole
	/// slide, so taps during a menu animation do nothing.
	/// </summary>
	bool  CanDo=false;
	bool  game;
	bool  pause=false;
	
	/// <summary>
	/// Found lazily with FindObjectOfType on first use, so callers can reach it before Start has
	/// run.
	/// </summary>
	public static GUIManager Instance{
	get{
	if(MyInstance == null){
		MyInstance = FindObjectOfType(typeof (GUIManager)) as GUIManager;
		}
		return MyInstance;
		}
	}

	static int instances = 0;
	void Start () {
	instances++;
	       // Only the first instance to start registers itself; later ones just log a warning.
	       if(instances > 1){
	           Debug.Log("Warning: There are more than one GUIManager at the level");
	       } else{
	           MyInstance = this;
	       }
	       ObstacleManager.Instance.StartGenerateObstacles();
			NoteManager.Instance.StartGenerateNotes();
			ShowMenu(Menu);
	   }
	
	public void ButtonDown(Transform button)
	{
		if(CanDo){
			// A pressed button shrinks to 85% as feedback; ButtonUp restores full size.
			button.localScale = new Vector3(0.85f,0.85f,1);
		}
	}
	public void ButtonUp(Transform button)
	{
		if(CanDo){
			button.localScale = new Vector3(1f,1f,1);
		// Cases match the pressed GameObject's name exactly; a name with no case only gets its
		// scale restored.
		switch(button.name){
			case "Start":{
				HideMenu(Menu);
				break;
			}
			case "Pause":{
				BackgroundManager.Instance.Pause();
					PlayerManager.Instance.Pause();
					ObstacleManager.Instance.Pause();
					NoteManager.Instance.Pause();
					ScoreManager.Instance.Pause();
				ShowMenu(Menu);
				pause=true;
				break;
			}
			// The death menu is hidden with pause false, so MoveMenuUp resumes the player through
			// RePlay.
			case "Redo":{
					PlayerManager.Instance.Stop();
					HideMenu(MenuDeath);
				break;
				}
				case "Twitter":{
					MyTwitterManager.Instance.PostTW(ScoreManager.Instance.GetScoreHigh());
				break;
				}
				case "Facebook":{
					MyTwitterManager.Instance.PostFB(ScoreManager.Instance.GetScoreHigh());
					break;
				}
				case "sound_on":{
					BackMusic.Instance.DisMute();
				break;
				}
				case "sound_off":{
					BackMusic.Instance.Mute();
				break;
				}
				case "gps":{
					MyGps.Instance.Connect();
					break;
				}
				case "no_add":{
					Application.OpenURL("market://details?id=com.example.bananarocks");
					break;
				}
				case "Exit":{
					Application.Quit();
					break;
				}
				case "LB":{
					MyGps.Instance.ShowLeaders();
					break;
				}
				case "MoreApps":{
					PlayerManager.Instance.ShowMoreApps();
					break;
				}
			}
		}
	}
	
	/// <summary>
	/// MoveMenuDown slides a menu to the world origin at Speed units per second; from y 10 at Speed
	/// 5 that takes 2 seconds.
	/// </summary>
	IEnumerator MoveMenuDown(Transform menu) {
		BackgroundManager.Instance.Pause();
		game = false;
		Pause.gameObject.SetActive(false);
		CanDo=false;
		// Vector3.MoveTowards lands exactly on the target once it is within one step, so this
		// exact comparison ends the loop.
		while (menu.position.y != 0){
			menu.position = Vector3.MoveTowards(menu.position,new Vector3(0,0,0), Speed * Time.deltaTime);
			yield return 0;
		}
		CanDo=true;
		ScoreManager.Instance.ShowHigh();
	}
	
	/// <summary>
	/// MoveMenuUp slides a menu up to y 10, then restarts generation and resumes every manager.
	/// Only when it finishes does it set game and re-enable the Pause button.
	/// </summary>
	IEnumerator MoveMenuUp(Transform menu) {
		ScoreManager.Instance.Play();
		ScoreManager.Instance.HideHigh();
		Pause.gameObject.SetActive(false);
		CanDo=false;
		while (menu.position.y != 10){
			menu.position = Vector3.MoveTowards(menu.position,new Vector3(0,10,0), Speed * Time.deltaTime);
			yield return 0;
		}
		NoteManager.Instance.StartGenerateNotes();
		ObstacleManager.Instance.StartGenerateObstacles();
		// pause is set only by the Pause button and Escape. Closing the start or death menu goes
		// through RePlay instead of Play.
		if(pause){
			PlayerManager.Instance.Play();
		}else{
			PlayerManager.Instance.RePlay();
		}
			BackgroundManager.Instance.Play();
		ObstacleManager.Instance.Play();
		NoteManager.Instance.Play();
		CanDo=true;
		Pause.gameObject.SetActive(true);
		game=true;
		pause=false;
	}
	
	public void ShowMenu(Transform menu){
	StartCoroutine(MoveMenuDown(menu));
	}
	public void HideMenu(Transform menu){
		StartCoroutine(MoveMenuUp(menu));
	}
	
	public void PauseGame(){
		PlayerManager.Instance.Pause();
		ObstacleManager.Instance.Pause();
		NoteManager.Instance.Pause();
		ScoreManager.Instance.Pause();
		BackgroundManager.Instance.Pause();
		ShowMenu(Menu);
		pause=true;
	}
	
	/// <summary>
	/// True only after a menu has fully slid away, until the next menu starts moving; InputManager
	/// checks this before pausing on Escape.
	/// </summary>
	public bool GetGame(){
		return game;
	}
	public void SetGame(bool a){
		game=a;
	}
}
