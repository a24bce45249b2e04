/*
 * Manages three picture cards. Start unlocks each card whose PlayerPrefs key CardN holds N, then
 * deactivates the object, so Update runs only once something activates it again. While it is
 * active, Update raycasts the release of the first touch through PictureCamera and opens the
 * matching picture by object name. Opening a picture disables that picture's collider;
 * PicturePopUpOff restores every collider and PictureUpOff hides the pictures. CardGetAction
 * advances the saved CardGetCnt, marks the next card, and opens the highest-numbered unlocked
 * card.
 */
using UnityEngine;

public class MoviePopUp : MonoBehaviour {

	public GameObject MoviePopUpObj;
	public GameObject MovieAllCollider;
	public tk2dSprite [] CardSprite;
	private int CardGetCnt;

	public GameObject PictureUpObj;
	public GameObject [] PictureObj;
	public GameObject PicturePopUpObj;
	public tk2dSprite MovieBtn;

	public Camera PictureCamera;
	public Camera PicturePopUpCamera;

	// Use this for initialization
	void Start () {
		CardGetCnt = PlayerPrefs.GetInt("CardGetCnt");
		// GetInt returns 0 for a missing key, so a card stays locked until CardGetAction has
		// written its own number into CardN.
		if(PlayerPrefs.GetInt("Card1") == 1){
			CardSprite[0].GetComponent<Collider>().enabled = true;
			CardSprite[0].SetSprite("movie_card_1");
		}
		if(PlayerPrefs.GetInt("Card2") == 2){
			CardSprite[1].GetComponent<Collider>().enabled = true;
			CardSprite[1].SetSprite("movie_card_2");
		}
		if(PlayerPrefs.GetInt("Card3") == 3){
			CardSprite[2].GetComponent<Collider>().enabled = true;
			CardSprite[2].SetSprite("movie_card_3");
		}

		gameObject.SetActive(false);
	}

	void Update () {
			if(Input.touchCount > 0){
				// Only the release of the first touch is handled.
				if(Input.GetTouch(0).phase == TouchPhase.Ended){ 
					
					Ray ray = PictureCamera.ScreenPointToRay(Input.GetTouch(0).position);
					RaycastHit hit;
					
					// A hit on an object named picture_1, picture_2 or picture_3 opens that
					// picture; any other name is ignored.
					if(Physics.Raycast(ray, out hit, Mathf.Infinity)){
						if(hit.transform.name == "picture_1"){
							PictureUp1On();
						}
						if(hit.transform.name == "picture_2"){
							PictureUp2On();
						}
						if(hit.transform.name == "picture_3"){
							PictureUp3On();
						}
					}
				}
			}

	}

	public void MoviePopUpOn(){
		MoviePopUpObj.SetActive(true);
	}

	public void MoviePopUpOff(){
		MoviePopUpObj.SetActive(false);
	}

	public void PicturePopUpOn(){
		PicturePopUpObj.SetActive(true);
		MovieAllCollider.GetComponent<Collider>().enabled = true;
	}

	public void PicturePopUpOff(){
		PicturePopUpObj.SetActive(false);
		for(int i = 0; i < PictureObj.Length; i++){
			PictureObj[i].GetComponent<Collider>().enabled = true;
		}
	}

	public void PictureUpOff(){
		PictureUpObj.SetActive(false);
		MovieAllCollider.GetComponent<Collider>().enabled = false;
		for(int i = 0; i < PictureObj.Length; i++){
			PictureObj[i].SetActive(false);
		}
	}

	public void PictureUp1On(){
		PictureUpObj.SetActive(true);
		PictureObj[0].SetActive(true);
		// The open picture's collider is turned off so it can't be hit again until PicturePopUpOff
		// re-enables all of them.
		PictureObj[0].GetComponent<Collider>().enabled = false;
		PicturePopUpObj.SetActive(true);
	}
	public void PictureUp2On(){
		PictureUpObj.SetActive(true);
		PictureObj[1].SetActive(true);
		PictureObj[1].GetComponent<Collider>().enabled = false;
		PicturePopUpObj.SetActive(true);
	}
	public void PictureUp3On(){
		PictureUpObj.SetActive(true);
		PictureObj[2].SetActive(true);
		PictureObj[2].GetComponent<Collider>().enabled = false;
		PicturePopUpObj.SetActive(true);
	}

	public void CardGetAction(){
		// The guard reads the count cached at Start or by the last call, and only then reloads it.
		// From 0, the first call writes CardGetCnt=1 and Card1=1, and the stored count stops at 5.
		if(CardGetCnt <= 4){
			CardGetCnt = PlayerPrefs.GetInt("CardGetCnt");

			CardGetCnt++;
			PlayerPrefs.SetInt("CardGetCnt", CardGetCnt);
			PlayerPrefs.SetInt("Card"+CardGetCnt, CardGetCnt);
		}
	
		// Checked from the highest card down, so after the third call card 3 is opened even though
		// cards 1 and 2 are also unlocked.
		if(PlayerPrefs.GetInt("Card3") == 3){
			CardSprite[2].GetComponent<Collider>().enabled = true;
			CardSprite[2].SetSprite("movie_card_3");
			PictureUpObj.SetActive(true);
			PictureObj[2].SetActive(true);
			PicturePopUpObj.SetActive(true);
		}else if(PlayerPrefs.GetInt("Card2") == 2){
			CardSprite[1].GetComponent<Collider>().enabled = true;
			CardSprite[1].SetSprite("movie_card_2");
			PictureUpObj.SetActive(true);
			PictureObj[1].SetActive(true);
			PicturePopUpObj.SetActive(true);
		}else if(PlayerPrefs.GetInt("Card1") == 1){
			CardSprite[0].GetComponent<Collider>().enabled = true;
			CardSprite[0].SetSprite("movie_card_1");
			PictureUpObj.SetActive(true);
			PictureObj[0].SetActive(true);
			PicturePopUpObj.SetActive(true);
		}
	}
}
