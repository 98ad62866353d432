/*
 * ObstacleManager launches one randomly chosen obstacle at a time, moving it left at a speed that
 * increases over the run. Play begins a 3-second StartUp countdown, which then starts SpeedInc.
 * Pause stops both coroutines and freezes the active obstacle's animator. ObstacleReturnScript
 * calls ReturnObstacle to park the obstacle and arm the next spawn. DisActiveAll resets speed,
 * timing and the first-play flag.
 */
using UnityEngine;
using System.Collections;

public class ObstacleManager : MonoBehaviour
{
	private static ObstacleManager MyInstance;
	public Transform[] Obstacles;
	public float TimeFrom, TimeTo;
	public Transform StartPosition;
	int Index=0;
	public float MaxY, MinY;
	public float Speed = 9f;
	bool pause=false;
	bool Move;
	bool Generate;
	float GenerateTime;
	/// <summary>
	/// an[i-1] animates Obstacles[i]; obstacle 0 has no animator, so the array needs
	/// Obstacles.Length-1 entries.
	/// </summary>
	public Animator[] an;
	/// <summary>
	/// Delay before the next speed step. SpeedInc grows it, and DisActiveAll resets it to 3.
	/// </summary>
	float time=7f;
	bool first = false;
	public static ObstacleManager Instance{
		get{
			if(MyInstance == null){
				MyInstance = FindObjectOfType(typeof (ObstacleManager)) as ObstacleManager;
			}
			return MyInstance;
		}
	}
	
	static int instances = 0;
	void Start () {
		instances++;
		if(instances > 1){
			Debug.Log("Warning: There are more than one Obstacle Manager at the level");
		} else{
			MyInstance = this;
		}
		DisActiveAll();
	}
	
	void Update () {
		if(!pause){
		if(Move){
			Obstacles[Index].Translate(-Vector3.right*Speed*Time.deltaTime);
		}else 
			if(Generate){
					GenerateTime = Random.Range(TimeFrom,TimeTo);
					StartCoroutine("GeneratingTimer");
				}
		}
	}
	
	public void StartGenerateObstacles(){
		Generate=true;
	}
	
	IEnumerator GeneratingTimer()
	{
		// Unlike notes, each spawn picks any obstacle at random, and it may pick the same one
		// again.
		Index=Random.Range(0,Obstacles.Length);
		Generate=false;
		yield return new WaitForSeconds(GenerateTime);
		// An obstacle named "Trap" keeps its height; the others get a random y between MinY and
		// MaxY.
		if(Obstacles[Index].name!="Trap"){
			Obstacles[Index].position = new Vector2 (Obstacles[Index].position.x,Random.Range(MinY,MaxY));
		}
		Move=true;
		if(Index!=0 && !pause){
			an[Index-1].speed=1;
			}
	}
	
	public void ReturnObstacle(){
		Move=false;
		Obstacles[Index].position = StartPosition.position;
		if(Index!=0){
			an[Index-1].speed=0;
		}
		Generate=true;
	}
	
	public void Play(){
		// StartUp runs up to its first yield before the next line. On the first Play after a reset
		// the obstacles stay paused for the 3-second countdown; later calls clear pause at once,
		// and the countdown only delays SpeedInc.
		StartCoroutine("StartUp");
		if(!first){
			pause=true;
		first=true;
		}else{
			pause=false;
		}
		if(Index!=0){
			an[Index-1].speed=1;
		}
	}
	
	public void Pause(){
		StopCoroutine("SpeedInc");
		StopCoroutine("StartUp");
		pause=true;
		if(Index!=0){
			an[Index-1].speed=0;
		}
	}
	
	IEnumerator StartUp()
	{
		pause=true;
		// This local shadows the field, so the countdown is always 3 seconds and leaves the
		// speed-step delay alone.
		float time=3;
		while(time>0){
			time-=Time.deltaTime;
			yield return 0;
		}
		pause=false;
		StartCoroutine("SpeedInc");
	}

	
	public void DisActiveAll(){
		pause = true;
		Move = false;
		Generate=false;
		StopCoroutine("GeneratingTimer");
		StopCoroutine("StartUp");
		for(int i=0;i <Obstacles.Length;i++){
			Obstacles[i].position = StartPosition.position;
			if(i!=0){
			an[i-1].speed=0;
			}
		}
		StopCoroutine("SpeedInc");
		first=false;
		time=3;
		Speed = 9f;
	}
	
	/// <summary>
	/// Speed goes up by 1 after each wait, and each wait is 7 seconds longer than the last. From a
	/// reset (Speed 9, time 3) it waits 3 s, then 10 s at Speed 10, then 17 s at Speed 11, and so
	/// on until Speed reaches 15. Pause stops it, and the next StartUp restarts it with the current
	/// delay.
	/// </summary>
	IEnumerator SpeedInc()
	{
		yield return new WaitForSeconds(time);
		while(Speed<15){
			time+=7;
			Speed++;
			yield return new WaitForSeconds(time);
		}		
	}
}
