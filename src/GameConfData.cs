/// <summary>
/// Lazily created single instance holding the game type string, "slot3" by default.
/// </summary>
public class GameConfData {
	private static GameConfData instance;
	public static GameConfData Instance {
		get {
			if (instance == null) instance = new GameConfData();
			return instance;
		}
	}
	public string m_GameType = "slot3";
}
