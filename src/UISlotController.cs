/*
 * Runs the slot round by round. Spin does one of two things. If reels are still turning, it asks
 * the model to stop them. Otherwise it pays for a new round (bet × lines, or one free spin), uses
 * at most one extra charge to raise that extra in the model, and hands the reels to the model.
 * Each reel calls OnBarabanStopped, and the last one starts OnAllStopped. That coroutine pays the
 * win, marks won lines, opens win, bonus and level-up windows and adds free spins. In auto mode,
 * rounds chain through OnWindowClosed once no window is open.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UISlotController : MonoBehaviour
{
	public class WinInfo
	{
		public float coins;
	}

	public static UISlotController instance;
	public static event Action OnSpinEvent;
	public static event Action OnStopEvent;
	public static event Action OnSpinCancelEvent;
	public static event Action<WinInfo> OnWinEvent;

	public UIBaraban[] barabans;
	public SlotModel slotModel;
	public float spinTime = 1.5f;

	bool spinning;
	int stoppedCount;
	float spinBet;
	int spinLines;
	/// <summary>
	/// 1 for paid rounds and the free-spin multiple for free ones; the round's win is multiplied by
	/// it.
	/// </summary>
	int spinMultiple = 1;
	/// <summary>
	/// Set when this round used an extra, so OnAllStopped restores the model with
	/// changeExtraOriginal.
	/// </summary>
	bool extraUsed;
	bool shineFinished;
	static readonly EExtraMarkType[] extraTypes = { EExtraMarkType.wild, EExtraMarkType.scatter, EExtraMarkType.bonus };

	void Awake()
	{
		instance = this;
		slotModel = new SlotModel();
		// Reels are built only from InitAtlases' callback.
		slotModel.InitAtlases(() => slotModel.GenerateBarabans(this));
	}

	public void SetAutoSpinMode(bool auto)
	{
		UISpinButton.AutoMode = auto;
	}

	public int GetArrangedColorRation(EExtraMarkGroup any)
	{
		return slotModel.arrangedcolor[(int)any];
	}

	public void Spin()
	{
		// Pressing Spin again during a round stops the reels instead of starting another round.
		if (spinning)
		{
			slotModel.Stop(barabans);
			return;
		}
		Player player = World.player;
		spinBet = player.get_last_bet();
		spinLines = player.get_last_bet_lines();
		bool free = player.get_free_spins_count() > 0;
		// Free rounds skip the coin check. Example: a bet of 5 on 3 lines needs 15 coins; with
		// fewer, auto mode ends and the wnd_add_found window opens.
		if (!free && player.get_monets() < spinBet * spinLines)
		{
			SetAutoSpinMode(false);
			if (OnSpinCancelEvent != null) OnSpinCancelEvent();
			WindowManager.show_window(EGameWindow.wnd_add_found, null, OnWindowClosed);
			return;
		}
		spinMultiple = free ? player.get_free_spin_multiple() : 1;
		if (free) player.use_free_spin();
		else player.update_monets(-spinBet * spinLines);
		// The break allows one extra per round, tried in the order wild, scatter, bonus.
		foreach (EExtraMarkType type in extraTypes)
		{
			if (player.get_extra_count(type) > 0)
			{
				player.update_extra_count(type, -1);
				slotModel.changeExtraHigh(type);
				extraUsed = true;
				break;
			}
		}
		spinning = true;
		stoppedCount = 0;
		if (OnSpinEvent != null) OnSpinEvent();
		slotModel.Spin(spinBet, spinLines, barabans, spinTime);
	}

	public void OnBarabanStopped(UIBaraban baraban)
	{
		// stoppedCount was reset before the model spun the reels, so the coroutine starts once, on
		// the last reel's report for this round.
		if (++stoppedCount == barabans.Length)
			StartCoroutine(OnAllStopped());
	}

	IEnumerator OnAllStopped()
	{
		Player player = World.player;
		SpinResult result = slotModel.GetSpinResult();
		float delay = 0;
		// delay comes back through ref and later sets the wait before windows open. Example: 12
		// coins won in a round with multiple 3 pays 36.
		float win = result.CalculateWonResult(ref delay) * spinMultiple;
		player.update_monets(win);
		if (OnWinEvent != null) OnWinEvent(new WinInfo { coins = win });
		foreach (SpinResult.WonLineInfo line in result.GetWonLines())
		{
			int[] rows = slotModel.lines_info[line.line_id].rows;
			// Reels 0 to line_deep inclusive carry the won marks; a mark on two won lines gets its
			// TweenMark only once.
			for (int reel = 0; reel <= line.line_deep; reel++)
			{
				GameObject mark = barabans[reel].GetSpriteById(rows[reel]).gameObject;
				if (mark.GetComponent<TweenMark>() == null) TweenMark.Begin(mark, Vector3.one);
			}
		}
		if (extraUsed)
		{
			slotModel.changeExtraOriginal();
			extraUsed = false;
		}
		yield return new WaitForSeconds(delay);

		float totalBet = spinBet * spinLines;
		// Example: 150 won on a 15-coin total bet gives a ratio of 10. Mega is tested first, so a
		// round shows at most one of the two windows.
		float ratio = win / totalBet;
		if (ratio >= slotModel.megawin)
			WindowManager.show_window(EGameWindow.wnd_mega_win, new float[] { win, ratio, slotModel.megawin, slotModel.megawin * 2 }, OnWindowClosed);
		else if (ratio >= slotModel.bigwin)
			WindowManager.show_window(EGameWindow.wnd_big_win, new float[] { win, ratio, slotModel.bigwin, slotModel.megawin }, OnWindowClosed);

		int scatters;
		if (result.CheckExtraMark().TryGetValue(EExtraMarkType.scatter, out scatters) && scatters >= slotModel.scatterbonus)
		{
			int count = player.get_free_spins_count();
			player.set_free_spins_count(count + slotModel.freeSpinMin, count + slotModel.freeSpinMax, slotModel.freeSpinMinMultiple, slotModel.freeSpinMaxMultiple);
		}

		List<UIBarabanSprite> bonusMarks = result.GetMarksByType(EExtraMarkType.bonus, this);
		if (bonusMarks.Count >= slotModel.bonusCountToWin)
		{
			// Waits only if some shine tween started. Each tween's callback sets the flag, so the
			// wait ends when the first of them finishes.
			shineFinished = true;
			foreach (UIBarabanSprite mark in bonusMarks)
				if (TweenMarkShine.Begin(mark.gameObject, Vector3.one, () => shineFinished = true) != null)
					shineFinished = false;
			while (!shineFinished)
				yield return null;
			// GetComponentsInChildren(true) also covers inactive children and the mark itself.
			foreach (UIBarabanSprite mark in bonusMarks)
				foreach (UIPanel panel in mark.GetComponentsInChildren<UIPanel>(true))
					DestroyImmediate(panel.gameObject);
			object parameters = null;
			if (slotModel.bonusgame == EGameWindow.wnd_mystery_bonus)
				parameters = new object[] { UISpinButton.AutoMode, slotModel.freeSpinMin, slotModel.freeSpinMax, slotModel.freeSpinMinMultiple, slotModel.freeSpinMaxMultiple };
			WindowManager.show_window(slotModel.bonusgame, parameters, OnWindowClosed);
		}

		// Experience grows by the round's total bet, whether or not the round won.
		if (player.add_experience(totalBet))
			WindowManager.show_window(EGameWindow.wnd_level_up, null, OnWindowClosed);

		// spinning is cleared only after all windows are opened, so close callbacks made before
		// this point cannot start a round. In auto mode, the one-second retry spins if every
		// window has closed; otherwise a later close callback does.
		spinning = false;
		if (OnStopEvent != null) OnStopEvent();
		if (UISpinButton.AutoMode)
		{
			yield return new WaitForSeconds(1f);
			OnWindowClosed(null);
		}
	}

	void OnWindowClosed(WindowData data)
	{
		if (UISpinButton.AutoMode && !spinning && !WindowManager.any_open())
			Spin();
	}
}

public static class UISpinButton
{
	public static event Action<bool> OnAutoSpinModeEvent;
	static bool autoMode;

	public static bool AutoMode
	{
		get { return autoMode; }
		set
		{
			// Raises the event only on a real change.
			if (autoMode == value) return;
			autoMode = value;
			if (OnAutoSpinModeEvent != null) OnAutoSpinModeEvent(value);
		}
	}
}
