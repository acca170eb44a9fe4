using System;
using System.Collections.Generic;
using UnityEngine;

// Keeps what plays and the music volume, and logs them (the sound assets are not part of the scripts).
public static class SoundManager
{
	public static readonly List<string> playing = new List<string>();
	public static float bgMusicVolume = 1f;

	public static void PlayFX(string name, bool restart = false)
	{
		playing.Remove(name);
		playing.Add(name);
		Debug.Log("sound: " + name);
	}

	public static void StopFX(string name)
	{
		playing.Remove(name);
		Debug.Log("sound stopped: " + name);
	}

	public static void SetBgMusicVolume(float volume)
	{
		bgMusicVolume = volume;
		Debug.Log("music volume: " + volume);
	}
}

public class ScreenManager
{
	static ScreenManager current = new ScreenManager();
	public EScreen screen = EScreen.slot;
	public float backgroundVolume = 0.8f;

	public static ScreenManager get_current_screen()
	{
		return current;
	}

	public static void load_screen(EScreen screen)
	{
		current = new ScreenManager { screen = screen };
		Application.LoadLevel(screen.ToString());
	}

	public float GetBackgroundVolume()
	{
		return backgroundVolume;
	}
}

// Raises OnTimerExpire once each time the player's next bonus time passes.
public class TimerManager : MonoBehaviour
{
	public static event Action<ETimer> OnTimerExpire;
	DateTime expired;

	void Update()
	{
		DateTime next = World.player.get_next_bonus_time();
		if (next == expired || next > DateTime.Now)
			return;
		expired = next;
		if (OnTimerExpire != null) OnTimerExpire(ETimer.bonus);
	}
}

// Counts the time left to the player's next bonus down in labelTimer while playing.
public class TimerView : MonoBehaviour
{
	public UILabel labelTimer;
	bool playing;

	public void Play()
	{
		playing = true;
		Update();
	}

	public void Stop()
	{
		playing = false;
	}

	public bool isEnable()
	{
		return playing;
	}

	void Update()
	{
		if (!playing)
			return;
		TimeSpan left = World.player.get_next_bonus_time() - DateTime.Now;
		if (left < TimeSpan.Zero) left = TimeSpan.Zero;
		labelTimer.text = string.Format("{0:00}:{1:00}:{2:00}", (int)left.TotalHours, left.Minutes, left.Seconds);
	}
}
