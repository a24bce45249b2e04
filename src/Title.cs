/*
 * Runs the title screen. It plays the title music and hides the extra-games button when ads are
 * off. It then animates the title text in, fades the cover sprite out, and shows the banners and
 * any package display. The button handlers play a click sound and then open an external link or
 * fade to a scene. FeadOutBG is shared by the intro fade-out and the fade-in before a scene
 * change.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Title : MonoBehaviour
{
	bool ScreenFlg = false;

	[SerializeField] UISprite FeadOutBG;

	[SerializeField] ActPackage actpackage;

	InstallCheckPlugin ic;

	string url;

	[SerializeField]
	UI2DSprite Logo;

	[SerializeField]
	GameObject Texts;

	[SerializeField]
	UI2DSprite[] Text;

	[SerializeField]
	Transform[] TextPos;//表示位置

	[SerializeField]
	AdEscapeBaner adescapebaner;

	// Use this for initialization
	IEnumerator Start ()
	{
		AudioController.Play("タイトル");
		if (PlayerPrefs.GetString ("adenable", "adon") == "adoff") {//もっと脱出ゲームを消す

			GameObject.Find ("MoreApp").SetActive (false);

		}
	
		// The rotation runs at the same time as the fade and move animation. Start waits only for
		// the fade and move to finish before it shows the banners.
		StartCoroutine (TextDispRoteAnime ());
		yield return StartCoroutine (TextDispAnime ());

		
        adescapebaner.AdEscapeBanerCreate();

        if (Singleton<AdManager>.Instance != null)
            Singleton<AdManager>.Instance.BannerShow("下段バナー");
		if (actpackage.EnableDisplay ()) {
			actpackage.Display ();
		}
	}

	IEnumerator TextDispAnime(){
		yield return new WaitForSeconds (0.25f);
		foreach (var tex in Text) {
			tex.enabled = true;
		}
		yield return new WaitForSeconds (0.25f);
		float starttime = Time.timeSinceLevelLoad;
		float diff = Time.timeSinceLevelLoad - starttime;
		float interval = 2f;

		while (diff <= interval) {
			diff = Time.timeSinceLevelLoad - starttime;
			// The text alpha rises from 0.19 to 1 over 2 s.
			float alpha = Mathf.Lerp (0.19f, 1, diff / interval);
			for(int i=0;i<Text.Length;i++){
				Text [i].color = new Color (1, 1, 1, alpha);
				// Each frame lerps from the current position with t = diff/interval/2, which is at
				// most 0.5, so the text eases toward TextPos and slows as it gets close. Text and
				// TextPos must be the same length.
				float x=Mathf.Lerp(Text[i].transform.localPosition.x,TextPos[i].transform.localPosition.x,diff/interval/2);
				float y=Mathf.Lerp(Text[i].transform.localPosition.y,TextPos[i].transform.localPosition.y,diff/interval/2);
				Text [i].transform.localPosition = new Vector3 (x, y);
			}

			yield return null;
		}
		
		starttime = Time.timeSinceLevelLoad;
		diff = Time.timeSinceLevelLoad - starttime;
		interval = 1.5f;
		// The target is halfway between the text group and the logo on the y axis. Because each
		// frame lerps from the current y, the group closes in quickly at first and then slows.
		float target_y = Texts.transform.position.y + (Logo.transform.position.y - Texts.transform.position.y) / 2;
		while (diff <= interval) {
			diff = Time.timeSinceLevelLoad - starttime;
			float alpha = Mathf.Lerp (1, 0, diff / interval);
			float pos = Mathf.Lerp (Texts.transform.position.y, target_y, diff / interval);
			Texts.transform.position = new Vector3 (Texts.transform.position.x, pos, Texts.transform.position.z);

			// The cover sprite fades from opaque to clear while the text moves.
			FeadOutBG.SetColor(alpha);
			yield return null;
		}
		yield return new WaitForSeconds (0.25f);
		FeadOutBG.SetActive (false);
		yield return null;
	}

	IEnumerator TextDispScaleAnime(){
		Debug.Log ("dfasfa");
		float starttime = Time.timeSinceLevelLoad;
		float diff = Time.timeSinceLevelLoad - starttime;
		float interval = 1f;

		while (diff <= interval) {
			diff = Time.timeSinceLevelLoad - starttime;
			float scale = Mathf.Lerp (1.25f, 1, diff / interval);
			Texts.transform.localScale = new Vector3 (scale,scale,1);
			yield return null;

		}
		Debug.Log ("dfasfa");
	}

	IEnumerator TextDispRoteAnime(){
		yield return new WaitForSeconds (0.25f);
		float[] TextRote = new float[Text.Length];
		for (int i = 0; i < Text.Length; i++) {
			TextRote [i] = Text [i].transform.eulerAngles.z;
			// Angles of 350 or more are mapped to small negative values, for example 355 to -5, so
			// the lerp to 0 turns the short way. Smaller angles such as 10 lerp straight down to
			// 0.
			if (TextRote [i] >= 350) {
				TextRote [i] = TextRote [i] - 360;
			}
		}
		// The rotation starts 0.75 s after Start and settles every text sprite at 0 degrees over
		// 0.3 s.
		yield return new WaitForSeconds (0.5f);
		float starttime = Time.timeSinceLevelLoad;
		float diff = Time.timeSinceLevelLoad - starttime;
		float interval = 0.3f;

		while (diff <= interval) {
			diff = Time.timeSinceLevelLoad - starttime;
			for (int i = 0; i < Text.Length; i++) {
				float r = Mathf.Lerp (TextRote [i], 0, diff / interval);
				Text [i].transform.localRotation=Quaternion.Euler(0,0,r);
			}
			yield return null;

		}

	}


	public void AnswerCheck(){
	}

	public void GoRPG(){

		string url = "http://bit.ly/1RAYmla";
		AudioController.Play("ボタン");
		Application.OpenURL (url);
	}

	public void GoStage(){

		AudioController.Play("ボタン");
		StartCoroutine(FeadIn("Op"));
	}

	public void GoStageSelect(){
		AudioController.Play("ボタン");
		StartCoroutine(FeadIn("StageSelect"));
	}

	public void BtnLinePush(){
		AudioController.Play("ボタン");
		// The share text includes the link stored under "lineurl" in PlayerPrefs, or nothing if
		// that key is unset.
		string message = "脱出ゲーム『海底神殿からの脱出』→" + PlayerPrefs.GetString ("lineurl", string.Empty) + "海賊の地図に記された海底神殿の財宝を探し出そう！";

		// The message is URL-escaped so that spaces and non-ASCII characters survive in the query
		// string.
		string url="http://line.me/R/msg/text/?" + WWW.EscapeURL(message);
		Application.OpenURL (url);

	}

	IEnumerator FeadIn(string SeceneName){
		// ScreenFlg is never reset in this scene, so after the first transition starts, further
		// button presses do not start another fade or scene load.
		if (ScreenFlg) {
			yield break;
		}
		ScreenFlg = true;
		// Setting the depth to 5 draws the cover above the other widgets while it fades to opaque
		// over 1 s. The scene loads only after that.
		FeadOutBG.depth = 5;
		FeadOutBG.SetActive (true);
		float starttime = Time.timeSinceLevelLoad;
		float dif = Time.timeSinceLevelLoad - starttime;
		float interbal = 1f;
		while (dif <= interbal) {
			dif = Time.timeSinceLevelLoad - starttime;
			float alpha = Mathf.Lerp (0, 1, dif / interbal);
			FeadOutBG.SetColor(alpha);

			yield return null;
		}
		Application.LoadLevel(SeceneName);
	}

	IEnumerator FeadOut(){
		
		float starttime = Time.timeSinceLevelLoad;
		float dif = Time.timeSinceLevelLoad - starttime;
		float interbal = 0.25f;
		while (dif <= interbal) {
			dif = Time.timeSinceLevelLoad - starttime;
			float alpha = Mathf.Lerp (1, 0, dif / interbal);
			FeadOutBG.SetColor(alpha);
			yield return null;
		}
		FeadOutBG.SetActive(false);
		yield return null;
	}


}
