/*
 * Tests of the slot screen that drive the game only through the text commands run by Host.Execute
 * ("seed", "click", "press", "wait", "screen", "back"). They then read the results back from
 * World.player, from UI objects found with PlayerLoop.Find, and from the text dump of Host.Screen.
 * Each test starts with Host.NewGame, and a "seed" command comes before any spin whose outcome is
 * asserted, so the coin and label values below depend on that seed. A new game starts with 1000
 * coins, bet 1 and 3 lines, so one spin costs a total bet of 3.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class SlotScreenTests
{
	static float Coins => World.player.get_monets();
	/// <summary>
	/// Runs the commands in order and joins their outputs, so one Contains check can search the
	/// replies of a whole batch, including "takes no input now" rejections.
	/// </summary>
	static string Run(params string[] cmds) => string.Concat(cmds.Select(Host.Execute));
	static UIBarabanSprite Mark(int reel, int row) => UISlotController.instance.barabans[reel].sprites[row];
	/// <summary>
	/// Reads the parameters object of an open window; the caller casts it to the array type that
	/// window was shown with.
	/// </summary>
	static object Params(string wnd) => PlayerLoop.Find(wnd).GetComponent<WindowBase>().windowData.parameters;
	/// <summary>
	/// The true argument also collects inactive marks, so the child-count check covers every mark
	/// under the slot.
	/// </summary>
	static UIBarabanSprite[] Marks() => PlayerLoop.Find("slot").GetComponentsInChildren<UIBarabanSprite>(true);

	[Fact]
	public void SpinPaysWonLinesAnimatesTheirMarksAndASecondClickStopsTheReels()
	{
		Host.NewGame();
		// Seed 11 pays on a line through row 2 of the first two reels only, so 1000 - 3 = 997
		// before the reels stop and 997 + 5 = 1002 after.
		Run("seed 11", "click spin");
		Assert.Equal(997, Coins);
		Run("wait 2.6");
		Assert.Equal(1002, Coins);
		Assert.Contains("win/label_win_coins \"5\"", Host.Screen());
		Assert.NotNull(Mark(0, 2).GetComponent<TweenMark>());
		Assert.NotNull(Mark(1, 2).GetComponent<TweenMark>());
		Assert.Null(Mark(2, 2).GetComponent<TweenMark>());
		// One second later the win display is cleared: nothing is dimmed and no mark still carries
		// a TweenMark.
		Run("wait 1");
		Assert.DoesNotContain("(dim)", Host.Screen());
		Assert.Empty(PlayerLoop.Find("slot").GetComponentsInChildren<TweenMark>());
		// The second click 0.3 s into a spin stops the reels early, so 0.6 s later the lines
		// button takes input again.
		Run("click spin", "wait 0.3", "click spin", "wait 0.6");
		Assert.DoesNotContain("no input", Run("click lines on_button_lines"));
	}

	[Fact]
	public void FewCoinsCancelTheSpinTurnAutoOffAndOpenBuyCoinsButFreeSpinsGoOn()
	{
		Host.NewGame();
		int cancels = 0;
		Action cancel = () => cancels++;
		UISlotController.OnSpinCancelEvent += cancel;
		// Leaves 2 coins, below the total bet of 3, so the long press that would start auto mode
		// is cancelled exactly once, no coins are taken and the buy-coins window opens.
		World.player.update_monets(-998);
		Run("press spin", "wait 1.1");
		UISlotController.OnSpinCancelEvent -= cancel;
		Assert.Equal(1, cancels);
		Assert.Equal(2, Coins);
		Assert.False(UISpinButton.AutoMode);
		string screen = Host.Screen();
		Assert.Contains("wnd_add_found/", screen);
		Assert.DoesNotContain("(dim)", screen);
		Run("back", "wait 1");
		Assert.Null(PlayerLoop.Find("wnd_add_found"));
		// With one free spin held, the spin goes ahead without coins: the free count drops to 0,
		// the balance stays 2 and the buy-coins window does not open.
		World.player.set_free_spins_count(1, 1, 1, 1);
		Run("click spin");
		Assert.Equal(0, World.player.get_free_spins_count());
		Assert.Equal(2, Coins);
		Assert.Null(PlayerLoop.Find("wnd_add_found"));
	}

	[Fact]
	public void AutoSpinGoesOnPausesWhileAWindowIsOpenAndAPressTurnsItOff()
	{
		Host.NewGame();
		// With bigwin set to 0, the first win of the auto run opens wnd_big_win.
		UISlotController.instance.slotModel.bigwin = 0;
		Run("press spin", "wait 1.1");
		Assert.True(UISpinButton.AutoMode);
		Assert.Contains("spin/labelAuto \"AUTO\"", Host.Screen());
		Run("wait 3");
		Assert.NotNull(PlayerLoop.Find("wnd_big_win"));
		Run("wait 2");
		// While the big-win window is open, auto mode starts no new spin, so only the first total
		// bet of 3 has been taken; once it is hidden, the next auto spin takes 3 more (994).
		Assert.Equal(997, Coins);
		Run("click hideButton hideClick", "wait 1.5");
		Assert.Null(PlayerLoop.Find("wnd_big_win"));
		Assert.Equal(994, Coins);
		Run("press spin");
		Assert.False(UISpinButton.AutoMode);
		Assert.DoesNotContain("AUTO", Host.Screen());
	}

	[Fact]
	public void BetAndLinesStepAndWrapLockWhileTheReelsTurnAndMaxBetSpins()
	{
		Host.NewGame();
		// With 3 lines, each bet step gives totals 6, 9 and 15 (bets 2, 3 and 5), then wraps back
		// to bet 1 (total 3).
		Assert.Equal(new[] { "6", "9", "15", "3" }, new[] { 1, 2, 3, 4 }.Select(i => { Run("click bet on_button_bet"); return PlayerLoop.Find("labelBetTotal").GetComponent<UILabel>().text; }));
		// At level 1 the line count wraps from 3 to 1, then steps to 2 (total 1 × 2 = 2) and back
		// to 3.
		Assert.Contains("lines/labelLinesCount \"1\"", Run("click lines on_button_lines", "screen"));
		Assert.Contains("bet/labelBetTotal \"2\"", Run("click lines on_button_lines", "screen"));
		Assert.Contains("lines/labelLinesCount \"3\"", Run("click lines on_button_lines", "screen"));
		// While the reels turn, bet and lines reject clicks and the bet button is shown dimmed;
		// after 3 s it is usable again.
		string locked = Run("seed 11", "click spin", "click bet on_button_bet", "click lines on_button_lines", "screen");
		Assert.Contains("bet takes no input now", locked);
		Assert.Contains("lines takes no input now", locked);
		Assert.Contains("bet btn_bet (dim)", locked);
		Assert.DoesNotContain("btn_bet (dim)", Run("wait 3", "screen"));
		float coins = Coins;
		// Max bet jumps to bet 5 on all 3 lines (total 15) and starts a spin at once, so exactly
		// 15 coins are taken.
		Assert.Contains("bet/labelBetTotal \"15\"", Run("click bet on_button_bet_max", "screen"));
		Assert.Equal(3, World.player.get_last_bet_lines());
		Assert.Equal(coins - 15, Coins);
	}

	[Fact]
	public void FreeSpinsFromScattersShowTakeNoCoinsAndMultiplyWins()
	{
		Host.NewGame();
		// Seed 38 lands scatters that give 7 free spins, and the win label shrinks to font size 76
		// while free spins are shown.
		string screen = Run("seed 38", "click spin", "wait 2.6", "screen");
		Assert.Contains("spin/labelSpin \"free:7\"", screen);
		Assert.Contains("win/label_free_spins \"free spins x7\"", screen);
		UILabel win = PlayerLoop.Find("label_win_coins").GetComponent<UILabel>();
		Assert.Equal(76, win.fontSize);
		// Seed 11 paid 5 in the first test; with one free spin at these settings the same spin
		// pays 10 and takes no bet, so coins rise by exactly 10.
		World.player.set_free_spins_count(1, 1, 2, 2);
		float coins = Coins;
		screen = Run("seed 11", "click spin", "wait 2.6", "screen");
		Assert.Equal(coins + 10, Coins);
		Assert.Contains("win/label_win_coins \"10\"", screen);
		Assert.Contains("spin/labelSpin \"SPIN\"", screen);
		Assert.DoesNotContain("label_free_spins", screen);
		Assert.Equal(102, win.fontSize);
	}

	[Fact]
	public void BigAndMegaWinsOpenTheirWindowsWithWinRatioAndLimits()
	{
		Host.NewGame();
		Run("seed 301", "click spin", "wait 5");
		// The first value is the win, the second is the win divided by the total bet of 3, and the
		// last two are the limits that window is shown with.
		Assert.Equal(new[] { 125, 125 / 3f, 17, 50 }, (float[])Params("wnd_big_win"));
		Assert.Null(PlayerLoop.Find("wnd_mega_win"));
		Host.NewGame();
		Run("seed 258", "click spin", "wait 5");
		Assert.Equal(new[] { 250, 250 / 3f, 50, 100 }, (float[])Params("wnd_mega_win"));
		Assert.Null(PlayerLoop.Find("wnd_big_win"));
	}

	[Fact]
	public void BonusMarksShineThenLoseThePanelAndOpenTheMysteryBonus()
	{
		Host.NewGame();
		// Seed 107 lands a bonus mark on row 0 of every reel; each one shines and gets a UIPanel
		// child.
		Run("seed 107", "click spin", "wait 2.6");
		for (int reel = 0; reel < 3; reel++)
		{
			Assert.NotNull(Mark(reel, 0).GetComponent<TweenMarkShine>());
			Assert.NotNull(Mark(reel, 0).GetComponentInChildren<UIPanel>());
		}
		Run("wait 1");
		// After the shine, a mark keeps a child only when it has subMarkInfo, so every added panel
		// is gone.
		Assert.All(Marks(), m => Assert.Equal(m.markInfo.subMarkInfo != null ? 1 : 0, m.transform.childCount));
		Assert.Equal(new object[] { false, 5, 10, 1, 2 }, (object[])Params("wnd_mystery_bonus"));
		int[] finished = new int[3];
		for (int reel = 0; reel < 3; reel++)
		{
			// The loop variable is copied because the lambdas run later and would otherwise all
			// see reel after the loop ends, which is 3 and out of range.
			int index = reel;
			TweenMarkShine.Begin(Mark(reel, 0).gameObject, Vector3.one, () => finished[index]++);
		}
		// Each shine calls its callback exactly once when it finishes.
		Run("wait 1");
		Assert.Equal(new[] { 1, 1, 1 }, finished);
	}

	[Fact]
	public void AHeldExtraWildIsSpentOnTheNextSpinOnly()
	{
		Host.NewGame();
		World.player.update_extra_count(EExtraMarkType.wild, 1);
		// The held wild is spent on this spin: the count drops to 0 and entry 1 of reel 0's strip
		// is changed to key 7.
		Run("click spin");
		Assert.Equal(0, World.player.get_extra_wild_count());
		BarabanInfo reel = UISlotController.instance.slotModel.barabans_info[0];
		Assert.Equal(7, reel.strip[1].Key);
		Run("wait 3");
		// After the reels stop, the strip is put back to its original state, so the wild lasts for
		// one spin only.
		Assert.Equal(reel.original_strip, reel.strip);
	}

	[Fact]
	public void TheTotalBetIsExperienceAndALevelUpRaisesBetAndLinesAndOpensItsWindow()
	{
		Host.NewGame();
		// The total bet of 3 on the next spin adds 3 experience, for 97 + 3 = 100, which reaches
		// level 2. This raises the game to 5 lines at bet 10 (total 50).
		World.player.add_experience(97);
		string screen = Run("seed 11", "click spin", "wait 3", "screen");
		Assert.Equal(2, World.player.get_level());
		Assert.Contains("bet/labelBetTotal \"50\"", screen);
		Assert.Contains("lines/labelLinesCount \"5\"", screen);
		Assert.Contains("wnd_level_up/", screen);
		// At the new limit of 5, the lines go 5 → 1 → 2 → 3, and one more click gives 4.
		Run("wait 6", "click lines on_button_lines", "click lines on_button_lines", "click lines on_button_lines");
		Assert.Contains("lines/labelLinesCount \"4\"", Run("click lines on_button_lines", "screen"));
	}
}
