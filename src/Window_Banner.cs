/*
 * Shows a Banner's texture in a window with the close button at the image's corner. A click opens
 * the banner URL, and the texture and material made here are freed when the window closes.
 */
using UnityEngine;

public class Window_Banner : WindowBase 
{
	public UITexture bannerTexture;
	public UIButton buttonClose;
	private Banner banner;

	public override EGameWindow GetWindowType()
	{
		return EGameWindow.wnd_banner;
	}
	
	public override void Init(object init_params)
	{
		if(init_params != null && init_params is Banner)
		{
			banner = (Banner)init_params;
			bannerTexture.material = new Material( Shader.Find("Unlit/Transparent Colored") );
			bannerTexture.material.mainTexture= banner.texture;
			bannerTexture.MakePixelPerfect();

			Vector2 size = new Vector2(banner.texture.width, banner.texture.height);
			Vector3 p = buttonClose.transform.localPosition;
			// Offsets the button by half the texture size, so a 400×300 texture puts it at (200,
			// 150).
			p.x = size.x * 0.5f;
			p.y = size.y * 0.5f;
			buttonClose.transform.localPosition = p;


		}
	}

	void OnBannerClick()
	{
		// Without a URL the click does nothing and the window stays open.
		if(banner != null && !string.IsNullOrEmpty(banner.url))
		{
			Application.OpenURL(banner.url);
			hide();
		}
	}

	public override void OnWindowClose()
	{
		DestroyImmediate(bannerTexture.material.mainTexture);
		DestroyImmediate(bannerTexture.material);
		
	}
}
