/*
 * Base for popup windows. Awake sets the shadow's alpha and shrinks the window. show plays a sound
 * and scales the window in, then OnWindowShow runs; hide fades the shadow and scales it out, then
 * OnEndHide runs the close hook, tells WindowManager, calls OnWindowCloseAction and destroys the
 * object. Without a window transform, both callbacks run at once. For the settings and help types
 * the ad banner is shown and hidden at those points unless the "disable ads" flag is set.
 */
using System;
using UnityEngine;

public class WindowBase : MonoBehaviour 
{
    public WindowData windowData;

	public Transform window;
    public UISprite backgound_shadow;
    public bool custom_sound_open = false;
    public bool custom_sound_close = false;

    public string sound_name_open = string.Empty;
    public string sound_name_close = string.Empty;

    internal Action<WindowData> OnWindowCloseAction;

    internal virtual float get_shadow_alfa()
    {
        return 0.66f;
    }

    internal virtual bool CanShowBanner()
    {
        return false;
    }

    
	public virtual EGameWindow GetWindowType()
	{
		return EGameWindow.wnd_invalid;
	}
	
	public virtual bool OnlyOneInList()
	{
		return true;
	}
	
	public virtual void Init(object init_params)
	{
		
	}

    private void Awake()
    {
        if (backgound_shadow != null)
        {
            // With a duration of 0, the shadow takes get_shadow_alfa's value (0.66 by default) at
            // once.
            TweenAlpha.Begin(backgound_shadow.gameObject, 0f, get_shadow_alfa());
        }

        if (window != null)
        {
            // Starting at 1% scale lets the tween in show grow the window to full size.
            window.transform.localScale = new Vector3(0.01f, 0.01f, 1);
        }
    }

	public void show()
	{
        if (custom_sound_open)
        {
            // With custom sound on, an empty name means no sound at all. The default sound plays
            // only when custom sound is off.
            if (sound_name_open != string.Empty) SoundManager.PlayFX(sound_name_open, false);
        }
        else
        {
            SoundManager.PlayFX("window-open", false);
        }

        if (window != null)
        {
            SlotTweenScale job = SlotTweenScale.Begin(window.gameObject, ETweenType.window_show, Vector3.one);
            // The receiver and method name are how the tween reports its end, so renaming
            // OnWindowShow means changing this string too.
            job.eventReceiver = this.gameObject;
            job.functionName = "OnWindowShow";
        }
        else OnWindowShow();
	}

    public virtual void OnWindowShow()
    {
        EGameWindow windowType = GetWindowType();
        if (!World.GetBool("disable ads") &&
            (windowType.Equals(EGameWindow.wnd_settings) || 
             windowType.Equals(EGameWindow.wnd_help)))
        {
            GoogleAdsHandler.ShowBanner();
        }
    }

	public virtual void hide()
	{
        if (custom_sound_close)
        {
            if (sound_name_close != string.Empty) SoundManager.PlayFX(sound_name_close, false);
        }
        else
        {
            SoundManager.PlayFX("window-close", false);
        }
        if (backgound_shadow != null)
        {
            TweenAlpha.Begin(backgound_shadow.gameObject, 0.3f, 0f);
        }
        if (window != null)
        {
            SlotTweenScale job = SlotTweenScale.Begin(window.gameObject, ETweenType.window_hide, Vector3.one);
            job.eventReceiver = this.gameObject;
            job.functionName = "OnEndHide";
        }
        else OnEndHide();
	}

	private void OnEndHide()
	{
        // Subclass cleanup runs first, while the object still exists, and Destroy comes last.
        OnWindowClose();
		WindowManager.OnWindowClose(this);
	    if (OnWindowCloseAction != null)
	    {
		    OnWindowCloseAction(windowData);
	    }

        EGameWindow windowType = GetWindowType();
        if (!World.GetBool("disable ads") &&
            (windowType.Equals(EGameWindow.wnd_settings) ||
             windowType.Equals(EGameWindow.wnd_help)))
        {
            GoogleAdsHandler.HideBanner();
        }

        Destroy(gameObject);
	}

    /// <summary>
    /// Вызывается перед закрытием окна
    /// нельзя античить, так как сразу после OnWindowClose мы уничтожаем окно.
    /// </summary>
    public virtual void OnWindowClose()
    {
        
    }
	
	public virtual void OnBack()
	{
		hide();		
	}
}
