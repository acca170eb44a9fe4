/*
 * Represents a payline in which rows holds one row index per reel. CheckWonDeep walks the reels'
 * mark table along it and returns the index of the last reel that still matches. It sets leadMark
 * to the mark being matched, collects wild sprites in leadMarks, and narrows any to the group or
 * colour shared so far through Matches.
 */
using System.Collections.Generic;

public class LineInfo {
	public int id;
	public int[] rows;

	public int CheckWonDeep(Dictionary<int, MarkInfo[]> table, ref MarkInfo leadMark, ref EExtraMarkGroup any, ref bool anynumber, ref List<UIBarabanSprite> leadMarks) {
		// A three-reel line coloured color1, color2, color3 in order wins as any number and
		// returns 2. In that case any keeps the group only when all three share it.
		if (rows.Length == 3) {
			MarkInfo a = table[0][rows[0]], b = table[1][rows[1]], c = table[2][rows[2]];
			if (a.color == EExtraMarkGroup.color1 && b.color == EExtraMarkGroup.color2 && c.color == EExtraMarkGroup.color3) {
				anynumber = true;
				any = a.group == b.group && a.group == c.group ? a.group : EExtraMarkGroup.none;
				leadMark = a;
				return 2;
			}
		}
		anynumber = false;
		int deep = 0;
		MarkInfo firstWild = null;
		for (int reel = 0; reel < rows.Length; reel++) {
			MarkInfo m = table[reel][rows[reel]];
			// Wilds extend the line but become leadMark only when nothing else leads. An empty
			// mark before a lead ends the walk: wild then empty returns 0 with the empty mark as
			// leadMark.
			if (m.markType == EExtraMarkType.wild) {
				if (firstWild == null) firstWild = m;
				leadMarks.Add(UISlotController.instance.barabans[reel].GetSpriteById(rows[reel]));
				deep = reel;
			}
			else if (leadMark == null) {
				if (m.markType == EExtraMarkType.empty) {
					if (firstWild != null) leadMark = m;
					return deep;
				}
				leadMark = m;
				deep = reel;
			}
			else if (Matches(m, leadMark, ref any)) deep = reel;
			else break;
		}
		if (leadMark == null) leadMark = firstWild;
		return deep;
	}

	bool Matches(MarkInfo m, MarkInfo lead, ref EExtraMarkGroup any) {
		if (any == EExtraMarkGroup.none && m.id == lead.id) return true;
		if (m.group != EExtraMarkGroup.none && m.group == lead.group && (any == EExtraMarkGroup.none || any == m.group)) {
			any = m.group;
			return true;
		}
		if (m.color != EExtraMarkGroup.none && m.color == lead.color && (any == EExtraMarkGroup.none || any == m.color)) {
			any = m.color;
			return true;
		}
		return false;
	}
}
