/*
 * Holds the shared player, prices and a lazily made atlas; GameData maps levels to bet and line
 * limits.
 */
using UnityEngine;

public static class World
{
	public static Player player = new Player();
	public static PriceManager priceManager = new PriceManager();
	static UIAtlas gameAtlas;

	public static UIAtlas GameAtlas
	{
		get
		{
			if (!gameAtlas) gameAtlas = new GameObject("GameAtlas").AddComponent<UIAtlas>();
			return gameAtlas;
		}
	}

	public static bool GetBool(string key)
	{
		return PlayerPrefs.GetInt(key) == 1;
	}
}

public static class GameData
{
	static readonly int[] bets = { 1, 2, 3, 5, 10, 20, 50 };

	public static int max_bet(int level)
	{
		// Level 0 allows bets up to 3, and level 4 and above allows 50.
		return bets[Mathf.Min(level + 2, bets.Length - 1)];
	}

	public static int max_lines(int level)
	{
		return level < 2 ? 3 : 5;
	}

	public static float next_bet(float bet, int level)
	{
		// Steps to the next allowed bet, wrapping to 1: at level 1 (max 5), a bet of 3 gives 5,
		// and a bet of 5 gives 1.
		foreach (int b in bets)
			if (b > bet && b <= max_bet(level))
				return b;
		return bets[0];
	}

	public static float levelup_bonus(int level)
	{
		return 100 * (level - 1);
	}

	// experience (coins bet in all) at which a level is reached: 100 for level 2, 300 for 3, 600 for 4...
	public static float level_experience(int level)
	{
		return 50 * level * (level - 1);
	}
}
