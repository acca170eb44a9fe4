/*
 * Holds the player's coins, bet, lines, level, free spins, bonus timing and bought extra marks.
 * Changes are announced through static Action hooks that any listener may set; of these, only
 * lines, level, free-spin and extra-mark changes are raised here. onPurchase is raised by the shop
 * code.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Player
{
	/// <summary>
	/// The hooks are static, so handlers outlive any Player instance, including the replacement
	/// NewGame creates.
	/// </summary>
	public static Action<int> onLevelUpdated;
	public static Action<int> onLinesCountUpdated;
	public static Action<int> onFreeSpinCountChanged;
	public static Action<EExtraMarkType, int> onExtraMarksCountChanged;
	public static Action<string> onPurchase;

	public float bonus_interval_seconds = 600;
	float monets = 1000;
	float last_bet = 1;
	int last_bet_lines = 3;
	int level = 1;
	float experience;
	int free_spins;
	int free_spin_multiple = 1;
	int wheel_purchase_bonus;
	/// <summary>
	/// Set at construction, so TimerManager finds the first bonus due at once.
	/// </summary>
	DateTime next_bonus_time = DateTime.Now;
	Dictionary<EExtraMarkType, int> extra_marks = new Dictionary<EExtraMarkType, int>();

	public float get_monets() { return monets; }
	public void update_monets(float delta) { monets += delta; }

	public float get_last_bet() { return last_bet; }
	public void set_last_bet(float bet) { last_bet = bet; }

	public int get_last_bet_lines() { return last_bet_lines; }
	public void set_last_bet_lines(int lines)
	{
		last_bet_lines = lines;
		if (onLinesCountUpdated != null) onLinesCountUpdated(lines);
	}

	public int get_level() { return level; }

	// adds a spin's total bet; true when a new level was reached
	public bool add_experience(float total_bet)
	{
		experience += total_bet;
		bool up = false;
		// Experience only accumulates, so one large bet can pass several thresholds; the loop
		// raises onLevelUpdated once per level gained.
		while (experience >= GameData.level_experience(level + 1))
		{
			level++;
			up = true;
			if (onLevelUpdated != null) onLevelUpdated(level);
		}
		return up;
	}

	public int get_free_spins_count() { return free_spins; }
	public int get_free_spin_multiple() { return free_spin_multiple; }

	public void set_free_spins_count(int min, int max, int minMultiple, int maxMultiple)
	{
		// Integer Random.Range excludes its maximum, hence the + 1: bounds 2 and 3 give 2 or 3.
		free_spin_multiple = UnityEngine.Random.Range(minMultiple, maxMultiple + 1);
		set_free_spins(UnityEngine.Random.Range(min, max + 1));
	}

	public void use_free_spin()
	{
		set_free_spins(free_spins - 1);
		// The multiplier returns to 1 only when the count reaches exactly 0.
		if (free_spins == 0) free_spin_multiple = 1;
	}

	void set_free_spins(int count)
	{
		free_spins = count;
		if (onFreeSpinCountChanged != null) onFreeSpinCountChanged(count);
	}

	public DateTime get_next_bonus_time() { return next_bonus_time; }
	/// <summary>
	/// With the default 600 the next bonus falls ten minutes from now.
	/// </summary>
	public void reset_next_bonus_time() { next_bonus_time = DateTime.Now.AddSeconds(bonus_interval_seconds); }
	/// <summary>
	/// For example, level 3 gives 300 coins.
	/// </summary>
	public int get_bonus_coins() { return 100 * level; }

	public int get_wheel_purchase_bonus() { return wheel_purchase_bonus; }
	public void set_wheel_purchase_bonus(int percent) { wheel_purchase_bonus = percent; }

	public int get_extra_count(EExtraMarkType type)
	{
		int count;
		// TryGetValue leaves count at 0 for a type never updated.
		extra_marks.TryGetValue(type, out count);
		return count;
	}
	public int get_extra_wild_count() { return get_extra_count(EExtraMarkType.wild); }
	public int get_extra_scatter_count() { return get_extra_count(EExtraMarkType.scatter); }
	public int get_extra_bonus_count() { return get_extra_count(EExtraMarkType.bonus); }

	public void update_extra_count(EExtraMarkType type, int delta)
	{
		extra_marks[type] = get_extra_count(type) + delta;
		// Listeners receive the new total, not the delta.
		if (onExtraMarksCountChanged != null) onExtraMarksCountChanged(type, extra_marks[type]);
	}
}
