/*
 * Relays taps to DownEvent and UpEvent callbacks set by stage scripts. A down tap can also open an
 * UpObj close-up and report its name.
 */
using UnityEngine;

public class GimmicEventBase : MonoBehaviour
{
	GimmicGroup gimmic;
	[SerializeField] GameObject UpObj;
	public System.Action DownEvent{ get; set; }
	public System.Action UpEvent{ get; set; }

	protected virtual void Awake()
	{
	}

	protected virtual void Start()
	{
		gimmic = GameObject.FindGameObjectWithTag( "GimmicGroup" ).GetComponent<GimmicGroup>();
	}

	public virtual void ButtonDown()
	{
		ButtonTweenScale ts = gameObject.GetComponent<ButtonTweenScale>();
		if( ts != null )
		{
			ts.StarUp();
		}
		// UpObj opens only if a DownEvent is set, and gimmic is found by tag in Start, which must
		// run first.
		if( DownEvent != null )
		{
			DownEvent();
			if( UpObj != null )
			{
				gimmic.GimmicUnDisp();
				UpObj.SetActive( true );
				NGUIManager.Instance.GimmicDisp();
				GM_Base.Instance.GimmicDisp( UpObj.name );
			}
		}
	}

	public virtual void ButtonUp()
	{
		if( UpEvent != null )
		{
			UpEvent();
		}
	}
}
