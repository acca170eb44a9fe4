/*
 * Shop for extra scatter, wild and bonus marks. It shows how many of each the player owns,
 * refreshes those counts on the player's change event, and fills the price labels from the store's
 * formatted prices by matching product ids. The buy handlers pass a fixed product id to the store
 * purchase call.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Window_ExtraShop : WindowBase {

	#region implemented abstract members of WindowBase
	public override EGameWindow GetWindowType()
	{
		return EGameWindow.wnd_shop;
	}
    
 	 internal override bool CanShowBanner()  { return true; }
	#endregion
	
	public UILabel labelScatterCount;
	public UILabel labelWildCount;
	public UILabel labelBonusCount;
	
	/// <summary>
	/// Indexed by GetIndexByProduct: 0 is bonus, 1 is wild and 2 is scatter.
	/// </summary>
	[SerializeField] private UILabel[] m_Prices;
	
	private Dictionary<string, UILabel> m_ProductLabel = new Dictionary<string, UILabel>();
	
	/// <summary>
	/// Substring matching checked in order. "scatter" wins first, and "bonus_x2" returns -1, so
	/// multiplier products never overwrite the bonus price.
	/// </summary>
	private int GetIndexByProduct(string product) {
		if(product.Contains("scatter")) {
			return 2;
		} else if (product.Contains("wild")) {
			return 1;
		} else if (product.Contains("bonus") && !product.Contains("bonus_x")) {
			return 0;
		} else {
			return -1;	
		}
	}
	
	private IEnumerator InitPrices() {
		yield return 0;
	}
	
	private void OnUpdatePrices(object sender, System.EventArgs e) {
		// Ids that match no label are skipped; a matching id seen twice leaves the later price on
		// its label.
		foreach(KeyValuePair<string, string> pair in OpenIABSlots.formatted_prices) {
			int ind = GetIndexByProduct(pair.Key);
			if(ind != -1) {
				m_Prices[ind].text = pair.Value;
			}
		}
	}
	
	void Start () {
		Player.onExtraMarksCountChanged += UpdateLabels;
		// Both arguments are ignored; every call rereads all three counts from the player.
		UpdateLabels(EExtraMarkType.mark, 0);
		OnUpdatePrices(this, System.EventArgs.Empty);
	}
	
	void UpdateLabels(EExtraMarkType markType, int count) {
		labelScatterCount.text = World.player.get_extra_scatter_count().ToString();
		labelWildCount.text = World.player.get_extra_wild_count().ToString();
		labelBonusCount.text = World.player.get_extra_bonus_count().ToString();
	}
	
	void buy_wild()
	{
		OpenIABSlots.purchaseProduct("wild");
	}
	
	void buy_bonus()
	{
		OpenIABSlots.purchaseProduct("bonus");
	}
	
	void buy_scatter()
	{
		OpenIABSlots.purchaseProduct("scatter");
	}
	
    private void OnDestroy()
    {
		Player.onExtraMarksCountChanged -= UpdateLabels;
    }
}
