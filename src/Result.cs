/*
 * Drives the result scene. It fades in from FeadOutBG, then pages through picture and text sprites
 * on each Next. The final page gets a longer fade that also clears EndBG and enables the GoText
 * colliders. The GoText handlers swap TextObj[0] for TextObj[1] or TextObj[2], and the review,
 * report and GoEnd handlers close those and run EndAnime. EndAnime fades in the home button, texts
 * and logos, then makes the home button pressable. SceneChange fades to black and loads the named
 * scene.
 */
using UnityEngine;
using System.Collections;

public class Result : MonoBehaviour {

	bool ScreenFlg;

	// NGUIデータ
	[SerializeField] private GameObject Fead;
	[SerializeField] private UISprite FeadOutBG;
	[SerializeField] private Collider2D[] GoText;
	[SerializeField] private UISprite BottomBtn;
	[SerializeField] private UI2DSprite EndBG;
	[SerializeField] private UI2DSprite Picture;
	[SerializeField] private UI2DSprite Text;
	[SerializeField] private Sprite[] PictureSprite;
	[SerializeField] private Sprite[] TextSprite;

	// スクリプトデータ
	private int NextCnt;

	[SerializeField] private GameObject[] TextObj;
	[SerializeField] private UI2DSprite[] Texts;
	[SerializeField] private UI2DSprite[] Logos;
	[SerializeField] private UI2DSprite HomeBtn;

	string adenable = string.Empty;
	string interstitialmode_ = string.Empty;

	//初期化
	void Awake(){
		//広告表示するかしないか
		adenable = PlayerPrefs.GetString("adenable", "adon");

		//広告プライオリティモード取得
		string mode = PlayerPrefs.GetString("interstitialmode", string.Empty);
		
		// Only a comma-separated value is split, keeping the part before the first comma, so a,b
		// gives a; a value without a comma leaves interstitialmode_ empty.
		if(mode.IndexOf(",") >= 0){
			string[] result = mode.Split(',');
			interstitialmode_ = result[0];
		}
	}

	//初期化
	void Start(){

		//バナー表示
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
		
		BottomBtn.GetComponent<Collider2D>().enabled = false;

		float starttime = Time.timeSinceLevelLoad;
		float dif = Time.timeSinceLevelLoad - starttime;
		float interbal = 1.5f;

		// The last press, when NextCnt equals PictureSprite.Length, gets a 2 s fade that also
		// clears EndBG and skips the fade back in.
		if(NextCnt == PictureSprite.Length){
			interbal = 2f;
		}

		//次のページ
		while (dif <= interbal) {
			dif = Time.timeSinceLevelLoad - starttime;
			float alpha = Mathf.Lerp(1f, 0f, dif/interbal);
			Picture.color = new Color(1f, 1f, 1f, alpha);
			Text.color = new Color(1f, 1f, 1f, alpha);
			BottomBtn.color = new Color(1f, 1f, 1f, alpha);

			if(NextCnt == PictureSprite.Length){
				EndBG.color = new Color(1f, 1f, 1f, alpha);
			}

			yield return null;
		}

		if(NextCnt == PictureSprite.Length){
			// On the last page BottomBtn stays disabled and the two GoText colliders are enabled
			// instead.
			GoText[0].enabled = true;
			GoText[1].enabled = true;
		}else{
	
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

	//画面遷移の時の処理
	IEnumerator FeadIn(string SeceneName){
		// This is disabled first so a second press can't start another fade and scene load.
		HomeBtn.GetComponent<Collider2D>().enabled = false;

		//フェードアウト
		FeadOutBG.color = new Color(0f, 0f, 0f, 0f);
		FeadOutBG.SetActive(true);
		float starttime = Time.timeSinceLevelLoad;
		float dif = Time.timeSinceLevelLoad - starttime;
		float interbal = 0.5f;
		
		while (dif <= interbal) {
			dif = Time.timeSinceLevelLoad - starttime;
			float alpha = Mathf.Lerp(0f, 1f, dif/interbal);
			FeadOutBG.SetColor(alpha);
			yield return null;
		}
		
		//シーンロード
		Application.LoadLevel(SeceneName);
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

	public void SceneChange(string scene_name){
		//ボタン音
		AudioController.Play("ボタン");

		StartCoroutine(FeadIn(scene_name));
	}

	public void ReviewPush(){

		//ボタン音
		AudioController.Play("ボタン");

		//クリック切り替え
		PlayerPrefs.SetString("ReviewFin", "Fin");

		//リンク先に飛ぶ
		string url = PlayerPrefs.GetString("reviewurl");

		// ReviewFin is saved before the stored reviewurl is opened; both follow-up texts are then
		// closed and EndAnime runs.
		Application.OpenURL(url);

		TextObj[1].SetActive(false);
		TextObj[2].SetActive(false);
		
		//画面再構築
		StartCoroutine(EndAnime());
	}

	public void ReportPush(){

		//ボタン音
		AudioController.Play("ボタン");
		string emailAddress = "bugreport@mail.example";
		string subject = "海底神殿からの脱出：不具合報告";
		subject = WWW.EscapeURL(subject).Replace("+","%20");
		subject += "ver102";
		Application.OpenURL("mailto:" + emailAddress + "?subject=" + subject);

		TextObj[1].SetActive(false);
		TextObj[2].SetActive(false);

		//画面再構築
		StartCoroutine(EndAnime());
	}

	public void GoText1(){

		//ボタン音
		AudioController.Play("ボタン");
		
		// TextObj[0] is swapped for TextObj[1] here and for TextObj[2] in GoText2; ReviewPush,
		// ReportPush and GoEnd close both.
		TextObj[0].SetActive(false);
		TextObj[1].SetActive(true);
	}

	public void GoText2(){

		//ボタン音
		AudioController.Play("ボタン");
		
		TextObj[0].SetActive(false);
		TextObj[2].SetActive(true);
	}

	public void GoEnd(){

		//ボタン音
		AudioController.Play("ボタン");
		
		TextObj[1].SetActive(false);
		TextObj[2].SetActive(false);

		//画面再構築
		StartCoroutine(EndAnime());
	}

	IEnumerator EndAnime(){

		//フェードアウト
		float starttime = Time.timeSinceLevelLoad;
		float diff = Time.timeSinceLevelLoad - starttime;
		float interval = 2f;

		// Over 2 s the alpha rises from 0 to 1, reaching 0.5 at 1 s, for the home button and every
		// entry in Texts.
		while (diff <= interval) {
			diff = Time.timeSinceLevelLoad - starttime;
			float alpha = Mathf.Lerp(0f, 1f, diff/interval);

			HomeBtn.color = new Color(1f, 1f, 1f, alpha);

			for(int i = 0; i < Texts.Length; i++){
				Texts[i].color = new Color(1f, 1f, 1f, alpha);
				// Logos are faded by the same index only while i is in range, so Logos may be
				// shorter than Texts; any entries past Texts.Length are not faded.
				if(i < Logos.Length){
					Logos[i].color = new Color(1f, 1f, 1f, alpha);
				}
			}
			
			yield return null;
		}

		// The home button only accepts presses once the fade ends, and FeadIn turns it off again.
		HomeBtn.GetComponent<Collider2D>().enabled = true;
	}

	public void BtnTweetPush(){
		// Only the button sound plays; nothing is opened.
		AudioController.Play("ボタン");
	}

	public void BtnLinePush(){
		AudioController.Play("ボタン");
		// The message joins fixed text with the stored lineurl value, and the whole message is
		// URL-escaped before it is opened through the LINE text-share address.
		string shareMessage = "『海底神殿からの脱出』→"
						+PlayerPrefs.GetString("lineurl", string.Empty)
						+"魔王が来るまで時間が無い⁈\nゲームから現れた勇者たちと一緒に魔王を倒すため、就職活動をしよう！";
		string url = "http://line.me/R/msg/text/?"+WWW.EscapeURL(shareMessage);
		Application.OpenURL(url);
	}
}
