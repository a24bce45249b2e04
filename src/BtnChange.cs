/*
 * Shows the down sprite while this object is pressed and the up sprite on release.
 */
using UnityEngine;

public class BtnChange : MonoBehaviour {

	[SerializeField] private Sprite down;
	[SerializeField] private Sprite up;
	private SpriteRenderer btn;

	//初期化
	void Start () {
		btn = gameObject.GetComponent<SpriteRenderer>();
	}

	//ボタン
	void OnMouseDown() {

		btn.sprite = down;

	}
	
	void OnMouseUp() {

		btn.sprite = up;
	}
}
