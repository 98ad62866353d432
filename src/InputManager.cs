/*
 * InputManager reads mouse or touch input each frame, depending on useTouch. A press is tested
 * against the masked 2D colliders: a hit is routed to GUIManager as a button, a miss acts on the
 * player. PlayerCanJump allows one player action per press and is reset on release. Escape pauses
 * only while GUIManager reports a game in progress.
 */
using UnityEngine;

public class InputManager : MonoBehaviour
{
	public bool  useTouch = false;
	public LayerMask  mask;
	public float Accuracy=1; 
	private Collider2D hit;
	private Vector2 inputPos;
	private Transform  button;
	public Camera MyCamera;
	/// <summary>
	/// Cleared after a jump or slide and set again only on a release that started off any button.
	/// </summary>
	bool PlayerCanJump=true;
	Vector2 StartPos;
	Vector2 EndPos;

	void Update()
	{
		if (Input.GetKeyDown (KeyCode.Escape) && GUIManager.Instance.GetGame ()) {
			GUIManager.Instance.PauseGame ();
		}
		if(useTouch){
			GetTouches();
		}else{
			GetClicks();
		}
	}

	void GetClicks () {
		if(Input.GetMouseButtonDown(0))
			{
			inputPos = MyCamera.ScreenToWorldPoint(Input.mousePosition);
			hit = Physics2D.OverlapPoint(inputPos, mask.value);
			if(hit != null) {
				// The pressed transform is kept so the release goes to the same button, wherever
				// the pointer is when it is released.
				button = hit.transform;
				GUIManager.Instance.ButtonDown(button);
				} else {
				button=null;
				if(PlayerCanJump){
					PlayerManager.Instance.PlayerJump();
					}
				PlayerCanJump=false;
				}
			}
		else if (Input.GetMouseButtonUp(0)) {
			// A release with no stored button re-arms the jump; otherwise the button's ButtonUp
			// runs.
			if(button==null){
				PlayerCanJump=true;
				}else{
					GUIManager.Instance.ButtonUp(button);
					}
			}
		else if(Input.GetKey(KeyCode.Space)){
			PlayerManager.Instance.PlayerSlide();
		}
	
		}
	
	void GetTouches () {
		if(Input.touchCount>0){
			Touch touch = Input.GetTouch(0);
			inputPos = MyCamera.ScreenToWorldPoint(touch.position);
			if(touch.phase == TouchPhase.Began && touch.phase != TouchPhase.Canceled) {
				hit = Physics2D.OverlapPoint(inputPos, mask.value);
				if(hit != null) {
					button = hit.transform;
					GUIManager.Instance.ButtonDown(button);
					}else{
						button=null;
						// The swipe origin; a later Moved phase measures its vertical distance
						// from this point.
						StartPos=inputPos;
						}
				}else if(touch.phase == TouchPhase.Moved && button==null && PlayerCanJump){
					EndPos = MyCamera.ScreenToWorldPoint(touch.position);
					// Accuracy is in world units. With Accuracy 1, a drag of 1 unit up jumps and 1
					// unit down calls PlayerSlide. Later moves in the same touch are ignored.
					if(Mathf.Abs(EndPos.y-StartPos.y)>=Accuracy){
						if(Mathf.Sign(EndPos.y-StartPos.y)>0){
							PlayerManager.Instance.PlayerJump();
						} else{
							PlayerManager.Instance.PlayerSlide();
						}
					PlayerCanJump=false;
					}
				}else if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled) {
				if(button==null){
					PlayerCanJump=true;
				}else{
					GUIManager.Instance.ButtonUp(button);
					}
				}
			}
		}
	
	
}
