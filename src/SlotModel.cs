/*
 * Keeps the slot's tables of marks, barabans, lines and replacement sets, along with the payout
 * constants. Both constructors hand the model to SlotConfig.ReadConfig. GenerateSpriteList builds
 * random mark lists for one baraban. Spin feeds 128-mark lists to the UI barabans and records the
 * visible tail of each in a new SpinResult. The changeExtra methods swap marks on the barabans
 * through ReplaceInfo.MakeReplace, with at most one tier active. InitAtlases calls SetAtlas on
 * each mark and then runs the supplied callback.
 */
using UnityEngine;
using System.Collections.Generic;

public class SlotModel {

    /// <summary>
    /// Set by InitAtlases and invoked by LoadAtlases after every mark's SetAtlas call; invoking it
    /// while null throws.
    /// </summary>
    private System.Action onInitedAction;
    public Dictionary<int, MarkInfo> marks_info = new Dictionary<int, MarkInfo>();
    public Dictionary<int, BarabanInfo> barabans_info = new Dictionary<int, BarabanInfo>();
    public Dictionary<int, LineInfo> lines_info = new Dictionary<int, LineInfo>();
    private Dictionary<string, UIAtlas> atlases = new Dictionary<string, UIAtlas>();
	
	/// <summary>
	/// Three tiers of replacement sets, keyed by mark type; changeExtraHigh, changeExtraMedium and
	/// changeExtraLow apply an entry, and changeExtraOriginal reverts it.
	/// </summary>
	public Dictionary<EExtraMarkType, ReplaceInfo> replace_info_high = new Dictionary<EExtraMarkType, ReplaceInfo>();
	public Dictionary<EExtraMarkType, ReplaceInfo> replace_info_medium = new Dictionary<EExtraMarkType, ReplaceInfo>();
	public Dictionary<EExtraMarkType, ReplaceInfo> replace_info_low = new Dictionary<EExtraMarkType, ReplaceInfo>();
    private SpinResult spinResult;
	
	/// <summary>
	/// Payout multipliers read by SpinResult.CalculateWonResult; the anycolor, anybar and anyseven
	/// values pay two-deep group wins, so a bet of 2 on an anybar win gives 2 * 5 = 10.
	/// </summary>
	public int feedback = 5;
	public int anycolor1 = 2;
	public int anycolor2 = 2;
	public int anycolor3 = 2;
	public int anybar = 5;
	public int anyseven = 10;
	
	public int bigwin = 17;
	public int megawin = 50;
	
	public int freeSpinMinMultiple = 1;
	public int freeSpinMaxMultiple = 1;
	public int freeSpinMin = 5;
	public int freeSpinMax = 5;
	
	public int bonusCountToWin = 3;
    public int[] arrangedcolor;
    public int scatterbonus;
    public bool bonusInLine;
    public bool flashJackpot = false;
    public EGameWindow bonusgame;
    public byte[] reel1FreeSpin;
    private enum ReplaceType{Original,Low,Medium,High}
    /// <summary>
    /// Starts at Original, the enum's default, and records which tier is applied so that
    /// changeExtraOriginal knows what to revert.
    /// </summary>
    private ReplaceType currentReplace;
    public SlotModel(string configName) {
        SlotConfig config = new SlotConfig(this);
        config.ReadConfig(configName);
    }
    public SlotModel() {
        SlotConfig config = new SlotConfig(this);
        config.ReadConfig(GameConfData.Instance.m_GameType);
    }
    /// <summary>
    /// Returns at once when High is already active, even for a different markType. Any other tier
    /// is reverted first so replacements never stack. The state becomes High even when the type has
    /// no entry.
    /// </summary>
    public void changeExtraHigh(EExtraMarkType markType) {
		if (currentReplace == ReplaceType.High) {
			return;
		}
        if (currentReplace != ReplaceType.Original) {
            changeExtraOriginal();
        }
		if (replace_info_high.ContainsKey (markType)) {
			replace_info_high [markType].MakeReplace(barabans_info,false);
		}
		currentReplace = ReplaceType.High;
	}
	public void changeExtraMedium(EExtraMarkType markType) {
		if (currentReplace == ReplaceType.Medium) {
			return;
		}
        if (currentReplace != ReplaceType.Original) {
            changeExtraOriginal();
        }
		if (replace_info_medium.ContainsKey (markType)) {
			replace_info_medium [markType].MakeReplace(barabans_info,false);
		}
		currentReplace = ReplaceType.Medium;
	}
	public void changeExtraLow(EExtraMarkType markType) {
		if (currentReplace == ReplaceType.Low) {
			return;
		}
        if (currentReplace != ReplaceType.Original) {
			changeExtraOriginal();
		}
		if (replace_info_low.ContainsKey (markType)) {
			replace_info_low [markType].MakeReplace(barabans_info,false);
		}
		currentReplace = ReplaceType.Low;
	}
	/// <summary>
	/// Reverts whichever entry of the active tier the key enumerator yields first, calling
	/// MakeReplace with true. An empty tier yields the enum's default value, which fails
	/// ContainsKey, so nothing is reverted, though the state still resets.
	/// </summary>
	public void changeExtraOriginal() {
		switch(currentReplace) {
		case ReplaceType.Low:
			Dictionary<EExtraMarkType, ReplaceInfo>.KeyCollection.Enumerator keys = replace_info_low.Keys.GetEnumerator ();
			keys.MoveNext ();
			EExtraMarkType type = keys.Current;
			if (replace_info_low.ContainsKey (type)) {
				replace_info_low [type].MakeReplace (barabans_info, true);
			}
			break;
		case ReplaceType.Medium:
			keys = replace_info_medium.Keys.GetEnumerator ();
			keys.MoveNext ();
			type = keys.Current;
			if (replace_info_medium.ContainsKey (type)) {
				replace_info_medium [type].MakeReplace (barabans_info, true);
			}
			break;
		case ReplaceType.High:
			keys = replace_info_high.Keys.GetEnumerator ();
			keys.MoveNext ();
			type = keys.Current;
			if (replace_info_high.ContainsKey (type)) {
				replace_info_high [type].MakeReplace (barabans_info, true);
			}
			break;
		}
		currentReplace = ReplaceType.Original;
	}
    /// <summary>
    /// The array is sized by the count and indexed by key, so baraban keys must run from 0 to Count
    /// - 1. Each baraban gets marks_on_screen + 1 marks.
    /// </summary>
    public void GenerateBarabans(UISlotController controller) {
        controller.barabans = new UIBaraban[barabans_info.Count];
        foreach (KeyValuePair<int, BarabanInfo> pair in barabans_info) {
            controller.barabans[pair.Key] = UIBarabanTools.GenerateBaraban(pair.Value, controller, GenerateSpriteList(pair.Value.id, pair.Value.marks_on_screen + 1));
        }
    }
    /// <summary>
    /// Builds a result without touching the UI; AddToResult keeps only the last marks_on_screen
    /// entries of each list.
    /// </summary>
    public SpinResult spin(float bet, int lines_count) {
        SpinResult result = new SpinResult(this, bet, lines_count);
		foreach (KeyValuePair<int, BarabanInfo> pair in barabans_info) {		
			result.AddToResult(pair.Key, GenerateSpriteList(pair.Key, pair.Value.marks_on_screen));
		}
        return result;
    }
    public void Spin(float bet, int lines_count, UIBaraban[] ui_barabans, float time_rotation) {
        // Created before GenerateBarabans so that method can record each list. Starts are
        // staggered by half a second: with three barabans and a time_rotation of 2, they start at
        // 2, 2.5 and 3.
        spinResult = new SpinResult(this, bet, lines_count);
        GenerateBarabans(ui_barabans);
        for (int i = 0; i < ui_barabans.Length; i++) {
            ui_barabans[i].Spin(time_rotation + i * 0.5f,0);
        }
    }
    private void GenerateBarabans(UIBaraban[] ui_barabans) {
        // Each UI baraban gets a 128-mark strip; the result records only the strip's final
        // marks_on_screen entries.
        int count = 128;
        for (int i = 0; i < ui_barabans.Length; i++) {
            List<MarkInfo> markList = GenerateSpriteList(i, count);
            if (spinResult != null)
                spinResult.AddToResult(i, markList);
            ui_barabans[i].InitMarkList(markList);
        }
    }
    public void Stop(UIBaraban[] ui_barabans) {
        for (int i = 0; i < ui_barabans.Length; i++) {
            // Stops are staggered by 0.15 s per index: 0, 0.15, 0.3 and so on.
            ui_barabans[i].Stop(0.15f * i);
        }
    }
    public List<MarkInfo> GenerateSpriteList(int baraban_id, int count) {
        
        // Each pair's key is a mark id and its value a sub-mark id; only values above 0 attach a
        // sub-mark.
        KeyValuePair<byte,byte>[] idRange = barabans_info[baraban_id].GetRandomRange(count);
        List<MarkInfo> list = new List<MarkInfo>();

        for (int i = 0; i < idRange.Length; i++) {         
			// Each mark is cloned so that sprite changes at one position leave the shared
			// marks_info entry untouched.
			MarkInfo mark = (MarkInfo)marks_info[idRange[i].Key].Clone();
            // An in3places mark is blanked at an end position when its neighbour is id 0 or the
            // next two ids equal it. In the middle, it is blanked when one side is id 0 and the
            // other side is the same id. For ids [0,4,4], position 1 is blanked and position 2 is
            // kept. An in3places mark at an end needs at least three entries in the range.
            if (mark.in3places
                && ((i == 0 && idRange[i+1].Key == 0)
                || (i == 0 && idRange[i+1].Key == idRange[i].Key && idRange[i+2].Key == idRange[i].Key)
                || (i == idRange.Length -1 && idRange[i-1].Key == 0)
                || (i == idRange.Length-1 && idRange[i-1].Key == idRange[i].Key && idRange[i-2].Key == idRange[i].Key)
                || (i != 0 && i != idRange.Length -1 && idRange[i-1].Key == 0)&&idRange[i+1].Key == idRange[i].Key
                || (i != 0 && i != idRange.Length -1 && idRange[i-1].Key == idRange[i].Key && idRange[i+1].Key == 0))){
                mark.spriteName = "mark_empty";
            }
            if (idRange[i].Value > 0)
                mark.subMarkInfo = marks_info[idRange[i].Value];
            list.Add(mark);
        }
        return list;  
    }

    public SpinResult GetSpinResult() {
        return spinResult;
    }

    int counter = 0;
    public void InitAtlases(System.Action onInitedAction) {
        counter = 0;
        this.onInitedAction = onInitedAction;
        LoadAtlases();
    }

    /// <summary>
    /// Runs synchronously: every mark's SetAtlas runs before the callback fires.
    /// </summary>
    void LoadAtlases() {
        counter = marks_info.Count;
        foreach (KeyValuePair<int, MarkInfo> pair in marks_info) {
            pair.Value.SetAtlas();
        }
        onInitedAction();
    }
}
