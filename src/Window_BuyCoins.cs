/*
 * Builds the coin shop list by cloning a hidden template row once for each coin price from the
 * price manager. It rebuilds the whole list whenever the player makes a purchase. When the player
 * has a wheel purchase bonus, it pops in a percentage badge and then tells every row to animate
 * its bonus once that tween finishes.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class Window_BuyCoins : WindowBase 
{
	#region implemented abstract members of WindowBase
	public override EGameWindow GetWindowType()
	{
		return EGameWindow.wnd_add_found;
	}
    
 	 internal override bool CanShowBanner()  { return true; }
	#endregion

    public UIGrid       gridCosts;	
    public Transform    blankLine;
	public UILabel labelBonusType;
    public UILabel labelBonusPercent;
	public UnityEngine.Transform wheelBonus;

	[SerializeField] private BuyWindowLine[] lines;

    public static Window_BuyCoins instance;	
    void Start()
    {
        // Moves the template out of the grid, so the grid-wide destroy in InitCosts never removes
        // it.
        blankLine.transform.parent = this.transform;
        blankLine.gameObject.SetActive(false);
        // Subscribed to a static event and removed again in OnDestroy, so a destroyed window is
        // not rebuilt on later purchases.
        Player.onPurchase += InitCosts;
        InitCosts(string.Empty);		        			

		if(World.player.get_wheel_purchase_bonus() > 0) {
			// Toggling the badge off and on makes it start from a fresh activation before the
			// scale tween begins.
			wheelBonus.gameObject.SetActive(false);
			wheelBonus.gameObject.SetActive(true);
			labelBonusPercent.text = "+" + World.player.get_wheel_purchase_bonus().ToString() + "%";

			TweenScale tweenBonus = TweenScale.Begin(wheelBonus.gameObject, 0.2f, Vector3.one);
			tweenBonus.method = UITweener.Method.EaseIn;
			tweenBonus.eventReceiver = this.gameObject;
			// Called by name on this object when the tween ends, so renaming
			// OnShowWheelBonusFinished breaks the callback silently.
			tweenBonus.callWhenFinished = "OnShowWheelBonusFinished";

			SoundManager.PlayFX("cash");
		}
    }

	void OnShowWheelBonusFinished() {
		BuyWindowLine[] buyLines = gridCosts.gameObject.GetComponentsInChildren<BuyWindowLine> (true);
		for(int i=0; i<buyLines.Length; i++) {
			buyLines[i].AnimateBonus();
		}
	}
    /// <summary>
    /// The sku argument only matches the onPurchase signature; every call rebuilds the full list
    /// regardless of its value.
    /// </summary>
    private void InitCosts(string sku)
    {
        BuyWindowLine[] buyLines = gridCosts.gameObject.GetComponentsInChildren<BuyWindowLine>(true);

        for (int i = 0; i < buyLines.Length; i++)
        {
            // Destroy takes effect at the end of the frame, so the old rows are deactivated first
            // to hide them at once.
            buyLines[i].gameObject.SetActive(false);
            Destroy(buyLines[i].gameObject);
        }

        Dictionary<string, Price> res = World.priceManager.GetPriceByType(Price.EPriceType.coins);
        int counter = 0;
        foreach (KeyValuePair<string, Price> pair in res)
        {
            GameObject newitem = Instantiate(blankLine.gameObject);
            newitem.SetActive(true);
            newitem.transform.parent = gridCosts.transform;
            newitem.transform.localScale = Vector3.one;
            newitem.transform.localPosition = Vector3.zero;			
            // Names count down from price_20 and are padded to two digits, so string order matches
            // number order: the first entry is price_20 and the next is price_19.
            newitem.name = "price_" + (20 - counter).ToString().PadLeft(2, '0');

            BuyWindowLine line = newitem.GetComponent<BuyWindowLine>();
            // The final flag is true only for the last dictionary entry; with 5 prices, only
            // counter 4 gets it.
            line.Init(pair.Value, pair.Key, res.Count - 1 == counter);
            counter++;
        }
        // Asks the grid to lay out the new rows on its next update.
        gridCosts.repositionNow = true; 
    }

    /// <summary>
    /// Alternative builder that clears the serialized lines array instead of the grid's children.
    /// It creates rows through Init_WP8 without the last-row flag.
    /// </summary>
    private void InitCosts_WP8()
    {
        Debug.Log("======================== lines.Length " + lines.Length +" "+ OpenIABSlots.formatted_prices.Count);
        for (int i = 0; i < lines.Length; i++)
        {
            lines[i].gameObject.SetActive(false);
            Destroy(lines[i].gameObject);
        }

        Dictionary<string, Price> res = World.priceManager.GetPriceByType(Price.EPriceType.coins);
        int counter = 0;
        foreach (KeyValuePair<string, Price> pair in res)
        {
            GameObject newitem = Instantiate(blankLine.gameObject);
            newitem.SetActive(true);
            newitem.transform.parent = gridCosts.transform;
            newitem.transform.localScale = Vector3.one;
            newitem.transform.localPosition = Vector3.zero;			
            newitem.name = "price_" + (20 - counter).ToString().PadLeft(2, '0');

            BuyWindowLine line = newitem.GetComponent<BuyWindowLine>();
            line.Init_WP8(pair.Value, pair.Key);
            counter++;
        }
        gridCosts.repositionNow = true;
	
    }

    private void OnDestroy()
    {
        Player.onPurchase -= InitCosts;
    }
}
