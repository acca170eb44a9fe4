/*
 * Plays a one-shot win pulse on a reel symbol. Begin attaches the component and records the curve
 * length, and each Update scales the symbol by the elemet_win curve in unscaled time. While the
 * curve is at or above 1.19 the symbol is drawn higher, unrotated and pulsed grey. When the curve
 * falls back, depth, rotation and colour are restored, and the component removes itself after the
 * last keyframe.
 */
using UnityEngine;

public class TweenMark : IgnoreTimeScale {
	
	private Vector3 m_scale = Vector3.one;
	
	private float startTime=0;
	private float playTime=0;
	private AnimationCurve curve;
	
	private bool isTweenColor=false;
	
	void Update(){
		float delta = UpdateRealTimeDelta();
		startTime += delta;
		
		// The ratio tested below is therefore the curve value itself.
		transform.localScale = m_scale * curve.Evaluate(startTime);
		
		// A jackpot child is scaled by 1.1 over the curve, which keeps it at 1.1 times the base: a
		// curve value of 1.25 gives a local scale of 0.88, and 1.25 × 0.88 = 1.1.
		if(transform.childCount > 0)
			if(GetComponent<UIBarabanSprite>().markInfo.subMarkInfo.markType == EExtraMarkType.jackpot)
				transform.GetChild(0).localScale = new Vector3(1.1f/curve.Evaluate(startTime), 1.1f/curve.Evaluate(startTime));

		
		if(!isTweenColor)
			if(transform.localScale.x/m_scale.x >= 1.19f)
			{
				GetComponent<UIBarabanSprite>().depth = 15;
			    if(transform.childCount>0)
					if(GetComponent<UIBarabanSprite>().markInfo.subMarkInfo.markType == EExtraMarkType.jackpot)
					{
						// The angle is copied before the parent is zeroed, so the child keeps the
						// angle shown on screen.
						transform.GetChild(0).localRotation = Quaternion.Euler(transform.localRotation.eulerAngles);
					}
					else
					{
						transform.GetChild(0).GetComponent<UISprite>().depth = 16;		
					}
				transform.localRotation = Quaternion.Euler(0, 0, 0);	
				isTweenColor = true;
				TweenColor.Begin(gameObject, 0.125f, Color.gray).style=UITweener.Style.PingPong;
				if(transform.childCount>0)
					if(GetComponent<UIBarabanSprite>().markInfo.subMarkInfo.markType != EExtraMarkType.jackpot)
						TweenColor.Begin(transform.GetChild(0).gameObject, 0.125f, Color.gray).style=UITweener.Style.PingPong;
			}			
					
		if(isTweenColor)
			if(transform.localScale.x/m_scale.x < 1.19f)
			{
				isTweenColor = false;
					
				// A jackpot with a child returns to depth 9, and all other symbols return to 5.
				if(transform.childCount>0 && GetComponent<UIBarabanSprite>().markInfo.subMarkInfo.markType == EExtraMarkType.jackpot)
					{
						GetComponent<UIBarabanSprite>().depth = 9;				
						transform.GetChild(0).localRotation = Quaternion.Euler(0, 0, 0);
					}
					else
					{
						GetComponent<UIBarabanSprite>().depth = 5;
					}
				GetComponent<UIBarabanSprite>().SetRotation();
				Destroy(GetComponent<TweenColor>());
				GetComponent<UIBarabanSprite>().color = Color.white;
				if(transform.childCount>0)
					if(GetComponent<UIBarabanSprite>().markInfo.subMarkInfo.markType != EExtraMarkType.jackpot)
					{
						Destroy(transform.GetChild(0).GetComponent<TweenColor>());
						transform.GetChild(0).GetComponent<UISprite>().color = Color.white;
						transform.GetChild(0).GetComponent<UISprite>().depth = 6;		
					}	
			}		
		if(startTime >= playTime)
		{
			GetComponent<UIBarabanSprite>().MakePixelPerfect();	
			Destroy(this);
		}
	}
	
	public static TweenMark Begin(GameObject go, Vector3 scale)
	{
		TweenMark comp = go.AddComponent<TweenMark>();
		comp.curve = SlotTweenManager.get_curve(ETweenType.elemet_win);
		// Next, playTime becomes the latest keyframe time. With no keys it stays 0, and the first
		// Update ends the tween.
		comp.m_scale = scale;
		// setting playtime
		foreach(Keyframe kf in comp.curve.keys)
			if( kf.time > comp.playTime )
				comp.playTime = kf.time;
		return comp;
	}
}
