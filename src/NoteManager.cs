/*
 * NoteManager sends collectible notes across the screen one at a time from a fixed pool, in pool
 * order. Update either moves the current note left or, when generation is armed, starts one delay
 * timer. The timer places the note at a random height and starts it moving. NoteReturnScript calls
 * ReturnNote to park the note, advance to the next one and arm generation again.
 */
using UnityEngine;
using System.Collections;

public class NoteManager : MonoBehaviour
{
	private static NoteManager MyInstance;
	public Transform[] Notes;
	public float TimeFrom, TimeTo;
	public Transform StartPosition;
	/// <summary>
	/// Index of the note in play. It wraps to 0 after the last, so three notes run 0, 1, 2, 0.
	/// </summary>
	int Index=0;
	public float MaxY, MinY;
	public float Speed = 10f;
	bool Move;
	bool Generate;
	float GenerateTime;
	bool pause=false;

	public static NoteManager Instance{
		get{
			if(MyInstance == null){
				MyInstance = FindObjectOfType(typeof (NoteManager)) as NoteManager;
			}
			return MyInstance;
		}
	}
	
	static int instances = 0;
	void Start () {
		instances++;
		if(instances > 1){
			Debug.Log("Warning: There are more than one Note Manager at the level");
		} else{
			MyInstance = this;
		}
		DisActiveAll();
	}
	
	void Update () {
		if(pause){
			return;
		}
		if(Move){
			Notes[Index].Translate(-Vector3.right*Speed*Time.deltaTime);
		}else 
			if(Generate){
				// The delay is drawn between TimeFrom and TimeTo. GeneratingTimer clears Generate
				// at once, so only one timer starts.
				GenerateTime = Random.Range(TimeFrom,TimeTo);
				StartCoroutine("GeneratingTimer");
			}
	}
	
	public void StartGenerateNotes(){
		Generate=true;
	}
	
	IEnumerator GeneratingTimer()
	{
		Generate=false;
		yield return new WaitForSeconds(GenerateTime);
		// The note keeps its x from StartPosition and gets a random y between MinY and MaxY.
		Notes[Index].position = new Vector3(Notes[Index].position.x,Random.Range(MinY,MaxY),0);
		Move=true;
	}
	
	public void ReturnNote(){
		Move=false;
		Notes[Index].position = StartPosition.position;
		Generate=true;
		Index++;
		if(Index==Notes.Length){
			Index=0;
		}
	}
	
	public void Play(){
		pause=false;
	}
	
	public void Pause(){
		pause=true;
	}
	
	public void DisActiveAll(){
		foreach(Transform a in Notes){
			a.position = StartPosition.position;
		}
		StopCoroutine("GeneratingTimer");
		Index=0;
		Move=false;
		Generate=false;
		// Everything stays paused after a reset until Play is called.
		pause=true;
	} 
}
