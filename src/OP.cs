/*
 * Runs the opening picture story. After a one-second fade of FeadOutBG from opaque to clear, each
 * Next press fades the picture, text and button out, swaps to the next sprite pair and fades them
 * back in. When the press count reaches the number of picture sprites, it fades FeadOutBG to
 * opaque and loads scene st1 instead.
 */
using UnityEngine;
using System.Collections;

public class OP : MonoBehaviour {

	// NGUIデータ
	[SerializeField] private GameObject Fead;
	[SerializeField] private UISprite FeadOutBG;
	[SerializeField] private UISprite BottomBtn;
	[SerializeField] private UI2DSprite Picture;
	[SerializeField] private UI2DSprite Text;
	[SerializeField] private Sprite[] PictureSprite;
	[SerializeField] private Sprite[] TextSprite;

	// スクリプトデータ
	private int NextCnt;

	//初期化
	void Start(){

		if (Singleton<AdManager>.Instance != null){
			Singleton<AdManager>.Instance.BannerShow("上段バナー");
			Singleton<AdManager>.Instance.BannerShow("下段バナー");
		}

		//フェード
		StartCoroutine(FeadOut());
	}

	public void Next(){

		//ボタン音
		AudioController.Play("ボタン");

		//次のページ
		StartCoroutine(NextAnime());
	}
	IEnumerator NextAnime()
	{
		NextCnt++;

		// The button stays off until the fade back in finishes, so presses can't start overlapping
		// transitions; on the last press it is never re-enabled because the scene changes.
		BottomBtn.GetComponent<Collider2D>().enabled = false;

		//最後のページだった場合は画面を抜ける
		if(NextCnt == PictureSprite.Length){
			StartCoroutine(GoStage1());
		}else{

			float starttime = Time.timeSinceLevelLoad;
			float dif = Time.timeSinceLevelLoad - starttime;
			float interbal = 1.5f;

			while (dif <= interbal) {
				dif = Time.timeSinceLevelLoad - starttime;
				float alpha = Mathf.Lerp(1f, 0f, dif/interbal);
				Picture.color = new Color(1f, 1f, 1f, alpha);
				Text.color = new Color(1f, 1f, 1f, alpha);
				BottomBtn.color = new Color(1f, 1f, 1f, alpha);
				yield return null;
			}

			//スプライトの切り替え
			Picture.sprite2D = PictureSprite[NextCnt];
			Text.sprite2D = TextSprite[NextCnt];

			starttime = Time.timeSinceLevelLoad;
			dif = Time.timeSinceLevelLoad - starttime;
	
			while (dif <= interbal) {
				dif = Time.timeSinceLevelLoad - starttime;
				float alpha = Mathf.Lerp(0f, 1f, dif/interbal);
				Picture.color = new Color(1f, 1f, 1f, alpha);
				Text.color = new Color(1f, 1f, 1f, alpha);
				BottomBtn.color = new Color(1f, 1f, 1f, alpha);
				yield return null;
			}

			BottomBtn.GetComponent<Collider2D>().enabled = true;
		}
	}

	//画面から抜ける
	IEnumerator GoStage1(){

		//フェードアウト
		FeadOutBG.color = new Color(0f, 0f, 0f, 0f);
		FeadOutBG.SetActive(true);
		float starttime = Time.timeSinceLevelLoad;
		float dif = Time.timeSinceLevelLoad - starttime;
		float interbal = 1f;

		while (dif <= interbal) {
			dif = Time.timeSinceLevelLoad - starttime;
			float alpha = Mathf.Lerp(0f, 1f, dif/interbal);
			FeadOutBG.SetColor(alpha);
			yield return null;
		}

		//シーンロード
		Application.LoadLevel("st1");
	}

	//共通処理

	//開始時に行うフェードアウト
	IEnumerator FeadOut(){
		yield return null;
		
		//フェードアウト
		float starttime = Time.timeSinceLevelLoad;
		float dif = Time.timeSinceLevelLoad - starttime;
		float interbal = 1f;
		
		while (dif <= interbal) {
			dif = Time.timeSinceLevelLoad - starttime;
			float alpha = Mathf.Lerp(1f, 0f, dif/interbal);
			FeadOutBG.SetColor(alpha);
			yield return null;
		}
		
		FeadOutBG.SetActive(false);
	}
}
