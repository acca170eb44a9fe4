// The Unity editor's part: the slot scene and the window prefabs as the inspector would hold them (art is blank).
using System.Reflection;
using UnityEngine;

public static class Scene
{
	/// <summary>
	/// Parents the new object only when parent is not null, so a null parent makes a scene root.
	/// </summary>
	static GameObject Child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		return go;
	}

	static T Add<T>(GameObject parent, string name) where T : Component, new()
	{
		return Child(parent, name).AddComponent<T>();
	}

	static UILabel Label(GameObject parent, string name, string text = "")
	{
		UILabel label = Add<UILabel>(parent, name);
		label.text = text;
		return label;
	}

	/// <summary>
	/// Every sprite uses the shared World.GameAtlas; spriteName only picks an entry in it.
	/// </summary>
	static UISprite Sprite(GameObject parent, string name, string sprite)
	{
		UISprite s = Add<UISprite>(parent, name);
		s.spriteName = sprite;
		s.atlas = World.GameAtlas;
		return s;
	}

	/// <summary>
	/// A button is a sprite named btn_&lt;name&gt; with a UIButton and a BoxCollider. The collider
	/// is what Host.Target checks before delivering input.
	/// </summary>
	static UIButton Button(GameObject parent, string name, bool enabled = true)
	{
		UIButton button = Sprite(parent, name, "btn_" + name).gameObject.AddComponent<UIButton>();
		button.gameObject.AddComponent<BoxCollider>();
		button.isEnabled = enabled;
		return button;
	}

	/// <summary>
	/// Writes a non-public instance field by name through reflection. A misspelt name makes
	/// GetField return null, and the call then throws a NullReferenceException.
	/// </summary>
	static void SetField(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
	}

	/// <summary>
	/// Blank 4x4 textures, one per slot, for the windows' texture arrays.
	/// </summary>
	static Texture2D[] Textures(int count)
	{
		Texture2D[] textures = new Texture2D[count];
		for (int i = 0; i < count; i++) textures[i] = new Texture2D(4, 4);
		return textures;
	}

	static Material NewMaterial()
	{
		return new Material(Shader.Find("Unlit/Transparent Colored"));
	}

	// a window prefab: the component on the root, its scaled body "window" and its shadow
	static T Window<T>(GameObject prefabs, EGameWindow type, out GameObject body) where T : WindowBase, new()
	{
		// The window component sits on an object named after the EGameWindow value, such as
		// wnd_help, under prefabs. The body is its child "window", whose transform goes to
		// WindowBase.window. The shadow sprite is a sibling of the body, not inside it.
		T window = Add<T>(prefabs, type.ToString());
		body = Child(window.gameObject, "window");
		window.window = body.transform;
		window.backgound_shadow = Sprite(window.gameObject, "shadow", "shadow");
		return window;
	}

	public static GameObject Build()
	{
		// The root is built inactive, so no component's Awake or OnEnable runs until every
		// reference below is wired; SetActive(true) at the end starts them all together.
		GameObject root = new GameObject("UI Root");
		root.SetActive(false);
		WindowManager manager = root.AddComponent<WindowManager>();
		root.AddComponent<TimerManager>();

		Add<UISlotController>(root, "slot");

		SpinButtonManager spin = Sprite(root, "spin", "btn_spin").gameObject.AddComponent<SpinButtonManager>();
		spin.gameObject.AddComponent<BoxCollider>();
		spin.pressedTime = 1f;
		spin.labelSpin = Label(spin.gameObject, "labelSpin", "SPIN");
		spin.labelAuto = Label(spin.gameObject, "labelAuto", "AUTO");
		// Alpha 0 keeps labelAuto out of Host.Screen until something raises it.
		spin.labelAuto.alpha = 0;

		UILabel linesLabel;
		GameObject lines = Sprite(root, "lines", "btn_lines").gameObject;
		lines.AddComponent<BoxCollider>();
		// The lines label is created once and shared: BetCountManager below also receives it as
		// labelLines.
		lines.AddComponent<LinesCountManager>().labelLinesCount = linesLabel = Label(lines, "labelLinesCount");
		lines.AddComponent<UISpinButtonLocker>();

		GameObject bet = Sprite(root, "bet", "btn_bet").gameObject;
		bet.AddComponent<BoxCollider>();
		BetCountManager betManager = bet.AddComponent<BetCountManager>();
		betManager.labelBetTotal = Label(bet, "labelBetTotal");
		betManager.labelLines = linesLabel;
		bet.AddComponent<UISpinButtonLocker>();

		WinManager win = Add<WinManager>(root, "win");
		win.label_win_coins = Label(win.gameObject, "label_win_coins", "0");
		win.label_free_spins = Label(win.gameObject, "label_free_spins");

		GameObject timer = Child(root, "bonus_timer");
		BonusByTimerButton bonusButton = timer.AddComponent<BonusByTimerButton>();
		// The bonus button's collider, timer view and labels all live on or under the single
		// bonus_timer object.
		bonusButton._collider = timer.AddComponent<BoxCollider>();
		bonusButton.clockSprite = Sprite(timer, "clockSprite", "clock");
		bonusButton.timerView = timer.AddComponent<TimerView>();
		bonusButton.timerView.labelTimer = Label(timer, "labelTimer");

		Wheel wheel = Add<Wheel>(root, "wheel");
		// The wheel writes into the same label as the win display.
		wheel.winLabel = win.label_win_coins;
		wheel.body = Sprite(wheel.gameObject, "body", "wheel").gameObject;
		wheel.labelSector = Label(wheel.body, "labelSector");

		// Window prefabs are attached while the root is still inactive.
		manager.windows = BuildWindows();
		root.SetActive(true);
		return root;
	}

	static WindowBase[] BuildWindows()
	{
		// The prefabs parent stays inactive, so every window under it is a dormant template;
		// Host.Screen skips it because it checks activeInHierarchy on each root.
		GameObject prefabs = new GameObject("prefabs");
		prefabs.SetActive(false);
		GameObject body;

		Window_Help help = Window<Window_Help>(prefabs, EGameWindow.wnd_help, out body);
		help.tablesParent = Child(body, "tables").transform;
		for (int i = 1; i <= 3; i++)
		{
			UIPanel page = Add<UIPanel>(help.tablesParent.gameObject, "page" + i);
			// For i = 1, 2, 3 this gives depths 10, 6 and 7.
			page.depth = i == 1 ? 10 : 4 + i; // page 1 on top; NextPage raises each later page by 5 over the one before
			Label(page.gameObject, "label", "help page " + i);
		}
		help.NextPageButton = Button(body, "NextPageButton");
		// PreviousPageButton starts disabled, while NextPageButton starts enabled.
		help.PreviousPageButton = Button(body, "PreviousPageButton", false);

		Window_WinBigWin big = Window<Window_WinBigWin>(prefabs, EGameWindow.wnd_big_win, out body);
		Window_WinMegaWin mega = Window<Window_WinMegaWin>(prefabs, EGameWindow.wnd_mega_win, out GameObject megaBody);
		// Big-win and mega-win windows get identical wiring, so one loop fills both through their
		// body objects.
		foreach (WindowBase w in new WindowBase[] { big, mega })
		{
			GameObject b = w.window.gameObject;
			GameObject money = Label(b, "moneyLabel", "0").gameObject;
			GameObject title = Child(w.gameObject, "title");
			title.AddComponent<MeshRenderer>();
			UIButton hideButton = Button(b, "hideButton", false);
			// fields and names are parallel arrays of eight: fields[i] goes into the public field
			// names[i], so both must keep the same order and length.
			object[] fields = { money, Textures(2), NewMaterial(), NewMaterial(), new[] { NewMaterial(), NewMaterial(), NewMaterial() }, Textures(20), new[] { title }, hideButton };
			string[] names = { "moneyLabel", "textures", "mat", "matTrans", "coinMats", "coinsAnim", "winObjs", "hideButton" };
			// GetField without binding flags finds only public fields, unlike SetField, which
			// targets non-public ones.
			for (int i = 0; i < names.Length; i++) w.GetType().GetField(names[i]).SetValue(w, fields[i]);
		}

		Window_BonusByTimer timerBonus = Window<Window_BonusByTimer>(prefabs, EGameWindow.wnd_bonus_by_timer, out body);
		timerBonus.labelTitle = Label(body, "labelTitle");
		timerBonus.labelText = Label(body, "labelText");
		timerBonus.labelBonus = Label(body, "labelBonus");
		timerBonus.sprite = Sprite(body, "sprite", "");
		timerBonus.partCam = Child(body, "partCam");

		Window_BonusGame bonusGame = Window<Window_BonusGame>(prefabs, EGameWindow.wnd_bonus_game, out body);
		// This title label and StartButton are not stored in any field of bonusGame.
		Label(body, "labelTitle", "BONUS GAME");
		Button(body, "StartButton");

		Window_BonusMystery mystery = Window<Window_BonusMystery>(prefabs, EGameWindow.wnd_mystery_bonus, out body);
		mystery.wheel = Add<UITexture>(body, "wheel");
		Label(mystery.wheel.gameObject, "label", "WHEEL");
		mystery.freeSpins = Add<UITexture>(body, "freeSpins");
		Label(mystery.freeSpins.gameObject, "label", "FREE SPINS");

		Window_BonusSkulls skulls = Window<Window_BonusSkulls>(prefabs, EGameWindow.wnd_skulls_bonus, out body);
		skulls.bonusWidgets = new Transform[8];
		// Casting 0 to 7 to EBonus names and labels each widget after that enum value; the first
		// widget and the single prize label are then deactivated.
		for (int i = 0; i < 8; i++)
			skulls.bonusWidgets[i] = Label(body, ((Window_BonusSkulls.EBonus)i).ToString(), ((Window_BonusSkulls.EBonus)i).ToString()).transform;
		skulls.bonusWidgets[0].gameObject.SetActive(false);
		skulls.prizeLabels = new[] { Label(body, "prizeLabel") };
		skulls.prizeLabels[0].gameObject.SetActive(false);
		skulls.stopButton = Button(body, "stopButton");

		Window_BuyCoins buy = Window<Window_BuyCoins>(prefabs, EGameWindow.wnd_add_found, out body);
		buy.gridCosts = Add<UIGrid>(body, "gridCosts");
		// One BuyWindowLine template under gridCosts, with its collider, labels and best-value
		// mark; buy.blankLine points at it.
		BuyWindowLine line = Sprite(buy.gridCosts.gameObject, "blankLine", "buy_line").gameObject.AddComponent<BuyWindowLine>();
		line.gameObject.AddComponent<BoxCollider>();
		line.labelCoins = Label(line.gameObject, "labelCoins");
		line.labelCost = Label(line.gameObject, "labelCost");
		line.lastMark = Sprite(line.gameObject, "lastMark", "best_value").gameObject;
		buy.blankLine = line.transform;
		buy.labelBonusType = Label(body, "labelBonusType", "COINS");
		buy.wheelBonus = Sprite(body, "wheelBonus", "wheel_bonus").transform;
		buy.labelBonusPercent = Label(buy.wheelBonus.gameObject, "labelBonusPercent");
		buy.wheelBonus.gameObject.SetActive(false);
		// The non-public lines array starts empty.
		SetField(buy, "lines", new BuyWindowLine[0]);

		Window_ExtraShop shop = Window<Window_ExtraShop>(prefabs, EGameWindow.wnd_shop, out body);
		shop.labelWildCount = Label(body, "labelWildCount");
		shop.labelScatterCount = Label(body, "labelScatterCount");
		shop.labelBonusCount = Label(body, "labelBonusCount");
		// m_Prices is filled in the order bonus, wild, scatter.
		SetField(shop, "m_Prices", new[] { Label(body, "priceBonus"), Label(body, "priceWild"), Label(body, "priceScatter") });

		Window_LevelUp levelUp = Window<Window_LevelUp>(prefabs, EGameWindow.wnd_level_up, out body);
		levelUp.labelLevel = Label(body, "labelLevel");
		levelUp.labelText = Label(body, "labelText");
		levelUp.labelBonus = Label(body, "labelBonus");

		Window_Promo promo = Window<Window_Promo>(prefabs, EGameWindow.wnd_promo, out body);
		// The promo scroll view carries its own UIPanel. The blank item carries a
		// UIDragScrollView, which is what Host's drag command looks for under the panel.
		promo.DraggablePanel = Add<UIScrollView>(body, "DraggablePanel").gameObject;
		promo.DraggablePanel.AddComponent<UIPanel>();
		promo.DraggablePanel.transform.localPosition = new Vector3(-405, 250, 0);
		promo.grid = Add<UIGrid>(promo.DraggablePanel, "grid");
		promo.blankItem = Add<PromoItem>(promo.grid.gameObject, "blankItem");
		promo.blankItem.gameObject.AddComponent<UIDragScrollView>();
		promo.blankItem.icon = Add<UITexture>(promo.blankItem.gameObject, "icon");
		promo.blankItem.labelName = Label(promo.blankItem.gameObject, "labelName");
		promo.scrollWidget = Add<UIDragScrollView>(body, "scrollWidget");
		promo.ButtonLeft = Button(body, "ButtonLeft");
		promo.ButtonRight = Button(body, "ButtonRight");

		Window_Banner banner = Window<Window_Banner>(prefabs, EGameWindow.wnd_banner, out body);
		banner.bannerTexture = Add<UITexture>(body, "bannerTexture");
		banner.buttonClose = Button(body, "buttonClose");

		// Only these twelve windows are built; wnd_invalid and wnd_settings have no entry.
		return new WindowBase[] { help, big, mega, timerBonus, bonusGame, mystery, skulls, buy, shop, levelUp, promo, banner };
	}
}
