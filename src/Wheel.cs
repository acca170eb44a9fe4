using System.Collections;
using UnityEngine;

// The bonus wheel: a click spins it when open; a sector pays coins (times the total bet) or a coin-purchase bonus.
public class Wheel : MonoBehaviour
{
	public static Wheel instance;
	public UILabel winLabel;
	public GameObject body;
	public UILabel labelSector;
	// positive: times the total bet; negative: the next coin purchase's bonus in percent
	public int[] sectors = { 2, 5, -10, 10, 20, -25, 50, -50 };

	bool autoSpinMode;
	bool spinning;

	void Awake()
	{
		instance = this;
		body.SetActive(false);
	}

	public void openWheel(bool unused, bool autoSpinMode)
	{
		this.autoSpinMode = autoSpinMode;
		labelSector.text = "SPIN";
		body.SetActive(true);
	}

	void OnClick()
	{
		if (body.activeSelf && !spinning)
			StartCoroutine(Rotate());
	}

	IEnumerator Rotate()
	{
		spinning = true;
		int drawn = Random.Range(0, sectors.Length);
		for (int i = 0; i < sectors.Length * 2 + drawn; i++)
		{
			labelSector.text = SectorText(sectors[i % sectors.Length]);
			SoundManager.PlayFX("wheel_click", true);
			yield return new WaitForSeconds(0.1f);
		}
		int sector = sectors[drawn];
		labelSector.text = SectorText(sector);
		if (sector > 0)
		{
			float coins = sector * World.player.get_last_bet() * World.player.get_last_bet_lines();
			World.player.update_monets(coins);
			winLabel.text = string.Format("{0:0.##}", float.Parse(winLabel.text) + coins);
		}
		else
			World.player.set_wheel_purchase_bonus(-sector);
		SoundManager.PlayFX("mystery_win");
		yield return new WaitForSeconds(2f);
		body.SetActive(false);
		spinning = false;
		UISpinButton.AutoMode = autoSpinMode;
		if (autoSpinMode)
			UISlotController.instance.Spin();
	}

	static string SectorText(int sector)
	{
		return sector > 0 ? "x" + sector : "+" + -sector + "%";
	}
}
