/*
 * Fills a SlotModel from a text resource with one directive per line. set assigns a SlotModel
 * field by reflection. mark, reel, line and replace build MarkInfo, BarabanInfo, LineInfo and
 * ReplaceInfo entries, each stored under its id or type, and a repeated id overwrites the earlier
 * entry. Text after # is ignored, and lines with other first words are skipped.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

public class SlotConfig {
	private SlotModel model;

	public SlotConfig(SlotModel model) {
		this.model = model;
	}

	public void ReadConfig(string name) {
		foreach (string line in Resources.Load<TextAsset>(name).text.Split('\n')) {
			// A null separator splits on any whitespace, so tabs and the carriage return of CRLF
			// files vanish.
			string[] w = line.Split('#')[0].Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0) continue;
			switch (w[0]) {
			case "set": Set(typeof(SlotModel).GetField(w[1]), w); break;
			case "mark":
				MarkInfo m = new MarkInfo();
				m.id = int.Parse(w[1]);
				m.spriteName = w[2];
				m.markType = (EExtraMarkType)Parse(typeof(EExtraMarkType), w[3]);
				m.group = (EExtraMarkGroup)Parse(typeof(EExtraMarkGroup), w[4]);
				m.color = (EExtraMarkGroup)Parse(typeof(EExtraMarkGroup), w[5]);
				m.multiple = int.Parse(w[6]);
				m.multiple2 = int.Parse(w[7]);
				m.wildWorth = byte.Parse(w[8]);
				m.resultPerLine = bool.Parse(w[9]);
				m.in3places = bool.Parse(w[10]);
				// w[11..] takes every remaining word as the payout table; "mark 1 cherry mark none
				// none 1 0 0 false false 0 2 5" gives {0, 2, 5}.
				m.rationInfo = new RationInfo(Array.ConvertAll(w[11..], int.Parse));
				model.marks_info[m.id] = m;
				break;
			case "reel":
				BarabanInfo b = new BarabanInfo();
				b.id = int.Parse(w[1]);
				b.marks_on_screen = int.Parse(w[2]);
				for (int i = 3; i < w.Length; i++) {
					int[] e = Pair(w[i]);
					b.strip.Add(new KeyValuePair<byte,byte>((byte)e[0], (byte)e[1]));
				}
				// A snapshot taken after parsing, which ReplaceInfo uses to undo replacements.
				b.original_strip = b.strip.ToArray();
				model.barabans_info[b.id] = b;
				break;
			case "line":
				LineInfo l = new LineInfo();
				l.id = int.Parse(w[1]);
				l.rows = Array.ConvertAll(w[2..], int.Parse);
				model.lines_info[l.id] = l;
				break;
			case "replace":
				ReplaceInfo r = new ReplaceInfo();
				// The format is replace <set> <type> <mark> <places>: w[1] picks the SlotModel
				// field replace_info_<set>, w[2] is the mark-type key and w[3] the mark id.
				r.markId = byte.Parse(w[3]);
				for (int i = 4; i < w.Length; i++) {
					int[] p = Pair(w[i]);
					r.places.Add(new KeyValuePair<int,int>(p[0], p[1]));
				}
				Dictionary<EExtraMarkType, ReplaceInfo> set = (Dictionary<EExtraMarkType, ReplaceInfo>)typeof(SlotModel).GetField("replace_info_" + w[1]).GetValue(model);
				set[(EExtraMarkType)Parse(typeof(EExtraMarkType), w[2])] = r;
				break;
			}
		}
	}

	void Set(FieldInfo f, string[] w) {
		Type t = f.FieldType;
		if (!t.IsArray) {
			f.SetValue(model, Parse(t, w[2]));
			return;
		}
		// An array field takes all words after its name, so "set bets 1 2 5" makes a three-element
		// array.
		Array a = Array.CreateInstance(t.GetElementType(), w.Length - 2);
		for (int i = 2; i < w.Length; i++)
			a.SetValue(Parse(t.GetElementType(), w[i]), i - 2);
		f.SetValue(model, a);
	}

	static object Parse(Type t, string s) {
		return t.IsEnum ? Enum.Parse(t, s) : Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// A missing second part reads as 0, so "7" gives {7, 0} and "7:2" gives {7, 2}.
	/// </summary>
	static int[] Pair(string s) {
		string[] e = s.Split(':');
		return new int[] { int.Parse(e[0]), e.Length > 1 ? int.Parse(e[1]) : 0 };
	}
}
