using UnityEngine;

public class BtnPos : MonoBehaviour {

	// NGUIデータ
	[SerializeField] private GameObject Btn;

	// Use this for initialization
	void Start () {

		// This copies the position once at start and does not follow later moves of Btn.
		this.gameObject.transform.position = Btn.transform.position;

	}
}
