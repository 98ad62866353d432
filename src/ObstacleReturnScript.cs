/*
 * Any collider entering this trigger recycles the current obstacle, and if that collider's body is
 * the player's, the player's obstacle death follows.
 */
using UnityEngine;

public class ObstacleReturnScript : MonoBehaviour
{
	public Rigidbody2D player;
	void OnTriggerEnter2D( Collider2D other ) 
	{
		ObstacleManager.Instance.ReturnObstacle();
		if(other.rigidbody2D == player){
			
			PlayerManager.Instance.ObstacleDeath();
	}
}
}
