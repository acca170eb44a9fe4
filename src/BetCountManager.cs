/*
 * Shows the total stake, the bet per line times the line count, read from World.player, and
 * refreshes it when the player's level or line count changes. The buttons either step the bet up
 * or jump to the level's maximum bet and lines, and the maximum button also starts a spin.
 */
using UnityEngine;
using System.Collections;

public class BetCountManager : MonoBehaviour
{
	public UILabel labelBetTotal;
	public UILabel labelLines;
	
	void Start()
	{
		SetBetContent();
		
		Player.onLevelUpdated += OnLevelUp;
		Player.onLinesCountUpdated += OnLinesCountChanged;
	}
	
	void OnLevelUp(int level)
	{
		// On level-up, both bet and lines are reset to the new level's maximums before the labels
		// are redrawn.
		World.player.set_last_bet(GameData.max_bet(level));		
		World.player.set_last_bet_lines(GameData.max_lines(level));
		
		if (labelLines != null)
		{
			labelLines.text = string.Format("{0:0.##}", GameData.max_lines(level));
		}
		SetBetContent();
	}
	
	void OnLinesCountChanged(int count)
	{
		SetBetContent();
	}
	
	void SetBetContent()
	{
		float bet = World.player.get_last_bet();
		float lines = World.player.get_last_bet_lines();
		// Example: a bet of 2.5 over 20 lines shows "50", and the format keeps at most two
		// decimals.
		float betTotal = bet * lines;
		if (labelBetTotal != null)
		{
			labelBetTotal.text = string.Format("{0:0.##}", betTotal);
		}
	}
	
	public void on_button_bet()
	{
		float bet = GameData.next_bet(World.player.get_last_bet(), World.player.get_level());
		World.player.set_last_bet(bet);
		SetBetContent();
	}
	
	public void on_button_bet_max()
	{
		float bet = GameData.max_bet(World.player.get_level());
		World.player.set_last_bet(bet);
		SetBetContent();
		int lines = GameData.max_lines(World.player.get_level());
		World.player.set_last_bet_lines(lines);
		// The line count label belongs to the LinesCountManager singleton, so this relies on that
		// component's Awake having set Instance.
		if (LinesCountManager.Instance.labelLinesCount != null)
		{
			LinesCountManager.Instance.labelLinesCount.text = lines.ToString();
		}
		StartCoroutine(spin());
	}
	
	IEnumerator spin()
	{
		// Waits one frame, so the spin starts after this click handler has returned.
		yield return null;
		UISlotController.instance.Spin();
	}
	
	void OnDestroy()
	{
		Player.onLevelUpdated -= OnLevelUp;
		Player.onLinesCountUpdated -= OnLinesCountChanged;
	}
}
