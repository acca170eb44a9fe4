/*
 * Level-up popup that fills its labels from the player's level and credits the level bonus coins
 * each time it is shown. It then hides itself after five seconds.
 */
using UnityEngine;
using System.Collections;

public class Window_LevelUp : WindowBase 
{
	#region implemented abstract members of WindowBase
	public override EGameWindow GetWindowType()
	{
		return EGameWindow.wnd_level_up;
	}
 	 internal override bool CanShowBanner()  { return true; }
	#endregion
	
	public UILabel labelLevel;
	public UILabel labelText;
	public UILabel labelBonus;
	
	void Start()
	{
		int level = World.player.get_level();
		string lbl_upgrade_info = Localization.Get("lbl_new_lvl_features1");
		// Replaces the &max_lines and &max_bet placeholders in the localized text with the limits
		// for the new level.
		lbl_upgrade_info = lbl_upgrade_info.Replace("&max_lines", GameData.max_lines(level).ToString());
		lbl_upgrade_info = lbl_upgrade_info.Replace("&max_bet", GameData.max_bet(level).ToString());
		
		// Each label is optional, and a null one is simply left out.
		if(labelLevel != null)
			labelLevel.text = level.ToString();
		if(labelText != null)
			labelText.text = lbl_upgrade_info;
		if(labelBonus != null)
			labelBonus.text = GameData.levelup_bonus(level).ToString() + " " + Localization.Get("lbl_coins");
	}		
	
	public override void OnWindowShow() 
	{
		base.OnWindowShow();
		int level = World.player.get_level();
		// The bonus is credited in OnWindowShow, so showing the window twice pays it twice.
		World.player.update_monets(GameData.levelup_bonus(level));
		StartCoroutine(hideD());
	}
	
	private IEnumerator hideD(){
		yield return new WaitForSeconds(5);
		hide();
	}
}
