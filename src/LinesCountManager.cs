/*
 * Shows the player's line count and cycles it with a button. Instance lets BetCountManager update
 * the same label.
 */
using UnityEngine;

public class LinesCountManager : MonoBehaviour
{
	public UILabel labelLinesCount;
	
	static public LinesCountManager Instance;
	
	void Awake()
	{
		Instance = this;
	}
	
	void Start()
	{
		SetLinesCountContent();
	}
	
	void OnLevelUp(int level)
	{
		SetLinesCountContent();
	}
	
	void SetLinesCountContent()
	{
		int lines = World.player.get_last_bet_lines();
		int maxLines =  GameData.max_lines(1);
		if (labelLinesCount != null)
		{
			labelLinesCount.text = lines.ToString();
		}
	}
	
	public void on_button_lines()
	{
		int lines = World.player.get_last_bet_lines();
		lines++;
		// Example: with a level maximum of 20, a press at 20 gives 21, which wraps back to 1.
		if (lines > GameData.max_lines(World.player.get_level()))
		{
			lines = 1;
		}
		World.player.set_last_bet_lines(lines);
		SetLinesCountContent();
	}
}
