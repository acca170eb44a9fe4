/*
 * Drives the shop, help, promo and banner windows through Host.Execute text commands over the stub
 * player loop, then checks the printed screen, objects found by name and the player's stored
 * values. Each test starts with Host.NewGame(), after which these tests expect a balance of 1000
 * coins. A buy click alone reports "not paid"; a paid purchase is played by calling
 * OpenIAB.purchaseSucceededEvent with the product id. Image files go into PromoController.FullPath
 * just before a window is shown and are removed right after, so later tests find the folder empty.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using OnePF;
using UnityEngine;
using Xunit;

public class ShopWindowTests
{
	/// <summary>
	/// Width and height go in as big-endian ints at offsets 16 and 20, where the stub's LoadImage
	/// reads them, but only the low 16 bits of the width and low 8 of the height are set; Png(300,
	/// 200) puts 1 and 44 at offsets 18 and 19, read back as 1 * 256 + 44 = 300.
	/// </summary>
	static byte[] Png(int w, int h)
	{
		byte[] b = new byte[33];
		new byte[] { 137, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82 }.CopyTo(b, 0);
		b[18] = (byte)(w >> 8); b[19] = (byte)w; b[23] = (byte)h;
		return b;
	}

	/// <summary>
	/// Coin amounts of each active BuyWindowLine under gridCosts, in hierarchy order.
	/// </summary>
	static string[] Coins() => PlayerLoop.Find("gridCosts").GetComponentsInChildren<BuyWindowLine>().Select(l => l.labelCoins.text).ToArray();

	[Fact]
	public void BuyCoinsListsThePacksAndAnUnpaidClickCreditsNothing()
	{
		Host.NewGame();
		string screen = Host.Execute("show wnd_add_found") + Host.Screen();
		Assert.Equal(new[] { "1000", "6000", "15000", "40000" }, Coins());
		Assert.Equal(new[] { "price_17" }, PlayerLoop.Find("gridCosts").GetComponentsInChildren<BuyWindowLine>().Where(l => l.lastMark.activeSelf).Select(l => l.name));
		Assert.DoesNotContain("wheelBonus", screen);
		Assert.Contains("purchaseProduct coins_1: not paid", Host.Execute("click price_20"));
		Assert.Equal(1000, World.player.get_monets());
	}

	[Fact]
	public void WheelBonusShowsAnimatesAndIsAddedToAPaidPurchase()
	{
		Host.NewGame();
		// A 25% bonus raises each shown pack by a quarter once the 1.5 s animation has run: 1000
		// shows 1250 and 40000 shows 50000.
		World.player.set_wheel_purchase_bonus(25);
		Host.Execute("show wnd_add_found");
		Assert.Contains("wheelBonus/labelBonusPercent \"+25%\"", Host.Screen());
		Host.Execute("wait 1.5");
		Assert.Equal(new[] { "1250", "7500", "18750", "50000" }, Coins());
		BuyWindowLine old = PlayerLoop.Find("price_19").GetComponent<BuyWindowLine>();
		string bought = null;
		System.Action<string> hook = s => bought = s;
		// The event is static, so the hook is removed again before the test ends and can't fire in
		// later tests.
		Player.onPurchase += hook;
		Host.Execute("click price_19");
		OpenIAB.purchaseSucceededEvent("coins_2");
		Player.onPurchase -= hook;
		Host.Execute("wait 0.1");
		Assert.Equal("coins_2", bought);
		// 8500 is the starting 1000 plus the boosted 7500 of coins_2; afterwards the bonus is
		// spent, the old line is destroyed and the list is rebuilt at base amounts.
		Assert.Equal(8500, World.player.get_monets());
		Assert.Equal(0, World.player.get_wheel_purchase_bonus());
		Assert.False(old);
		Assert.Equal(new[] { "1000", "6000", "15000", "40000" }, Coins());
	}

	[Fact]
	public void ExtraShopShowsCountsAndPricesAndAPaidPurchaseRaisesItsCount()
	{
		Host.NewGame();
		Host.Execute("show wnd_shop");
		string screen = Host.Screen();
		foreach (string s in new[] { "labelWildCount \"0\"", "labelScatterCount \"0\"", "labelBonusCount \"0\"", "priceBonus \"$1.99\"", "priceWild \"$0.99\"", "priceScatter \"$1.49\"" })
			Assert.Contains(s, screen);
		Assert.Contains("purchaseProduct wild: not paid", Host.Execute("click wnd_shop buy_wild"));
		Assert.Contains("purchaseProduct bonus: not paid", Host.Execute("click wnd_shop buy_bonus"));
		Assert.Contains("purchaseProduct scatter: not paid", Host.Execute("click wnd_shop buy_scatter"));
		Assert.Equal(0, World.player.get_extra_wild_count());
		OpenIAB.purchaseSucceededEvent("scatter");
		OpenIAB.purchaseSucceededEvent("scatter");
		OpenIAB.purchaseSucceededEvent("wild");
		screen = Host.Screen();
		Assert.Contains("labelScatterCount \"2\"", screen);
		Assert.Contains("labelWildCount \"1\"", screen);
		Assert.Contains("labelBonusCount \"0\"", screen);
		Assert.Equal(1000, World.player.get_monets());
	}

	/// <summary>
	/// The active UIPanel with the greatest depth under "tables" counts as the page on top.
	/// </summary>
	static string TopPage() => PlayerLoop.Find("tables").GetComponentsInChildren<UIPanel>().OrderBy(p => p.depth).Last().name;

	[Fact]
	public void HelpPagesMoveAndEachButtonStopsAtItsEnd()
	{
		Host.NewGame();
		Host.Execute("show wnd_help");
		Assert.Equal("page1", TopPage());
		// At each end the button pointing outward takes no input, while the other one still works
		// and prints nothing.
		Assert.Contains("takes no input", Host.Execute("click PreviousPageButton PreviousPage"));
		Host.Execute("click NextPageButton NextPage");
		Assert.Equal("page2", TopPage());
		Host.Execute("click NextPageButton NextPage");
		Assert.Equal("page3", TopPage());
		Assert.Contains("takes no input", Host.Execute("click NextPageButton NextPage"));
		Host.Execute("click PreviousPageButton PreviousPage");
		Assert.Equal("page2", TopPage());
		Host.Execute("click PreviousPageButton PreviousPage");
		Assert.Equal("page1", TopPage());
		Assert.Contains("takes no input", Host.Execute("click PreviousPageButton PreviousPage"));
		Assert.Equal("", Host.Execute("click NextPageButton NextPage"));
	}

	static UIButton Button(string name) => PlayerLoop.Find(name).GetComponent<UIButton>();
	static float PanelX() => PlayerLoop.Find("DraggablePanel").transform.localPosition.x;
	/// <summary>
	/// Empties the promo folder, then writes n 8 by 8 images named app0.png, app1.png and so on.
	/// </summary>
	static void Icons(int n)
	{
		foreach (string f in Directory.GetFiles(PromoController.FullPath)) File.Delete(f);
		for (int i = 0; i < n; i++) File.WriteAllBytes(Path.Combine(PromoController.FullPath, "app" + i + ".png"), Png(8, 8));
	}

	[Fact]
	public void PromoPagesMoveByButtonsAndDragAndAutoSpinWaits()
	{
		Host.NewGame();
		Icons(8);
		UISpinButton.AutoMode = true;
		Host.Execute("show wnd_promo");
		Icons(0);
		Assert.False(UISpinButton.AutoMode);
		Assert.Equal(8, PlayerLoop.Find("grid").GetComponentsInChildren<PromoItem>().Length);
		Assert.True(!Button("ButtonLeft").isEnabled && Button("ButtonRight").isEnabled);
		Host.Execute("click ButtonRight RightPage");
		Host.Execute("wait 2");
		// Eight icons give two pages 540 apart: the right button moves the panel to -945, a drag
		// of 300 snaps back to -405, one of -400 returns to -945, and only the arrow toward the
		// hidden page stays enabled.
		Assert.Equal(-945, PanelX(), 0.1);
		Assert.True(Button("ButtonLeft").isEnabled && !Button("ButtonRight").isEnabled);
		Host.Execute("drag DraggablePanel 300");
		Host.Execute("wait 2");
		Assert.Equal(-405, PanelX(), 0.1);
		Assert.True(!Button("ButtonLeft").isEnabled && Button("ButtonRight").isEnabled);
		Host.Execute("drag DraggablePanel -400");
		Host.Execute("wait 2");
		Assert.Equal(-945, PanelX(), 0.1);
		Assert.False(Button("ButtonRight").isEnabled);
		Assert.False(UISpinButton.AutoMode);
		// Auto spin stays off while the promo window is open and is expected back on a second
		// after leaving it.
		Host.Execute("back");
		Host.Execute("wait 1");
		Assert.True(UISpinButton.AutoMode);
		Assert.Equal(997, World.player.get_monets());
	}

	[Fact]
	public void PromoWithFewIconsHasOnePageAndAFailedPostStaysCounted()
	{
		Host.NewGame();
		FieldInfo counts = typeof(Window_Promo).GetField("counts", BindingFlags.NonPublic | BindingFlags.Static);
		int before = (int)counts.GetValue(null);
		Icons(3);
		Host.Execute("show wnd_promo");
		Icons(0);
		Assert.Equal(3, PlayerLoop.Find("grid").GetComponentsInChildren<PromoItem>().Length);
		// With 3 icons there is one page, so the drag is refused and both arrows are off.
		Assert.Equal("DraggablePanel takes no drag now\n", Host.Execute("drag DraggablePanel -540"));
		Assert.True(!Button("ButtonLeft").isEnabled && !Button("ButtonRight").isEnabled);
		// The stub WWW posts on a background task and a waiting coroutine resumes only in a frame
		// after isDone, so the sleep gives the request time to end and the 0.1 s wait runs that
		// frame.
		Thread.Sleep(500);
		Host.Execute("wait 0.1");
		Assert.Equal(before + 1, (int)counts.GetValue(null));
	}

	[Fact]
	public void BannerShowsTheImageOpensItsUrlAndFreesItsTexture()
	{
		Host.NewGame();
		string file = Path.Combine(PromoController.FullPath, "banner.bin");
		File.WriteAllBytes(file, Png(300, 200));
		Host.Execute("show wnd_banner " + file + " http://ads.example/app");
		File.Delete(file);
		UITexture banner = PlayerLoop.Find("bannerTexture").GetComponent<UITexture>();
		Material material = banner.material;
		Texture texture = material.mainTexture;
		Assert.Equal(300, texture.width);
		Vector3 close = PlayerLoop.Find("buttonClose").transform.localPosition;
		// 150, 100 is half of the 300 by 200 image.
		Assert.True(close.x == 150 && close.y == 100);
		Assert.Contains("OpenURL http://ads.example/app", Host.Execute("click bannerTexture OnBannerClick"));
		Host.Execute("wait 1");
		Assert.Null(PlayerLoop.Find("wnd_banner"));
		// Closing the banner destroys both its texture and its material, so their bool conversions
		// are false.
		Assert.False(texture);
		Assert.False(material);
	}
}
