/*
 * Shows a mega-win celebration and mirrors the big-win window, with its own sounds and count-up
 * timing. Init checks for a float array of win amount, bet multiplier and two limits, mutes the
 * music and starts looping texture and coin animations. OnWindowShow runs the timed count-up,
 * enables skip, fades and hides; hideClick ends it early, and hide restores the music volume.
 */
using System.Collections;
using UnityEngine;

// ReSharper disable once CheckNamespace

public  class Window_WinMegaWin : WindowBase
{
	#region Fields

	public GameObject			moneyLabel;
	public Texture2D[]			textures;
	public Material				mat;
	public Material				matTrans;
	public Material[]			coinMats;
	public Texture2D[]			coinsAnim;
	private int					texCount;
	
	private float				winAmount;
	private float				totalBetMul;
	private float				limitBottom;
	private float				limitTop;
	
	public GameObject[]			winObjs;
	
	private bool				isClick;
	
	public UIButton				hideButton;
	
	private float				time;

	#endregion

	#region Public

	public Window_WinMegaWin()
	{
	}
	
	public override EGameWindow GetWindowType()
	{
		return EGameWindow.wnd_mega_win;
	}

	#endregion

	#region Private

	internal override bool CanShowBanner()
	{
		return true;
	}
	
	private void Update()
	{
		time += Time.deltaTime;
	}

	#endregion

	#region Protected

	#region Methods

	public override void Init(object init_params)
	{
		// Any value other than a float array closes the window at once. A float array must hold at
		// least four values.
		if ((init_params == null) || !((init_params) is float[]))
		{
			hide();
			return;
		}

		foreach (GameObject win in winObjs)
		{
			win.GetComponent<MeshRenderer>().material = mat;
		}
		
		float[] args		= (float[]) init_params;
		winAmount			= args[0];
		totalBetMul			= args[1];
		limitBottom			= args[2];
		limitTop			= args[3];

		SoundManager.SetBgMusicVolume(0);
		
		StartCoroutine(textureAnim());
		StartCoroutine(coinAnim());
	}
	
	private IEnumerator textureAnim()
	{
		while (true)
		{
			// texCount advances one frame every 0.1 seconds and wraps to 0 at the end of the
			// array.
			mat.mainTexture = textures[texCount];
			texCount++;
			
			if (texCount == textures.Length)
			{
				texCount = 0;
			}
			
			yield return new WaitForSeconds(0.1f);
		}
	}

	public override void OnWindowShow()
	{
		base.OnWindowShow();
		StartCoroutine(hideD());
	}

	private IEnumerator coinAnim()
	{
		int iCoinCount = 0;
		while (coinsAnim!=null)
		{
			if (iCoinCount == coinsAnim.Length)
			{
				iCoinCount = 0;
			}
			// The three coin materials play the same frames at offsets of 0, 8 and 17, wrapping
			// modulo Length - 1: with 20 frames and a counter of 5, they show frames 5, 13 and 3.
			coinMats[0].mainTexture = coinsAnim[iCoinCount];
			coinMats[1].mainTexture = coinsAnim[(iCoinCount + 8)%(coinsAnim.Length-1)];
			coinMats[2].mainTexture = coinsAnim[(iCoinCount + 17)%(coinsAnim.Length-1)];
			
            yield return new WaitForSeconds(0.066f);
            iCoinCount++;
		}
	}

	private IEnumerator hideD()
	{
		yield return new WaitForSeconds(0.6f);
		
		// The bet's fraction between the limits is capped at 1 from above but not floored. Limits
		// 10 and 20 with a bet of 15 give 5.5 seconds, a bet of 25 gives 6 seconds, and a bet
		// below 10 gives less than 5.
		float duration = 5.0f + ((((totalBetMul - limitBottom) / (limitTop - limitBottom))>1)?1: (((totalBetMul - limitBottom) / (limitTop - limitBottom))*1));
		TweenValue tv		= TweenValue.BeginUILabel(moneyLabel, moneyLabel.transform, duration, 0, winAmount, "{0:0}");
		tv.callWhenFinished	= "OnEndTweenMoney";
		
		yield return new WaitForSeconds(0.4f);
		hideButton.isEnabled = true;
		
		// Gives the count-up and the skip button 5.5 seconds before the three children fade and
		// the window hides itself.
		yield return new WaitForSeconds(5.5f);

		TweenAlpha.Begin(transform.GetChild(0).gameObject, 0.5f, 0);
		TweenAlpha.Begin(transform.GetChild(1).gameObject, 0.5f, 0);
		TweenAlpha.Begin(transform.GetChild(2).gameObject, 0.5f, 0);
		yield return new WaitForSeconds(0.6f);

		hide();
	}
	
	public void hideClick()
	{
		hideButton.isEnabled = false;
		isClick = true;
		
		// A click within the first 5 seconds since the component started replaces the looping
		// sound with the ending sound.
		if(time < 5.0f)
		{
			SoundManager.StopFX("mega_win");
			SoundManager.PlayFX("Mega Win Ending");
		}

		TweenAlpha tw = TweenAlpha.Begin(gameObject, 0.5f, 0);
		
		TweenAlpha.Begin(transform.GetChild(0).gameObject, 0.5f, 0);
		TweenAlpha.Begin(transform.GetChild(1).gameObject, 0.5f, 0);
		TweenAlpha.Begin(transform.GetChild(2).gameObject, 0.5f, 0);
		
		matTrans.SetColor("_Color", Color.white);
		foreach (GameObject win in winObjs)
		{
			win.GetComponent<MeshRenderer>().material = matTrans;
			TweenAlpha.Begin(win, 0.5f, 0);
		}
		
		// The tween on the root object calls hide on this object once its fade finishes.
		tw.eventReceiver = gameObject;
		tw.callWhenFinished = "hide";
	}
	
	public override void hide()
	{
		base.hide();

		// Runs after the base hide, setting the music back to the current screen's background
		// volume.
		SoundManager.SetBgMusicVolume(ScreenManager.get_current_screen().GetBackgroundVolume());
	}

	private void OnEndTweenMoney()
	{
		if (moneyLabel != null)
		{
			// Replaces the integer count-up text with the exact amount, showing up to two
			// decimals.
			moneyLabel.GetComponent<UILabel>().text = string.Format("{0:0.##}", winAmount);
		}
	}

	public override void OnBack()
	{
		// no back
	}
	#endregion

	#endregion
}
