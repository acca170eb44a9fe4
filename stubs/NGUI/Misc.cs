// Stand-in for NGUI's buttons, NGUITools, EventDelegate and Localization (not a rebuild): only what src/ calls.
using System.Collections.Generic;
using UnityEngine;

public class UIButtonColor : MonoBehaviour {
	public enum State { Normal, Hover, Pressed, Disabled }

	public State state = State.Normal;

	public void SetState(State s, bool immediate) { state = s; }
}

public class UIButton : UIButtonColor {
	// With a BoxCollider the collider says whether the button takes input, else the behaviour does.
	public bool isEnabled {
		get {
			BoxCollider c = GetComponent<BoxCollider>();
			return c != null ? c.enabled : enabled;
		}
		set {
			BoxCollider c = GetComponent<BoxCollider>();
			if (c != null) c.enabled = value;
			else enabled = value;
			SetState(value ? State.Normal : State.Disabled, true);
		}
	}
}

public static class NGUITools {
	public static GameObject AddChild(GameObject parent) {
		GameObject go = new GameObject("GameObject");
		go.transform.parent = parent.transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		return go;
	}

	public static UISprite AddSprite(GameObject go, UIAtlas atlas, string spriteName, int depth) {
		GameObject child = AddChild(go);
		child.name = "Sprite";
		UISprite s = child.AddComponent<UISprite>();
		s.atlas = atlas;
		s.spriteName = spriteName;
		s.depth = depth;
		return s;
	}
}

public class EventDelegate {
	public delegate void Callback();
}

// Reads Resources/Localization.* once: lines `KEY,Text`, split at the first comma; an unknown key is returned as is.
public static class Localization {
	static Dictionary<string, string> texts;

	public static string Get(string key) {
		if (texts == null) {
			texts = new Dictionary<string, string>();
			TextAsset asset = Resources.Load<TextAsset>("Localization");
			if (asset != null)
				foreach (string raw in asset.text.Split('\n')) {
					string line = raw.TrimEnd('\r');
					int i = line.IndexOf(',');
					if (i <= 0) continue;
					string v = line.Substring(i + 1);
					if (v.Length > 1 && v[0] == '"' && v[v.Length - 1] == '"') v = v.Substring(1, v.Length - 2).Replace("\"\"", "\"");
					texts[line.Substring(0, i).Trim()] = v;
				}
		}
		string text;
		return key != null && texts.TryGetValue(key, out text) ? text : key;
	}
}
