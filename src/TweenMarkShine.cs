/*
 * Pulses a reel symbol along the elemet_win curve in unscaled time while a rotated shine sprite
 * slides across it. Begin gives the symbol a child panel clipped by a mask cut from the symbol's
 * own atlas pixels, with the shine inside, and later calls reuse that panel. While the curve is at
 * or above 1.19 the shine tweens across and the symbol's depth is 1; below that, the shine jumps
 * back and depth returns to 0. After the last keyframe, onFinish runs and the component removes
 * itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class TweenMarkShine : IgnoreTimeScale {
	
	private Vector3 m_scale = Vector3.one;
	
	private float startTime=0;
	private float playTime=0;
	private AnimationCurve curve;
	
	private bool isTweenPos=false;
	private EventDelegate.Callback onFinish;
	
	
	/// <summary>
	/// Shared by all instances and keyed by sprite name, so each symbol's mask is built once and
	/// kept.
	/// </summary>
	private static Dictionary<string , Texture2D> masks = new Dictionary<string, Texture2D>();
	
	private GameObject shine;
	
	void Update(){
		float delta = UpdateRealTimeDelta();
		startTime += delta;
		
		transform.localScale = m_scale * curve.Evaluate(startTime);
		if(!isTweenPos)
			if(transform.localScale.x/m_scale.x >= 1.19f)
			{	
				isTweenPos = true;
				GetComponent<UIWidget>().depth = 1;
				if(shine!=null)
					TweenPosition.Begin(shine, 1f, new Vector3(100,-100));
			}			
		
		if(isTweenPos)
			if(transform.localScale.x/m_scale.x < 1.19f)
			{
				isTweenPos = false;	
				GetComponent<UIWidget>().depth = 0;
				if(shine!=null)
				{				
					Destroy(shine.GetComponent<TweenPosition>());
					shine.transform.localPosition = new Vector3(-100, 100);
				}
			}
					
		if(startTime >= playTime)
		{
			GetComponent<UIBarabanSprite>().MakePixelPerfect();		
			if(onFinish!=null)
				onFinish();
			Destroy(this);
		}
	}
	
	public static TweenMarkShine Begin(GameObject go, Vector3 scale, EventDelegate.Callback del=null)
	{		
		
		UISprite sprite = go.GetComponent<UISprite>();
		// Empty marks get no effect, and the caller receives null.
		if(sprite.spriteName == "mark_empty")
			return null;
		TweenMarkShine comp = go.AddComponent<TweenMarkShine>();
		comp.onFinish = del;
		comp.curve = SlotTweenManager.get_curve(ETweenType.elemet_win);
		comp.m_scale = scale;
		
		Transform trans;
		
		if(go.GetComponentInChildren<UIPanel>()==null)
		{
			GameObject panelGO = NGUITools.AddChild(go);
			UIPanel panel = panelGO.AddComponent<UIPanel>();
			panel.clipping = UIDrawCall.Clipping.TextureMask;
			
			UISpriteData sd = sprite.GetAtlasSprite();
			panel.depth = 12;
			// The clip region and the mask are both three sprite sizes across. Only the centre
			// block, starting at (width, height), holds the sprite's pixels, and the rest is
			// transparent.
			panel.baseClipRegion = new Vector4(0,0,sd.width*3,sd.height*3);
			Texture2D mask;
			if(masks.ContainsKey(sprite.spriteName))
				mask = masks[sprite.spriteName];
			else
			{
				mask = new Texture2D(sd.width*3, sd.height*3, TextureFormat.ARGB32, false);
				
				Color color = Color.clear;
				Color[] clearArray = new Color[mask.width * mask.height];
				
				for(int i=0;i<clearArray.Length;i++)
					clearArray[i] = color;
				
				
				mask.SetPixels(clearArray);
		
				UIAtlas atlas = sprite.atlas;
				
				Texture2D inputTex = atlas.texture as Texture2D;
				Color[] pixels;
				
				try
				{
					// Atlas y counts from the top and GetPixels counts from the bottom: in a
					// 1024-high atlas, a sprite at y 100 that is 50 high starts at row 874. If
					// this throws, the new panel and component are destroyed and null is returned.
					pixels = inputTex.GetPixels(sd.x, inputTex.height - sd.y - sd.height, sd.width,sd.height);
				}
				catch(UnityException ue)
				{
					Debug.LogError("An exception was thrown: " + ue.Message);
					Destroy(panelGO);
					Destroy(comp);
					return null;
				}
				
				mask.SetPixels(sd.width, sd.height, sd.width, sd.height, pixels);

				mask.Apply();
				masks.Add(sprite.spriteName, mask);
			}
			panel.clipTexture = mask;
			
			UISprite sh = NGUITools.AddSprite(panelGO, World.GameAtlas, "shine", 0);
			sh.SetDimensions(133, 282);
			
			trans = sh.transform;
			
			trans.localPosition = new Vector3(-100, 100);
		}
		else trans=go.GetComponentInChildren<UIPanel>().transform.GetChild(0);
		
		trans.localRotation = Quaternion.Euler(0,0,-45);
		comp.shine = trans.gameObject;
		
		
		// setting playtime
		foreach(Keyframe kf in comp.curve.keys)
			if( kf.time > comp.playTime )
				comp.playTime = kf.time;
		return comp;
	}
}
