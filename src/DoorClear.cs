/*
 * Forwards the door animation's end to the GameManager-tagged object as a DoorAnimeEnd message.
 */
using UnityEngine;

public class DoorClear : MonoBehaviour {
	
	//ゲームマネージャー
	private GameObject GM;

	//初期化
	void Start () {
		//ゲームマネージャー
		GM = GameObject.FindGameObjectWithTag ("GameManager");
	}

	public void DoorAnimeEnd(){
		GM.SendMessage("DoorAnimeEnd");
	}
}
