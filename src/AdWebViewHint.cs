/*
 * Shows a stage hint page in an in-app web view and counts how often it is opened. HintShow works
 * out a top margin from an on-screen anchor and passes it to HintView. HintView creates the
 * WebViewObject, initialises it, and loads the page only once. SetVisibilityOn and
 * SetVisibilityOff then show or hide that view together with the HintCollider object. Each
 * successful show also posts a usage record to the server through logToServer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(WebViewObject))]
public class AdWebViewHint : MonoBehaviour
{	
	private string UrlMenu; //メニュバーを表示させるときのURL


	private WebViewObject webViewObjectHint;

	private int height;

	private NGUIManager UI;

	[SerializeField]
	GameObject HintCollider;

	[SerializeField]
	GameObject Info;

	bool isinit=false;

	void Start(){

		UI = GameObject.Find ("UI Root").GetComponent<NGUIManager> ();

		// The HintCollider value set in the Inspector is replaced by the object found with this
		// tag, which starts hidden.
		HintCollider = GameObject.FindGameObjectWithTag ("HintCollider");
		HintCollider.SetActive (false);
	}

	/// <summary>
	/// Hints the show.
	/// </summary>
	/// <param name="pos">Position.</param>
	/// <param name="uicame">Uicame.</param>
	public void HintShow(int StNo,Transform pos=null,Camera uicame=null)	{
		//08/02 表示ビューを下げるための処理
		if (pos != null && uicame != null) {
			// The margin is the distance from the top of the screen to the anchor. For example,
			// with Screen.height 1920 and the anchor at screen y 1500, the margin is 420 px, so
			// the web view begins just below the anchor.
			height = Screen.height - (int)uicame.WorldToScreenPoint (pos.position).y;

		} else {
			height = 0;
		}
		HintView (StNo);
	}

	/// <summary>
	/// ヒント用WebViewの作成
	/// </summary>
	/// <param name="StageNo">Stage no.</param>
	public void HintView(int StageNo){

		if (webViewObjectHint == null)
			webViewObjectHint = (new GameObject("webViewObjectHint")).AddComponent<WebViewObject>();
		// isinit is set only after Init and LoadURLWithData have succeeded, so later calls, even
		// with another stage number, load nothing new.
		if (webViewObjectHint != null && isinit==false) {
			try {
				string db_GetURL = PublicMethod.StringBuild (ServerExamination.BaseURL,"/hint.php", 
					"?os=", "android",
					"&stage=", StageNo,
					"&adenable=", PlayerPrefs.GetString ("adenable", "adon"));
				webViewObjectHint.Init(
					cb: (msg) => {
						Debug.Log(string.Format("CallFromJS[{0}]", msg));
					}
				);
				webViewObjectHint.LoadURLWithData (db_GetURL);

				try{
					isinit = true;
					// The margin uses the last height set by HintShow, or 0 if HintView is called
					// directly.
					webViewObjectHint.SetMargins(0, height, 0, 0);//ウインドウの色濃いものが表示
				}catch(System.Exception e){
					Debug.LogWarning ("エラー : " + e.Message);
				}

			}catch(System.Exception e){
				Debug.LogWarning ("エラー : " + e.Message);
			}
		}
	}

	//ヒントUIを表示したとき
	public void SetVisibilityOn(){
		///iPhone6ではwebViewObjectHintがnullだった時があり、そのため一回画面を閉じて
		///再度開くと今度はnullにならずに開けるようになる
		if(isinit==false)
			return;//ネットに接続できなかったらプールすら起動できない

		//ヒントが開かれた数を発信
		StartCoroutine(logToServer());

		HintCollider.SetActive (true);

		webViewObjectHint.SetVisibility (true);
	}

	//ヒントUIを消したとき
	public void SetVisibilityOff(){
		HintCollider.SetActive(false);

		webViewObjectHint.SetVisibility (false);
	}

	/// <summary>
	/// サーバに使用回数を記録
	/// </summary>
	/// <returns>The server.</returns>
	IEnumerator logToServer() {
		WWWForm form = new WWWForm ();
		// The hash saved in PlayerPrefs and a fixed os value of 1 are sent as form fields.
		form.AddField ("hash", PlayerPrefs.GetString("hash"), System.Text.Encoding.UTF8);
		form.AddField ("os", 1);

		string url = PublicMethod.StringBuild (ServerExamination.BaseURL, "hint_update.php");

		using (WWW www = new WWW ( url, form)) {
			// The coroutine waits here until the request finishes, and the using block then
			// disposes the WWW object.
			yield return www;
			try{
			} catch (System.Exception e) {
				Debug.LogWarning ("エラー : " + e.Message);
			}
		}
	}
}
