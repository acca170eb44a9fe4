/*
 * Handles prices, store purchases and the shop's small components. PriceManager holds the sku
 * table. OpenIABSlots forwards a purchase to OnePF and, on the success event, credits coins plus
 * the wheel bonus or adds extra marks, then raises Player.onPurchase. BuyWindowLine shows one coin
 * pack and buys its sku on click, and PromoItem loads an icon from the promo folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using OnePF;
using UnityEngine;

public class Price
{
	public enum EPriceType { coins, extra }

	public EPriceType type;
	public int coins;
	/// <summary>
	/// cost is a display string only; for extra items, coins is the number of marks bought.
	/// </summary>
	public string cost;
}

public class PriceManager
{
	public readonly Dictionary<string, Price> prices = new Dictionary<string, Price>
	{
		{ "coins_1", new Price { type = Price.EPriceType.coins, coins = 1000, cost = "$0.99" } },
		{ "coins_2", new Price { type = Price.EPriceType.coins, coins = 6000, cost = "$4.99" } },
		{ "coins_3", new Price { type = Price.EPriceType.coins, coins = 15000, cost = "$9.99" } },
		{ "coins_4", new Price { type = Price.EPriceType.coins, coins = 40000, cost = "$19.99" } },
		{ "wild", new Price { type = Price.EPriceType.extra, coins = 1, cost = "$0.99" } },
		{ "bonus", new Price { type = Price.EPriceType.extra, coins = 1, cost = "$1.99" } },
		{ "scatter", new Price { type = Price.EPriceType.extra, coins = 1, cost = "$1.49" } },
	};

	public Dictionary<string, Price> GetPriceByType(Price.EPriceType type)
	{
		// Builds a new dictionary, so editing the result leaves prices unchanged, though the Price
		// objects are shared.
		return prices.Where(p => p.Value.type == type).ToDictionary(p => p.Key, p => p.Value);
	}
}

// The game's side of the store: asks OnePF for a product and credits what a paid purchase brings.
public static class OpenIABSlots
{
	/// <summary>
	/// The static constructor runs before the class is first used, so both handlers are subscribed
	/// exactly once, at that point.
	/// </summary>
	static OpenIABSlots()
	{
		OpenIAB.purchaseSucceededEvent += OnPurchaseSucceeded;
		OpenIAB.purchaseFailedEvent += (sku, error) => Debug.Log("purchase of " + sku + " failed: " + error);
	}

	public static Dictionary<string, string> formatted_prices
	{
		get { return World.priceManager.prices.ToDictionary(p => p.Key, p => p.Value.cost); }
	}

	public static void purchaseProduct(string sku)
	{
		OpenIAB.purchaseProduct(sku);
	}

	static void OnPurchaseSucceeded(string sku)
	{
		Player player = World.player;
		Price price = World.priceManager.prices[sku];
		if (price.type == Price.EPriceType.coins)
		{
			// For example, coins_2 with a 25% wheel bonus adds 6000 + 6000 * 25 / 100 = 7500. The
			// integer division truncates, and the bonus is then cleared.
			player.update_monets(price.coins + price.coins * player.get_wheel_purchase_bonus() / 100);
			player.set_wheel_purchase_bonus(0);
		}
		else
			player.update_extra_count((EExtraMarkType)Enum.Parse(typeof(EExtraMarkType), sku), price.coins);
		if (Player.onPurchase != null) Player.onPurchase(sku);
	}
}

// One coin pack of the buy-coins window; a click buys its sku.
public class BuyWindowLine : MonoBehaviour
{
	public UILabel labelCoins;
	public UILabel labelCost;
	public GameObject lastMark;

	string sku;
	int coins;

	public void Init(Price price, string sku, bool last)
	{
		this.sku = sku;
		coins = price.coins;
		labelCoins.text = coins.ToString();
		labelCost.text = price.cost;
		lastMark.SetActive(last);
	}

	public void Init_WP8(Price price, string sku)
	{
		Init(price, sku, false);
	}

	public void AnimateBonus()
	{
		// Counts from the base coins to the same truncated bonus OnPurchaseSucceeded would credit;
		// for example, 1000 at 10% ends at 1100.
		int bonus = coins * World.player.get_wheel_purchase_bonus() / 100;
		TweenValue.BeginUILabel(labelCoins.gameObject, labelCoins.transform, 1f, coins, coins + bonus, "{0:0}");
	}

	void OnClick()
	{
		OpenIABSlots.purchaseProduct(sku);
	}
}

public class Banner
{
	public Texture2D texture;
	public string url;
}

public static class PromoController
{
	public static JSON[] promos_array = new JSON[0];
	public static JSON[] dev_apps_array = new JSON[0];
	public static readonly string Extension = ".png";

	public static string FullPath
	{
		// Each read creates the promo folder under persistentDataPath if needed and returns its
		// full path.
		get { return Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "promo")).FullName; }
	}
}

public class PromoItem : MonoBehaviour
{
	public static List<string> onDeviceList = new List<string>();
	public UITexture icon;
	public UILabel labelName;

	public void Init(string fileName)
	{
		Texture2D texture = new Texture2D(2, 2);
		// fileName is relative to the promo folder; the label drops the extension, so game.png
		// shows as game.
		texture.LoadImage(File.ReadAllBytes(Path.Combine(PromoController.FullPath, fileName)));
		icon.material = new Material(Shader.Find("Unlit/Transparent Colored"));
		icon.material.mainTexture = texture;
		labelName.text = Path.GetFileNameWithoutExtension(fileName);
	}
}

public static class TransformTools
{
	public static void SetActive(GameObject go, bool active)
	{
		// Children are set before the object itself, depth first, so every descendant's own active
		// flag changes, not only the parent's.
		foreach (Transform child in go.transform)
			SetActive(child.gameObject, active);
		go.SetActive(active);
	}
}
