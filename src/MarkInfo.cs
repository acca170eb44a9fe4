/// <summary>
/// Describes one reel symbol read from config. Clone is a shallow MemberwiseClone, so subMarkInfo,
/// rationInfo and atlas stay shared with the copy.
/// </summary>
public class MarkInfo : System.ICloneable {
	public int id;
	public string spriteName;
	public EExtraMarkType markType;
	public EExtraMarkGroup group;
	public EExtraMarkGroup color;
	public bool in3places;
	public MarkInfo subMarkInfo;
	public int multiple = 1;
	public int multiple2;
	public byte wildWorth;
	public bool resultPerLine;
	public RationInfo rationInfo;
	public UIAtlas atlas;

	public void SetAtlas() {
		atlas = World.GameAtlas;
	}

	public object Clone() {
		return MemberwiseClone();
	}
}

public class RationInfo {
	public int[] table;
	public RationInfo(int[] table) {
		this.table = table;
	}
	/// <summary>
	/// Depths outside the table pay 0; for example, table {0, 5, 20} gives 20 for deep 2 and 0 for
	/// deep 3.
	/// </summary>
	public int GetRation(int deep) {
		return deep < 0 || deep >= table.Length ? 0 : table[deep];
	}
}
