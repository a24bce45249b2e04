/*
 * Plays a short press animation on a button. The button grows from its starting scale to the
 * pressed scale and back within interval seconds. A flag blocks a new press until the current
 * animation has finished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ButtonTweenScale : BaseObject {

	[SerializeField]Vector2 pressed=Vector2.one*1.03f;

	Vector2 initscale;
	[SerializeField]float interval=0.1f;

	bool isinit=false;
	bool tweenstart=false;

	// Use this for initialization
	protected override void Awake () {
		Init();
	}

	/// <summary>
	/// This can run from both Awake and StarUp, so the guard keeps base.Awake from running twice
	/// and keeps the captured rest scale from changing.
	/// </summary>
	void Init(){
		if(isinit)
			return;
		base.Awake();
		initscale=LocalScale;
		isinit=true;
	}

	public void StarUp(){//ボタン押下ON
		if(tweenstart)
			return;
		Init();
		tweenstart=true;
		StartCoroutine(ITween());

	}

	IEnumerator ITween(){
		float starttime=Time.timeSinceLevelLoad;
		float diff=Time.timeSinceLevelLoad-starttime;
		// Each phase takes half the interval, which is 0.05 s with the default of 0.1.
		// Vector2.Lerp clamps t at 1, so the last frame of each phase lands exactly on its target.
		float half=interval/2;
		while(diff<=half){
			diff=Time.timeSinceLevelLoad-starttime;
			Vector2 scale=Vector2.Lerp(initscale,pressed,diff/half);
			LocalScale=scale;
			yield return null;
		}
		starttime=Time.timeSinceLevelLoad;
		diff=Time.timeSinceLevelLoad-starttime;
		while(diff<=half){
			diff=Time.timeSinceLevelLoad-starttime;
			Vector2 scale=Vector2.Lerp(pressed,initscale,diff/half);
			LocalScale=scale;
			yield return null;
		}

		// The flag is cleared only after the scale is back at initscale, so StarUp works again.
		tweenstart=false;
	}
}
