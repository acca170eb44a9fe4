// Stand-in for NGUI's tweens and IgnoreTimeScale (not a rebuild): only what src/ calls.
using System;
using UnityEngine;

public abstract class UITweener : MonoBehaviour {
	public enum Style { Once, Loop, PingPong }
	public enum Method { Linear, EaseIn, EaseOut, EaseInOut }

	public Style style = Style.Once;
	public Method method = Method.Linear;
	public float duration = 1f;
	public GameObject eventReceiver;
	public string callWhenFinished;
	public float tweenFactor;
	float direction = 1f;

	protected abstract void OnUpdate(float factor);

	protected static T Begin<T>(GameObject go, float duration) where T : UITweener, new() {
		T t = go.GetComponent<T>();
		if (t == null) t = go.AddComponent<T>();
		t.duration = duration;
		t.tweenFactor = 0f;
		t.direction = 1f;
		t.enabled = true;
		return t;
	}

	// Called by each Begin once from and to are set: a zero duration applies the value at once.
	protected void Play() {
		if (duration > 0f) return;
		tweenFactor = 1f;
		Sample(1f);
		enabled = false;
	}

	/// <summary>
	/// This stub advances by Time.deltaTime, so a zero timeScale freezes these tweens, while NGUI's
	/// tweens by default run on real time and keep moving during a pause.
	/// </summary>
	void Update() {
		tweenFactor += (duration > 0f ? Time.deltaTime / duration : 1f) * direction;
		if (style == Style.Loop) {
			if (tweenFactor > 1f) tweenFactor -= (float)Math.Floor(tweenFactor);
		} else if (style == Style.PingPong) {
			if (tweenFactor > 1f) { tweenFactor = Mathf.Clamp01(2f - tweenFactor); direction = -1f; }
			else if (tweenFactor < 0f) { tweenFactor = Mathf.Clamp01(-tweenFactor); direction = 1f; }
		} else if (tweenFactor >= 1f) {
			tweenFactor = 1f;
			Sample(1f);
			enabled = false;
			OnFinished();
			return;
		}
		Sample(tweenFactor);
	}

	/// <summary>
	/// Eases with polynomials (EaseIn f×f, EaseOut 1-(1-f)², EaseInOut 3f²-2f³), while NGUI's
	/// UITweener uses sine-based curves, so in-between values differ but the ends 0 and 1 match.
	/// </summary>
	void Sample(float f) {
		if (method == Method.EaseIn) f = f * f;
		else if (method == Method.EaseOut) f = 1f - (1f - f) * (1f - f);
		else if (method == Method.EaseInOut) f = f * f * (3f - 2f * f);
		OnUpdate(f);
	}

	protected virtual void OnFinished() {
		if (eventReceiver && !string.IsNullOrEmpty(callWhenFinished)) eventReceiver.SendMessage(callWhenFinished);
	}
}

public class TweenScale : UITweener {
	public Vector3 from = Vector3.one, to = Vector3.one;

	protected override void OnUpdate(float f) { transform.localScale = from + (to - from) * f; }

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale) {
		TweenScale t = Begin<TweenScale>(go, duration);
		t.from = go.transform.localScale;
		t.to = scale;
		t.Play();
		return t;
	}
}

public class TweenPosition : UITweener {
	public Vector3 from, to;

	protected override void OnUpdate(float f) { transform.localPosition = from + (to - from) * f; }

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos) {
		TweenPosition t = Begin<TweenPosition>(go, duration);
		t.from = go.transform.localPosition;
		t.to = pos;
		t.Play();
		return t;
	}
}

public class TweenColor : UITweener {
	public Color from = Color.white, to = Color.white;

	protected override void OnUpdate(float f) {
		UIWidget w = GetComponent<UIWidget>();
		if (w != null) w.color = new Color(from.r + (to.r - from.r) * f, from.g + (to.g - from.g) * f,
			from.b + (to.b - from.b) * f, from.a + (to.a - from.a) * f);
	}

	public static TweenColor Begin(GameObject go, float duration, Color color) {
		TweenColor t = Begin<TweenColor>(go, duration);
		UIWidget w = go.GetComponent<UIWidget>();
		t.from = w != null ? w.color : Color.white;
		t.to = color;
		t.Play();
		return t;
	}
}

// Fades the UIWidget on its object, else the UIPanel there; an object with neither is left alone.
public class TweenAlpha : UITweener {
	public float from = 1f, to = 1f;

	float value {
		get {
			UIWidget w = GetComponent<UIWidget>();
			if (w != null) return w.alpha;
			UIPanel p = GetComponent<UIPanel>();
			return p != null ? p.alpha : 1f;
		}
		set {
			UIWidget w = GetComponent<UIWidget>();
			UIPanel p = GetComponent<UIPanel>();
			if (w != null) w.alpha = value;
			else if (p != null) p.alpha = value;
		}
	}

	protected override void OnUpdate(float f) { value = from + (to - from) * f; }

	public static TweenAlpha Begin(GameObject go, float duration, float alpha) {
		TweenAlpha t = Begin<TweenAlpha>(go, duration);
		t.from = t.value;
		t.to = alpha;
		t.Play();
		return t;
	}
}

public class IgnoreTimeScale : MonoBehaviour {
	float lastTime;
	bool started;

	protected float UpdateRealTimeDelta() {
		float now = Time.realtimeSinceStartup;
		float delta = started ? now - lastTime : 0f;
		started = true;
		lastTime = now;
		return delta;
	}
}
