// The host's part (what the Unity player and NGUI's UICamera would do): runs frames and reads typed commands.
using System;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

public static class Host
{
	/// <summary>
	/// Runs one game for the whole input: every line read until end of input goes through Execute
	/// and its captured output is written back, so the loop ends only when ReadLine returns null.
	/// </summary>
	public static void Main()
	{
		NewGame();
		string line;
		while ((line = Console.ReadLine()) != null)
			Console.Write(Execute(line));
	}

	// a fresh player and scene, one frame run
	public static void NewGame()
	{
		// Static state is reset before Scene.Build, so the new scene does not see the previous
		// game's player or auto-spin flags; Step then runs one frame on the freshly built scene.
		PlayerLoop.Reset();
		World.player = new Player();
		UISpinButton.AutoMode = false;
		SpinButtonManager.isAuto = false;
		Scene.Build();
		PlayerLoop.Step();
	}

	public static string Execute(string line)
	{
		// Words are split on spaces with empty entries dropped, so "click  spin" gives two words;
		// a blank line, or one whose first word starts with #, returns empty output without
		// running anything.
		string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0 || words[0].StartsWith("#"))
			return "";
		StringWriter output = new StringWriter();
		TextWriter console = Console.Out;
		// Console output is redirected into a buffer while the command runs, so everything the
		// command and the game print comes back as one string; finally restores the real writer
		// even when an exception escapes.
		Console.SetOut(output);
		try
		{
			Run(words);
		}
		catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException || e is IOException)
		{
			// Only format, index, argument and IO errors become a message; for example "wait" with
			// no number throws IndexOutOfRangeException on words[1]. Any other exception
			// propagates to the caller.
			Console.WriteLine("bad command: " + line + " (" + e.Message + ")");
		}
		finally
		{
			Console.SetOut(console);
		}
		return output.ToString();
	}

	static void Run(string[] words)
	{
		switch (words[0])
		{
		case "click":
		case "press":
		case "release":
			GameObject target = Target(words[1]);
			if (target == null) return;
			// press and release send a single OnPress with true or false. A third word sends that
			// message upwards instead. Otherwise a whole click is played as press, release, then
			// OnClick.
			if (words[0] == "press" || words[0] == "release")
				target.SendMessage("OnPress", words[0] == "press");
			else if (words.Length > 2)
				target.SendMessageUpwards(words[2]);
			else
			{
				target.SendMessage("OnPress", true);
				target.SendMessage("OnPress", false);
				target.SendMessage("OnClick");
			}
			// Each input is followed by one frame, so the game reacts before the next command is
			// read.
			PlayerLoop.Step();
			break;
		case "wait":
			// Parsed with the invariant culture, so "wait 1.5" is read the same on every machine's
			// locale.
			PlayerLoop.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
			break;
		case "back":
			PlayerLoop.PressKey(KeyCode.Escape);
			PlayerLoop.Step();
			break;
		case "drag":
			GameObject panel = Target(words[1]);
			if (panel == null) return;
			// like NGUI, a drag reaches the scroll view only through an active UIDragScrollView on it
			if (panel.GetComponentsInChildren<UIDragScrollView>(false).Length == 0) { Console.WriteLine(words[1] + " takes no drag now"); return; }
			panel.GetComponent<UIScrollView>().Drag(float.Parse(words[2], CultureInfo.InvariantCulture));
			PlayerLoop.Step();
			break;
		case "show":
			// The name must match an EGameWindow member exactly, as in "show wnd_help"; an unknown
			// name throws ArgumentException, which is reported as a bad command.
			EGameWindow type = (EGameWindow)Enum.Parse(typeof(EGameWindow), words[1]);
			object parameters = null;
			// Only the banner window gets parameters: words[2] is an image file path loaded into a
			// texture, and words[3] is the url.
			if (type == EGameWindow.wnd_banner)
			{
				Texture2D texture = new Texture2D(2, 2);
				texture.LoadImage(File.ReadAllBytes(words[2]));
				parameters = new Banner { texture = texture, url = words[3] };
			}
			WindowManager.show_window(type, parameters, null);
			PlayerLoop.Step();
			break;
		case "seed":
			// Seeding makes later Random.Range calls repeat from run to run.
			UnityEngine.Random.InitState(int.Parse(words[1]));
			break;
		case "screen":
			Console.Write(Screen());
			break;
		default:
			Console.WriteLine("unknown command: " + words[0]);
			break;
		}
	}

	// like UICamera: input reaches an active object, and only while its collider, where it has one, is enabled
	static GameObject Target(string name)
	{
		// Returns null after printing a message when no active object has the name or its
		// BoxCollider is disabled; an object without a BoxCollider always receives the input.
		GameObject target = PlayerLoop.Find(name);
		if (target == null)
			Console.WriteLine("no active object named " + name);
		else if (target.GetComponent<BoxCollider>() != null && !target.GetComponent<BoxCollider>().enabled)
		{
			Console.WriteLine(name + " takes no input now");
			return null;
		}
		return target;
	}

	// what a person would see: each active, visible label, sprite and texture, then the player's state
	public static string Screen()
	{
		StringBuilder text = new StringBuilder();
		// Roots that are inactive, the GameAtlas root and fully transparent widgets are skipped.
		foreach (GameObject root in PlayerLoop.Roots)
			if (root.activeInHierarchy && root.name != "GameAtlas")
				foreach (UIWidget widget in root.GetComponentsInChildren<UIWidget>())
				{
					if (widget.alpha <= 0)
						continue;
					string path = widget.name;
					// The path stops below the root, so UI Root/spin/labelSpin prints as
					// spin/labelSpin.
					for (Transform t = widget.transform.parent; t != null && t.parent != null; t = t.parent)
						path = t.name + "/" + path;
					string shown = widget is UILabel ? "\"" + ((UILabel)widget).text + "\"" : widget is UISprite ? ((UISprite)widget).spriteName : "texture";
					// A widget is marked dim when its brightest colour channel is under 0.9; for
					// example, colour (0.5, 0.6, 0.8) has a maximum of 0.8 and prints dim.
					bool dim = Mathf.Max(widget.color.r, Mathf.Max(widget.color.g, widget.color.b)) < 0.9f;
					text.AppendLine(path + " " + shown + (dim ? " (dim)" : ""));
				}
		Player player = World.player;
		// {0:0.##} prints at most two decimals, so 1000 coins shows as 1000 and a bet of 2.5 as
		// 2.5.
		text.AppendLine(string.Format(CultureInfo.InvariantCulture, "coins {0:0.##} level {1} bet {2:0.##} lines {3} free spins {4}",
			player.get_monets(), player.get_level(), player.get_last_bet(), player.get_last_bet_lines(), player.get_free_spins_count()));
		return text.ToString();
	}
}
