// Stand-in for NGUI's widgets and atlas (not a rebuild): only what src/ calls; the art is blank.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour {
	public Color color = Color.white;
	public int depth;
	public int width = 100;
	public int height = 100;

	public float alpha { get { return color.a; } set { color.a = value; } }

	public virtual void MakePixelPerfect() { }
}

public class UILabel : UIWidget {
	public string text = "";
	public int fontSize = 16;
	public Color effectColor = Color.black;
}

public class UISpriteData {
	public string name;
	public int x, y, width, height;
}

public class UISprite : UIWidget {
	public string spriteName;
	public UIAtlas atlas;

	public UISpriteData GetAtlasSprite() {
		return atlas != null && spriteName != null ? atlas.GetSprite(spriteName) : null;
	}

	public void SetDimensions(int w, int h) { width = w; height = h; }

	public override void MakePixelPerfect() {
		UISpriteData sd = GetAtlasSprite();
		if (sd != null) SetDimensions(sd.width, sd.height);
	}
}

// A placeholder atlas: each new sprite name gets the next 64x64 cell (16 a row) of one clear texture.
public class UIAtlas : MonoBehaviour {
	const int Cell = 64, PerRow = 16;
	Dictionary<string, UISpriteData> sprites = new Dictionary<string, UISpriteData>();
	Texture2D tex;

	public Texture texture {
		get {
			int need = (sprites.Count + PerRow - 1) / PerRow * Cell;
			if (tex == null || tex.height < need) tex = new Texture2D(Cell * PerRow, Math.Max(256, need));
			return tex;
		}
	}

	/// <summary>
	/// In this stub any name gets a sprite, with a new cell on first request, whereas NGUI's
	/// UIAtlas.GetSprite returns null for a name the atlas lacks.
	/// </summary>
	public UISpriteData GetSprite(string name) {
		UISpriteData sd;
		if (!sprites.TryGetValue(name, out sd)) {
			int i = sprites.Count;
			sd = new UISpriteData { name = name, x = i % PerRow * Cell, y = i / PerRow * Cell, width = Cell, height = Cell };
			sprites[name] = sd;
		}
		return sd;
	}
}

public class UITexture : UIWidget {
	public Material material;

	public override void MakePixelPerfect() {
		if (material != null && material.mainTexture != null) { width = material.mainTexture.width; height = material.mainTexture.height; }
	}
}
