/*
 * Checks slot payouts and mark counts by building spin tables by hand with Table and scoring them
 * through SpinResult against the model's mark data. xUnit makes a new instance for each test, so
 * Host.NewGame() runs before every test and ctl and model are read afresh after it. Win then runs
 * two seconds of frames after scoring, before the next case is built.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class SlotRulesTests
{
	UISlotController ctl;
	SlotModel model;

	public SlotRulesTests()
	{
		Host.NewGame();
		ctl = UISlotController.instance;
		model = ctl.slotModel;
	}

	// rows top, middle, bottom; each a hex mark id per reel; the reels show them too
	SpinResult Table(int lines, params string[] rows)
	{
		// Each reel's list is built bottom row first from hex digits, so Table(1, "000", "123",
		// "000") gives reel 1 the ids 0, 2, 0, and "b" stands for 11.
		SpinResult r = new SpinResult(model, 1, lines);
		for (int reel = 0; reel < 3; reel++)
		{
			List<MarkInfo> list = new List<MarkInfo>();
			for (int row = 2; row >= 0; row--) list.Add(model.marks_info[System.Convert.ToInt32(rows[row].Substring(reel, 1), 16)]);
			r.AddToResult(reel, list);
			ctl.barabans[reel].InitMarkList(list);
		}
		return r;
	}

	float Win(SpinResult r)
	{
		float delay = 0;
		float win = r.CalculateWonResult(ref delay);
		PlayerLoop.Run(2);
		return win;
	}

	float Pay(string middle) => Win(Table(1, "000", middle, "000"));

	MarkInfo Mark(int from, int id)
	{
		// Mark(7, 11) registers a copy of wild 7 as id 11, "b" in tables, so a test can change it
		// without touching 7.
		MarkInfo m = (MarkInfo)model.marks_info[from].Clone();
		m.id = id;
		return model.marks_info[id] = m;
	}

	[Fact]
	public void SpinDrawsConsecutiveStripMarksIntoTheTable()
	{
		Random.InitState(1);
		HashSet<string> shown = new HashSet<string>();
		for (int spin = 0; spin < 4; spin++)
		{
			Host.Execute("click spin");
			Host.Execute("wait 6");
			string screen = "";
			for (int reel = 0; reel < 3; reel++)
			{
				List<KeyValuePair<byte, byte>> strip = model.barabans_info[reel].strip;
				// Reading sprites 2 down to 0 gives a column bottom first, which must equal three
				// strip entries in a row from some start, wrapping past the end; each entry pairs
				// a mark id with a sub-mark id, 0 for none.
				KeyValuePair<byte, byte>[] rows = Enumerable.Range(0, 3).Select(row => ctl.barabans[reel].GetSpriteById(2 - row).markInfo)
					.Select(m => new KeyValuePair<byte, byte>((byte)m.id, (byte)(m.subMarkInfo == null ? 0 : m.subMarkInfo.id))).ToArray();
				Assert.Contains(Enumerable.Range(0, strip.Count), s => Enumerable.Range(0, 3).All(j => strip[(s + j) % strip.Count].Equals(rows[j])));
				screen += string.Join(",", rows);
			}
			shown.Add(screen);
			SpinResult result = model.GetSpinResult();
			int seen = 0;
			foreach (EExtraMarkType type in System.Enum.GetValues(typeof(EExtraMarkType)))
				foreach (UIBarabanSprite s in result.GetMarksByType(type, ctl))
				{
					Assert.Equal(type, s.markInfo.markType);
					seen++;
				}
			// All nine cells must be found once across the types, each under its own type.
			Assert.Equal(9, seen);
		}
		Assert.True(shown.Count > 1);

		// With every strip holding only mark 1 with sub-mark 10, all nine cells show that pair and
		// all nine count as jackpot.
		SlotModel fresh = new SlotModel();
		foreach (BarabanInfo b in fresh.barabans_info.Values)
			b.strip = new List<KeyValuePair<byte, byte>> { new KeyValuePair<byte, byte>(1, 10) };
		SpinResult r = fresh.spin(2, 3);
		float delay = 0;
		Assert.Equal(18, r.CalculateWonResult(ref delay));
		Assert.Equal(9, r.CheckExtraMark(true)[EExtraMarkType.jackpot]);
	}

	[Fact]
	public void SameMarkPaysByRunDepthOnPlayedLinesOnly()
	{
		Assert.Equal(3, Pay("111"));
		Assert.Equal(10, Pay("666"));
		model.marks_info[1].rationInfo = new RationInfo(new[] { 7, 8, 9 });
		// Ratios 7, 8, 9 pay by how far a run reaches from reel 0: "110" pays 8, "161" stops after
		// one reel and pays 7, "011" pays nothing, and 2 or 5 played lines of all ones multiply 9
		// by 2 or 5.
		Assert.Equal(9, Pay("111"));
		Assert.Equal(8, Pay("110"));
		Assert.Equal(7, Pay("100"));
		Assert.Equal(7, Pay("161"));
		Assert.Equal(0, Pay("011"));
		Assert.Equal(9, Win(Table(1, "111", "111", "111")));
		Assert.Equal(18, Win(Table(2, "111", "111", "111")));
		Assert.Equal(45, Win(Table(5, "111", "111", "111")));
		Assert.Equal(9 + 7, Win(Table(5, "100", "010", "001")));
	}

	[Fact]
	public void AnyBarSevenOrColourPaysOnThreeReels()
	{
		model.anycolor1 = 11;
		model.anycolor2 = 12;
		model.anycolor3 = 13;
		Assert.Equal(2, Pay("213"));
		Assert.Equal(3, Pay("656"));
		Assert.Equal(11, Pay("141"));
		Assert.Equal(11, Pay("114"));
		Assert.Equal(12, Pay("525"));
		Assert.Equal(13, Pay("363"));
		Assert.Equal(0, Pay("124"));
		Assert.Equal(0, Pay("140"));
	}

	[Fact]
	public void ArrangedColoursPayByTheirSharedGroup()
	{
		Assert.Equal(10, Pay("123"));
		Assert.Equal(20, Pay("456"));
		Assert.Equal(5, Pay("153"));
		Assert.Equal(2, Pay("321"));
		Assert.Equal(3, Pay("564"));
	}

	[Fact]
	public void WildsStandInForAMarkOrPayAlone()
	{
		Assert.Equal(2, Pay("700"));
		Assert.Equal(5, Pay("770"));
		Assert.Equal(2, Pay("170"));
		Assert.Equal(5, Pay("778"));
		// "070" pays nothing although "700" pays 2, as a run must open on reel 0.
		Assert.Equal(0, Pay("070"));
		Assert.Equal(0, Pay("800"));
		Mark(7, 11).multiple2 = 0;
		Assert.Equal(6, Pay("b11"));
		Assert.Equal(6, Pay("1b1"));
		Assert.Equal(12, Pay("bb1"));
		Assert.Equal(4, Pay("b23"));
		Assert.Equal(50, Pay("bbb"));
	}

	[Fact]
	public void ThreeWildsPayByWildWorthOrByLine()
	{
		MarkInfo plain = Mark(7, 11);
		plain.multiple2 = 0;
		plain.rationInfo = new RationInfo(new[] { 2, 5, 50, 70, 80 });
		Mark(11, 12).wildWorth = 1;
		// With ratios 2, 5, 50, 70, 80, "bbb" pays the third; once resultPerLine is set, three
		// played lines of "bbb" pay 50, 70 and 80.
		Assert.Equal(50, Pay("bbb"));
		Assert.Equal(70, Pay("bcc"));
		Assert.Equal(50, Pay("ccc"));
		plain.resultPerLine = true;
		Assert.Equal(50 + 70 + 80, Win(Table(3, "bbb", "bbb", "bbb")));
	}

	[Fact]
	public void WildMultiplierIsDrawnOncePerSpinAndShown()
	{
		HashSet<float> wins = new HashSet<float>();
		// Two played lines show the reel-0 row, hence the factor 2; each case wins twice its x2
		// amount or twice the other, so six distinct wins, such as 12 or 30 for "711", need both
		// draws in every case.
		foreach (string[] c in new[] { new[] { "711", "6", "15" }, new[] { "771", "12", "75" }, new[] { "777", "50", "500" } })
			for (int seed = 0; seed < 6; seed++)
			{
				Random.InitState(seed);
				float delay = 0;
				float win = Table(3, c[0], c[0], "000").CalculateWonResult(ref delay);
				Assert.Equal(2, delay);
				PlayerLoop.Run(2);
				string drawn = ctl.barabans[0].GetSpriteById(0).spriteName;
				// Reel 0's sprites 0 and 1 show the same multiplier, drawn once for the spin.
				Assert.Equal(drawn, ctl.barabans[0].GetSpriteById(1).spriteName);
				Assert.Equal(2 * float.Parse(drawn == "mark_wild_x2" ? c[1] : c[2]), win);
				wins.Add(win);
			}
		Assert.Equal(6, wins.Count);
	}

	[Fact]
	public void ExtraMarksAreCountedWithSubMarksAndFoundOnTheReels()
	{
		Mark(1, 13).subMarkInfo = model.marks_info[10];
		// The three 8s are scatter: they sit top of reels 0 and 1 and bottom of reel 2, found
		// below as sprites 0, 0 and 2; only the two d cells carry sub-mark 10, hence a jackpot
		// count of 2.
		SpinResult r = Table(3, "880", "d9d", "078");
		Dictionary<EExtraMarkType, int> marks = r.CheckExtraMark();
		Assert.Equal(new[] { 3, 1, 2, 2, 1 }, new[] { EExtraMarkType.scatter, EExtraMarkType.bonus, EExtraMarkType.empty, EExtraMarkType.mark, EExtraMarkType.wild }.Select(t => marks[t]));
		Assert.Equal(9, marks.Values.Sum());
		Assert.Equal(new Dictionary<EExtraMarkType, int> { { EExtraMarkType.jackpot, 2 } }, r.CheckExtraMark(true));
		Assert.Equal(new[] { ctl.barabans[0].GetSpriteById(0), ctl.barabans[1].GetSpriteById(0), ctl.barabans[2].GetSpriteById(2) }, r.GetMarksByType(EExtraMarkType.scatter, ctl));
		Assert.Empty(r.GetMarksByType(EExtraMarkType.jackpot, ctl));
	}

	[Fact]
	public void ExtraLevelsReplaceStripPlacesAndOriginalRestoresThem()
	{
		// Expect starts from a fresh copy of this snapshot each time, so every level is checked
		// against the original strips with only its own places set to its markId and sub-mark 0,
		// meaning a new level drops the previous level's replacements.
		List<KeyValuePair<byte, byte>>[] original = model.barabans_info.Values.Select(b => b.strip.ToList()).ToArray();
		void Expect(Dictionary<EExtraMarkType, ReplaceInfo> set, EExtraMarkType type)
		{
			List<KeyValuePair<byte, byte>>[] want = original.Select(s => s.ToList()).ToArray();
			if (set != null)
				foreach (KeyValuePair<int, int> p in set[type].places) want[p.Key][p.Value] = new KeyValuePair<byte, byte>(set[type].markId, 0);
			for (int reel = 0; reel < 3; reel++) Assert.Equal(want[reel], model.barabans_info[reel].strip);
		}
		model.changeExtraHigh(EExtraMarkType.wild);
		Expect(model.replace_info_high, EExtraMarkType.wild);
		Assert.Equal(9, model.replace_info_high[EExtraMarkType.wild].places.Count);
		model.changeExtraLow(EExtraMarkType.scatter);
		Expect(model.replace_info_low, EExtraMarkType.scatter);
		model.changeExtraMedium(EExtraMarkType.bonus);
		Expect(model.replace_info_medium, EExtraMarkType.bonus);
		model.changeExtraHigh(EExtraMarkType.scatter);
		Expect(model.replace_info_high, EExtraMarkType.scatter);
		model.changeExtraOriginal();
		Expect(null, EExtraMarkType.wild);
	}
}
