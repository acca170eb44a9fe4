/*
 * Provides scale and value tweens. SlotTweenManager supplies fixed curves and their length.
 * SlotTweenScale multiplies a base scale by the curve each frame until the last key's time, then
 * messages a receiver. TweenValue lerps a number into a label over an NGUI tween.
 */
using UnityEngine;

public static class SlotTweenManager
{
	public static AnimationCurve get_curve(ETweenType type)
	{
		switch (type)
		{
		case ETweenType.elemet_win:
			// elemet_win swells to 1.25 at 0.4 s and settles back to 1 by 0.8 s; show grows from 0
			// to 1 and hide shrinks from 1 to 0, each over 0.3 s.
			return new AnimationCurve(new Keyframe(0, 1), new Keyframe(0.4f, 1.25f), new Keyframe(0.8f, 1));
		case ETweenType.window_show:
			return new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.3f, 1));
		default:
			return new AnimationCurve(new Keyframe(0, 1), new Keyframe(0.3f, 0));
		}
	}

	public static float get_length(AnimationCurve curve)
	{
		// The length is the last key's time, such as 0.8 for elemet_win.
		return curve.keys[curve.keys.Length - 1].time;
	}
}

// Scales an object along a SlotTweenManager curve, then sends functionName to eventReceiver.
public class SlotTweenScale : MonoBehaviour
{
	public GameObject eventReceiver;
	public string functionName;

	AnimationCurve curve;
	Vector3 scale;
	float time;

	public static SlotTweenScale Begin(GameObject go, ETweenType type, Vector3 scale)
	{
		SlotTweenScale tween = go.GetComponent<SlotTweenScale>();
		// An existing component is reused, so a second Begin restarts the tween instead of
		// stacking another.
		if (tween == null) tween = go.AddComponent<SlotTweenScale>();
		tween.curve = SlotTweenManager.get_curve(type);
		tween.scale = scale;
		tween.time = 0;
		tween.enabled = true;
		go.transform.localScale = scale * tween.curve.Evaluate(0);
		return tween;
	}

	void Update()
	{
		time += Time.deltaTime;
		// The final frame evaluates at or beyond the last key, so the scale holds the curve's end
		// value before the message is sent.
		transform.localScale = scale * curve.Evaluate(time);
		if (time < SlotTweenManager.get_length(curve))
			return;
		enabled = false;
		if (eventReceiver != null && !string.IsNullOrEmpty(functionName))
			eventReceiver.SendMessage(functionName);
	}
}

// Counts a label from one value to another; callWhenFinished is sent upwards from its object.
public class TweenValue : UITweener
{
	UILabel label;
	float from, to;
	string format;

	public static TweenValue BeginUILabel(GameObject go, Transform labelTransform, float duration, float from, float to, string format)
	{
		TweenValue tween = Begin<TweenValue>(go, duration);
		tween.label = labelTransform.GetComponent<UILabel>();
		tween.from = from;
		tween.to = to;
		tween.format = format;
		// Writes the start value at once, before the first tween frame; with format {0:0} and from
		// 1000, the label reads 1000.
		tween.OnUpdate(0);
		tween.Play();
		return tween;
	}

	protected override void OnUpdate(float factor)
	{
		label.text = string.Format(format, Mathf.Lerp(from, to, factor));
	}

	protected override void OnFinished()
	{
		if (!string.IsNullOrEmpty(callWhenFinished))
			gameObject.SendMessageUpwards(callWhenFinished);
	}
}
