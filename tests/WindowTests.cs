/*
 * Tests of the pop-up windows. Each one opens a window through WindowManager.show_window or the
 * "show" command, then advances game time with "wait" or PlayerLoop.Step, and checks the open and
 * close tweens, sounds, the banner, music volume, count-up labels and the coins each bonus pays.
 * Close callbacks record the WindowData they receive, so the tests can check which window reported
 * closing.
 */
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using Xunit;

public class WindowTests
{
	static GameObject Find(string name) => PlayerLoop.Find(name);
	static string Text(string name) => Find(name).GetComponent<UILabel>().text;
	/// <summary>
	/// Assumes at least one sound has played since the game started.
	/// </summary>
	static string Last() => SoundManager.playing[SoundManager.playing.Count - 1];

	[Fact]
	public void WindowTweensInOnceShowsTheBannerAndBackClosesIt()
	{
		Host.NewGame();
		WindowData closed = null;
		WindowManager.show_window(EGameWindow.wnd_help, null, d => closed = d);
		Transform body = Find("wnd_help").GetComponent<WindowBase>().window;
		// The window body starts scaled below 0.1 and reaches full scale within 0.4 s.
		Assert.True(body.localScale.x < 0.1f);
		Assert.Equal("window-open", Last());
		Host.Execute("wait 0.4");
		Assert.Equal(1f, body.localScale.x, 3);
		Assert.True(GoogleAdsHandler.BannerShown);
		Host.Execute("show wnd_help");
		// Showing an open window again does not add a second instance.
		Assert.Single(WindowManager.instance.GetComponentsInChildren<Window_Help>(true));
		Host.Execute("back");
		Host.Execute("wait 0.4");
		Assert.Equal(EGameWindow.wnd_help, closed.type);
		Assert.Equal("window-close", Last());
		Assert.Null(Find("wnd_help"));
		Assert.False(GoogleAdsHandler.BannerShown || WindowManager.any_open());
		// no settings window class exists: only help shows the banner here
		PlayerPrefs.SetInt("disable ads", 1);
		Host.Execute("show wnd_help");
		Host.Execute("wait 0.4");
		Assert.False(GoogleAdsHandler.BannerShown);
		PlayerPrefs.SetInt("disable ads", 0);
	}

	[Fact]
	public void BigWinCountsUpAndHidesByButtonMegaWinClosesByItself()
	{
		Host.NewGame();
		WindowData closed = null;
		WindowManager.show_window(EGameWindow.wnd_big_win, new float[] { 60.5f, 20, 17, 50 }, d => closed = d);
		// Background music is muted while a win window is open and returns to 0.8 after it closes.
		Assert.Equal(0f, SoundManager.bgMusicVolume);
		UIButton button = Find("hideButton").GetComponent<UIButton>();
		Host.Execute("wait 1");
		Assert.False(button.isEnabled);
		// For the first second the hide button is disabled, and back does not close the window.
		Host.Execute("back");
		Host.Execute("wait 1.5");
		Assert.True(button.isEnabled);
		// Halfway through, the count-up shows a whole number strictly between 0 and the final
		// 60.5.
		int counted = int.Parse(Text("moneyLabel"));
		Assert.InRange(counted, 1, 59);
		Host.Execute("wait 2");
		Assert.Equal("60.5", Text("moneyLabel"));
		Host.Execute("click hideButton hideClick");
		Host.Execute("wait 1");
		Assert.Equal(EGameWindow.wnd_big_win, closed.type);
		Assert.Null(Find("wnd_big_win"));
		Assert.Equal(0.8f, SoundManager.bgMusicVolume);

		WindowManager.show_window(EGameWindow.wnd_mega_win, new float[] { 160.5f, 53.5f, 50, 100 }, d => closed = d);
		Assert.Equal(0f, SoundManager.bgMusicVolume);
		// The mega-win window has no hide click here: it finishes counting and closes on its own
		// within 8 s.
		Host.Execute("wait 7");
		Assert.Equal("160.5", Text("moneyLabel"));
		Host.Execute("wait 1");
		Assert.Equal(EGameWindow.wnd_mega_win, closed.type);
		Assert.Null(Find("wnd_mega_win"));
		Assert.Equal(0.8f, SoundManager.bgMusicVolume);
	}

	[Fact]
	public void TimedBonusPaysOnceCountsDownAndIsReadyAgain()
	{
		Host.NewGame();
		// Shortens the timed-bonus interval to 3 s, so a claim pays 100 and the label counts down
		// from about 3 s.
		World.player.bonus_interval_seconds = 3;
		UILabel timer = Find("labelTimer").GetComponent<UILabel>();
		Assert.Equal("READY", timer.text);
		Host.Execute("click bonus_timer");
		Assert.Equal(1100, World.player.get_monets());
		Assert.Matches("^00:00:0[23]$", timer.text);
		Host.Execute("wait 2");
		Assert.Contains("wnd_bonus_by_timer/window/labelBonus \"100\"", Host.Screen());
		Assert.Contains("wnd_bonus_by_timer/window/labelTitle \"BONUS\"", Host.Screen());
		// A click while the timer runs pays nothing, and by 2 s later the bonus window has closed.
		Host.Execute("click bonus_timer");
		Host.Execute("wait 2");
		Assert.Null(Find("wnd_bonus_by_timer"));
		Assert.Equal(1100, World.player.get_monets());
		// Sleeps real time past the 3 s interval, then steps once so the label refreshes to READY
		// and the next claim pays again.
		Thread.Sleep(3100);
		Host.Execute("wait 0.1");
		Assert.Equal("READY", timer.text);
		Host.Execute("click bonus_timer");
		Assert.Equal(1200, World.player.get_monets());
	}

	// runs the highlight until the window closes: which lit states it showed, and the last one (true = wheel)
	static bool Highlight(HashSet<bool> seen)
	{
		Window_BonusMystery w = Find("wnd_mystery_bonus").GetComponent<Window_BonusMystery>();
		bool wheelLit = false;
		// The 1000-step cap ends the loop if the window never closes.
		for (int i = 0; i < 1000 && Find("wnd_mystery_bonus") != null; i++)
		{
			// A state is recorded only on frames where exactly one of the two options is bright;
			// frames with both or neither bright are skipped.
			if (w.wheel.color.r > 0.9f != w.freeSpins.color.r > 0.9f)
				seen.Add(wheelLit = w.wheel.color.r > 0.9f);
			PlayerLoop.Step();
		}
		return wheelLit;
	}

	[Fact]
	public void MysteryBonusLandsOnTheDrawnBonusAndPaysIt()
	{
		Host.NewGame();
		HashSet<bool> seen = new HashSet<bool>();
		// With seed 1 the highlight moves over both options and stops on the wheel.
		Random.InitState(1);
		WindowManager.show_window(EGameWindow.wnd_mystery_bonus, new object[] { false, 5, 10, 1, 2 }, null);
		Assert.True(Highlight(seen));
		Assert.Equal(2, seen.Count);
		Assert.True(Wheel.instance.body.activeSelf);
		// A wheel with only sector 7 makes the result fixed; it pays 21 coins.
		Wheel.instance.sectors = new[] { 7 };
		Host.Execute("click wheel");
		Host.Execute("wait 4");
		Assert.Equal(1021, World.player.get_monets());
		Assert.Equal("21", Text("label_win_coins"));
		Assert.False(Wheel.instance.body.activeSelf);

		Host.NewGame();
		World.player.set_free_spins_count(3, 3, 1, 1);
		Random.InitState(2);
		WindowManager.show_window(EGameWindow.wnd_mystery_bonus, new object[] { false, 5, 10, 1, 2 }, null);
		Assert.False(Highlight(seen));
		// The asserted ranges are the preset 3 plus 5 to 10 spins, and a multiple of 1 to 2,
		// matching the pairs passed as parameters.
		Assert.InRange(World.player.get_free_spins_count(), 8, 13);
		Assert.InRange(World.player.get_free_spin_multiple(), 1, 2);
		Assert.False(Wheel.instance.body.activeSelf);
	}

	[Fact]
	public void SkullsBonusRunsUntilStopAddsUpToThreeRoundsOrCollects()
	{
		Host.NewGame();
		Host.Execute("seed 4");
		Host.Execute("show wnd_skulls_bonus");
		// The skulls game keeps running until Stop is clicked, and a second Stop during a round is
		// rejected.
		Host.Execute("wait 5");
		Assert.NotNull(Find("wnd_skulls_bonus"));
		Host.Execute("click stopButton Stop");
		Assert.Equal("stopButton takes no input now\n", Host.Execute("click stopButton Stop"));
		Host.Execute("wait 3");
		Assert.Equal("4", Text("prizeLabel"));
		Host.Execute("click wnd_skulls_bonus Stop");
		Host.Execute("wait 3");
		Assert.Equal("11", Text("prizeLabel"));
		// Prizes are not paid while the game runs; the coins change only when the window closes.
		Assert.Equal(1000, World.player.get_monets());
		Host.Execute("click stopButton Stop");
		Host.Execute("wait 4");
		Assert.Null(Find("wnd_skulls_bonus"));
		Assert.Equal(1036, World.player.get_monets());
		Assert.Equal("36", Text("label_win_coins"));

		Host.NewGame();
		Host.Execute("seed 2");
		Host.Execute("show wnd_skulls_bonus");
		// With seed 2, the second Stop ends the game after one prize of 3 and pays 12.
		Host.Execute("click stopButton Stop");
		Host.Execute("wait 3");
		Assert.Equal("3", Text("prizeLabel"));
		Host.Execute("click stopButton Stop");
		Host.Execute("wait 4");
		Assert.Null(Find("wnd_skulls_bonus"));
		Assert.Equal(1012, World.player.get_monets());
	}

	[Fact]
	public void BonusGameStartOrBackLoadsMatch3()
	{
		Host.NewGame();
		Host.Execute("show wnd_bonus_game");
		Host.Execute("click wnd_bonus_game on_button_start");
		// The wait output reports the level load, so both Start and back close the window and load
		// match3 within 0.4 s.
		Assert.Contains("LoadLevel match3", Host.Execute("wait 0.4"));
		Assert.Null(Find("wnd_bonus_game"));
		Host.Execute("show wnd_bonus_game");
		Host.Execute("back");
		Assert.Contains("LoadLevel match3", Host.Execute("wait 0.4"));
		Assert.Null(Find("wnd_bonus_game"));
	}

	[Fact]
	public void LevelUpShowsTheNewLimitsAndPaysTheBonusOnce()
	{
		Host.NewGame();
		World.player.add_experience(100);
		WindowManager.show_window(EGameWindow.wnd_level_up, null, null);
		// The window shows level 2's new limits at once, but the 100-coin bonus is paid only
		// between 0.1 s and 0.5 s.
		Host.Execute("wait 0.1");
		Assert.Equal("2", Text("labelLevel"));
		Assert.Equal("Now up to 5 lines and a bet of 10!", Text("labelText"));
		Assert.Equal("100 coins", Text("labelBonus"));
		Assert.Equal(1000, World.player.get_monets());
		Host.Execute("wait 0.4");
		Assert.Equal(1100, World.player.get_monets());
		// The window stays open until about 5 s and closes by 6 s, and the bonus is not paid a
		// second time.
		Host.Execute("wait 4.5");
		Assert.NotNull(Find("wnd_level_up"));
		Host.Execute("wait 1");
		Assert.Null(Find("wnd_level_up"));
		Assert.Equal(1100, World.player.get_monets());
	}
}
