/*
 * When anything enters this trigger the current note is recycled, and it counts as a pickup first
 * only if the collider's body is the player's.
 */
using UnityEngine;

public class NoteReturnScript : MonoBehaviour
{
	public Rigidbody2D player;
	void OnTriggerEnter2D( Collider2D other ) {
		if(other.rigidbody2D == player){
			PlayerManager.Instance.NotePickedUp();
		}
			NoteManager.Instance.ReturnNote();
	}
}
