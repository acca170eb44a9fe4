/*
 * Drives a timed bonus button that is enabled once the player's next bonus time has passed. A
 * click pays the bonus coins, shows the bonus window and restarts the wait. The bonus timer
 * expiring in TimerManager enables the button again. The enabled state sets both the timer label,
 * "READY" or counting, and a pulsing tween on the clock sprite.
 */
using UnityEngine;
using System;

public class BonusByTimerButton : MonoBehaviour
{
	public UISprite clockSprite;
	public BoxCollider _collider;
	
	public TimerView timerView;
	
	void Awake()
	{
		TimerManager.OnTimerExpire += OnTimerExpire;
		
		SetBtnEnable(World.player.get_next_bonus_time()<= DateTime.Now);
	}
	
	void OnTimerExpire(ETimer timer)
	{
		if (timer == ETimer.bonus)
		{
			timerView.Stop();
			SetBtnEnable(true);
		}
	}
	
	void OnClick()
	{
		// A running timer means the bonus is not yet due, so the click is ignored.
		if (timerView.isEnable())
		{
			return;
		}
		
		update_bonus();
	}

	void SetBtnEnable(bool _enable)
	{
		if (timerView != null && timerView.labelTimer != null)
		{
			if (_enable)
			{
				timerView.Stop();
				timerView.labelTimer.text = "READY";
				timerView.labelTimer.color = Color.white;
			}
			else
			{
				timerView.labelTimer.color = Color.white;
				timerView.Play();
			}
		}
		
		if (clockSprite != null)
		{
			if (_enable)
			{
				// Pulses the clock, ping-ponging between its current scale and 5% larger, with 0.8
				// seconds per direction.
				TweenScale tween = TweenScale.Begin(clockSprite.gameObject, 0.8f, clockSprite.transform.localScale * 1.05f);
				tween.from = clockSprite.transform.localScale;
				tween.style = UITweener.Style.PingPong;
			}
			else
			{
				// Removing the tween stops the pulse, and MakePixelPerfect then resets the sprite
				// to its native size.
				TweenScale tween = clockSprite.gameObject.GetComponent<TweenScale>();
				if (tween != null)
				{
					Destroy(tween);
				}
				clockSprite.color = Color.white;
				clockSprite.MakePixelPerfect();
			}
		}
		
	}
	
	void update_bonus()
	{
		// Resets the next bonus time before paying out, then disables the button so the timer view
		// plays again.
		World.player.reset_next_bonus_time();

		World.player.update_monets(World.player.get_bonus_coins());
		WindowManager.show_window(EGameWindow.wnd_bonus_by_timer, new object[] { World.player.get_bonus_coins(), Localization.Get("lbl_bonus_title"), Localization.Get("lbl_bonus_text") }, null);
		SoundManager.PlayFX("sfx_alchemy_game_over");

		SetBtnEnable(false);
	}
	
	void OnDestroy()
	{
		TimerManager.OnTimerExpire -= OnTimerExpire;
	}
}
