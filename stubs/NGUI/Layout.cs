// Stand-in for NGUI's panels, grid, scroll view and spring (not a rebuild): only what src/ calls.
using System;
using UnityEngine;

public class UIGrid : MonoBehaviour {
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool repositionNow;

	void Update() {
		if (!repositionNow) return;
		int x = 0, y = 0;
		foreach (Transform t in transform) {
			if (!t.gameObject.activeSelf) continue;
			t.localPosition = new Vector3(x * cellWidth, -y * cellHeight, t.localPosition.z);
			if (arrangement == Arrangement.Horizontal) { if (++x >= maxPerLine && maxPerLine > 0) { x = 0; y++; } }
			else if (++y >= maxPerLine && maxPerLine > 0) { y = 0; x++; }
		}
		repositionNow = false;
	}
}

public static class UIDrawCall {
	public enum Clipping { None, TextureMask, SoftClip }
}

/// <summary>
/// This stub only holds values, whereas NGUI's UIPanel draws its widgets and clips them to
/// baseClipRegion.
/// </summary>
public class UIPanel : MonoBehaviour {
	public int depth;
	public float alpha = 1f;
	public UIDrawCall.Clipping clipping = UIDrawCall.Clipping.None;
	public Vector4 baseClipRegion;
	public Texture2D clipTexture;
}

public class UIScrollBar : MonoBehaviour {
	public float value;
}

public class UIScrollView : MonoBehaviour {
	public delegate void OnDragNotification();

	public OnDragNotification onDragStarted;
	public OnDragNotification onStoppedMoving;
	public UIScrollBar verticalScrollBar;

	// A whole drag at once (the host's drag command): start, move along x, stop.
	public void Drag(float dx) {
		if (onDragStarted != null) onDragStarted();
		Vector3 p = transform.localPosition;
		p.x += dx;
		transform.localPosition = p;
		if (onStoppedMoving != null) onStoppedMoving();
	}
}

/// <summary>
/// Empty here, whereas NGUI's UIDragScrollView passes drags on its object to a scroll view.
/// </summary>
public class UIDragScrollView : MonoBehaviour { }

public class SpringPanel : MonoBehaviour {
	public Vector3 target;
	public float strength = 10f;

	public static SpringPanel Begin(GameObject go, Vector3 pos, float strength) {
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.enabled = true;
		return sp;
	}

	void Update() {
		Vector3 p = transform.localPosition;
		p = p + (target - p) * (1f - (float)Math.Exp(-strength * Time.deltaTime));
		Vector3 d = target - p;
		if (d.x * d.x + d.y * d.y + d.z * d.z < 0.25f) { p = target; enabled = false; }
		transform.localPosition = p;
	}
}
