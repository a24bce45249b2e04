/*
 * Plays the rectangle stamp sound and starts the Rectangle animation when PlayCameraQuake runs.
 */
using UnityEngine;

public class ClearStampAnime : MonoBehaviour {

	[SerializeField] private Animation Rectangle;

	//画面中央から✕が広がるアニメに連動して着弾時にカメラを震わす処理
	public void PlayCameraQuake(){

		//レクテングル判子音
		AudioController.Play("レクタングル判子");

		//レクテングル判子プレイ
		Rectangle.Play();
	}
}
