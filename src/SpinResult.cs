/*
 * Gathers the visible marks of each baraban for one spin and evaluates them. It counts extra mark
 * types, finds the sprites of a given type and computes line wins from LineInfo.CheckWonDeep and
 * the model's payout values. The mark table is static and replaced by each constructor, so every
 * instance reads the table of the most recently created SpinResult. Won lines accumulate in
 * won_lines.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SpinResult {
    /// <summary>
    /// Records one paid line. The any flag is true when the line paid through a mark group or
    /// through the arranged-colour rule.
    /// </summary>
    public class WonLineInfo {
        public int line_id;
        public float score;
        public int line_deep;
        public MarkInfo leadMark;
        public bool any;
        public WonLineInfo(int id, float score, int deep,MarkInfo leadMark,bool any) {
            this.line_id = id;
            this.score = score;
            this.line_deep = deep;
            this.any = any;
            this.leadMark = leadMark;
        }
    }

    private static Dictionary<int,MarkInfo[]> result_table = new Dictionary<int,MarkInfo[]>();

    private List<WonLineInfo> won_lines = new List<WonLineInfo>();
    private float bet;
    /// <summary>
    /// Set to 1 or 2 at the first wild-multiplier line of a CalculateWonResult call, reused for
    /// later lines and cleared when the call ends.
    /// </summary>
    private int WildMultipleRnd;
    private int lines_count;
    private SlotModel slotModel;
    public SpinResult(SlotModel slotModel,float bet, int lines_count) {
        this.slotModel = slotModel;
        this.bet = bet;
        this.lines_count = lines_count;
        result_table = new Dictionary<int, MarkInfo[]>();
    }

    public List<WonLineInfo> GetWonLines() {
        return won_lines;
    }

    /// <summary>
    /// Keeps the last mark_count entries, reversed: for a 128-mark list with 3 on screen, entries
    /// 125, 126 and 127 are stored as [127, 126, 125]. Adding the same baraban again overwrites its
    /// entry.
    /// </summary>
    public void AddToResult(int baraban_id, List<MarkInfo> marksList) {
        int mark_count = slotModel.barabans_info[baraban_id].marks_on_screen;
        List<MarkInfo> added = marksList.GetRange(marksList.Count - mark_count, mark_count);
        added.Reverse();
        if (result_table.ContainsKey(baraban_id)) result_table[baraban_id] = added.ToArray();
        else result_table.Add(baraban_id, added.ToArray());
    }
	public List<UIBarabanSprite> GetMarksByType(EExtraMarkType markType, UISlotController controller) {
		List<UIBarabanSprite> marks = new List<UIBarabanSprite> ();

		// Looks up barabans as keys 0 to Count - 1, so the keys must be contiguous from 0. For
		// columns of 5 or more, the first and last rows are skipped; for a length of 5, rows 1 to
		// 3 are checked.
		for (int i = 0; i < result_table.Count; i++) {
			int startIndex = 0;
			int maxIndex = result_table [i].Length;
			
			if (result_table [i].Length >= 5) {
				startIndex = 1;
				maxIndex = result_table [i].Length - 1;
			}
			for (int j = startIndex; j < maxIndex; j++) {
				EExtraMarkType mType = result_table[i][j].markType;
				if(mType == markType) {
					marks.Add(controller.barabans[i].GetSpriteById(j));
				}
			}
		}
		return marks;
	}

    /// <summary>
    /// Counts mark types in the inner rows. Columns of 7 or more drop two rows at each end, columns
    /// of 5 or 6 drop one, and shorter columns are counted whole; a length of 7 scans rows 2 to 4.
    /// With subMarks set, sub-mark types are counted and rows without a sub-mark are skipped.
    /// </summary>
    public Dictionary<EExtraMarkType, int> CheckExtraMark(bool subMarks = false) {
        Dictionary<EExtraMarkType, int> marks = new Dictionary<EExtraMarkType, int>();

        for (int i = 0; i < result_table.Count; i++) {
            int startIndex = 0;
            int maxIndex = result_table[i].Length;
            if (result_table[i].Length >= 7) {
                startIndex = 2;
                maxIndex = result_table[i].Length - 2;
            }
            else if (result_table[i].Length >= 5) {
                startIndex = 1;
                maxIndex = result_table[i].Length - 1;
            }

            for (int j = startIndex; j < maxIndex; j++) {
                if (subMarks) {
                    if (result_table[i][j].subMarkInfo == null)
                        continue;
                    EExtraMarkType type = result_table[i][j].subMarkInfo.markType;

                    if (marks.ContainsKey(type))
                        marks[type]++;
                    else
                        marks.Add(type, 1);
                }
                else {
                    EExtraMarkType type = result_table[i][j].markType;
                    if (marks.ContainsKey(type))
                        marks[type]++;
                    else
                        marks.Add(type, 1);
                }
            }
        }
        return marks;
    }
    /// <summary>
    /// Walks line ids 1 to lines_count and skips any id missing from lines_info. CheckWonDeep fills
    /// the lead mark, group, number flag and lead sprites through its ref parameters.
    /// </summary>
    public float CalculateWonResult(ref float timeAnimationDelay)
    {
        float result = 0;
        for (int i = 1; i <= lines_count; i++)
        {
            MarkInfo leadMark = null;
            List<UIBarabanSprite> leadMarks= new List<UIBarabanSprite>();
            int multiple = 1;
            EExtraMarkGroup any = EExtraMarkGroup.none;
            bool anynumber = true;
            if (slotModel.lines_info.ContainsKey(i) == false)
            {
                continue;
            }
            int deep = slotModel.lines_info[i].CheckWonDeep(result_table, ref leadMark, ref any, ref anynumber, ref leadMarks);
            foreach (UIBarabanSprite ubs in leadMarks)
            {
                // The starting multiplier is the product of the lead sprites' multiple values.
                multiple *= ubs.markInfo.multiple;
            }
            if (leadMark != null)
            {
                float winMoney = 0;
                // Precedence: the number flag pays through the controller's arranged-colour ratio;
                // otherwise a depth of 2 with a group pays the model's constant; otherwise the
                // lead mark's ration at that depth. For example, a bet of 1 on a seven group pays
                // 10.
                if (anynumber)
                    winMoney = bet * UISlotController.instance.GetArrangedColorRation(any);
                else if (deep == 2 && any != EExtraMarkGroup.none)
                {
                    switch (any)
                    {
                        case EExtraMarkGroup.bar:
                            winMoney = bet * slotModel.anybar;
                            break;
                        case EExtraMarkGroup.seven:
                            winMoney = bet * slotModel.anyseven;
                            break;
                        case EExtraMarkGroup.color1:
                            winMoney = bet * slotModel.anycolor1;
                            break;
                        case EExtraMarkGroup.color2:
                            winMoney = bet * slotModel.anycolor2;
                            break;
                        case EExtraMarkGroup.color3:
                            winMoney = bet * slotModel.anycolor3;
                            break;
                    }
                }
                else
                    winMoney = bet * leadMark.rationInfo.GetRation(deep);
                //wild logic
                if (leadMarks.Count > 0)
                {
                    bool wildResolved = false;
                    // Resolves through wild marks when the lead is wild or empty, or when the
                    // multiplied win is no more than paying the lead sprites alone: a win of 4
                    // with multiple 2 over 2 sprites gives 16, compared with the bet times
                    // ration(1).
                    if (leadMark.markType == EExtraMarkType.wild || leadMark.markType == EExtraMarkType.empty ||
                        winMoney * Mathf.Pow(multiple, leadMarks.Count) <= bet * leadMarks[0].markInfo.rationInfo.GetRation(leadMarks.Count - 1))
                    {
                        if (leadMarks[0].markInfo.multiple2 == 0 || leadMarks.Count < 3)
                        {
                            if (leadMark.markType != EExtraMarkType.wild)
                                leadMark = leadMarks[0].markInfo;
                            byte wildWorth = 0;
                            foreach (UIBarabanSprite ubs in leadMarks)
                            {
                                wildWorth += ubs.markInfo.wildWorth;
                            }

                            if(wildWorth>0 && leadMark.wildWorth==0 && leadMarks.Count==3 )
                                winMoney = bet * leadMark.rationInfo.GetRation(wildWorth+1);
                            else
                                winMoney = bet * leadMark.rationInfo.GetRation(leadMark.resultPerLine && leadMarks.Count == 3 ? i + 1 : leadMarks.Count - 1);
                            wildResolved = true;
                        }
                    }
                    if (!wildResolved)
                    {
                        // Random.Range with integers excludes the maximum, so the roll is 1 or 2.
                        // Only the first roll sets the 2-second animation delay. With fewer than 3
                        // sprites, the chosen multiple is raised to the sprite count, so 3 over 2
                        // sprites gives 9; with 3 or more it is 1 or 10.
                        if (leadMarks[0].markInfo.multiple2 != 0)
                        {
                            if (WildMultipleRnd == 0)
                            {
                                timeAnimationDelay = 2.0f;
                                WildMultipleRnd = UnityEngine.Random.Range(1, 3);
                            }
                            switch (WildMultipleRnd)
                            {
                                case 1:
                                    multiple = leadMarks[0].markInfo.multiple;
                                    break;
                                case 2:
                                    multiple = leadMarks[0].markInfo.multiple2;
                                    break;
                            }
                            if (leadMarks.Count < 3)
                            {
                                multiple = (int)Mathf.Pow(multiple, leadMarks.Count);
                            }
                            else if (WildMultipleRnd == 1)
                            {
                                multiple = 1;
                            }
                            else
                            {
                                multiple = 10;
                            }     
                            foreach (UIBarabanSprite ubs in leadMarks)
                            {
                                ubs.StartCoroutine(ubs.AnimateExtra(ubs.markInfo.markType, WildMultipleRnd, false, false));
                            }
                        }
                        // When multiple2 is 0, the product from the start of the line applies
                        // unchanged.
                        winMoney *= multiple;
                    }
                }
                // Only positive wins are recorded and added to the total.
                if (winMoney > 0)
                {
                    won_lines.Add(new WonLineInfo(i, winMoney, deep,leadMark,any != EExtraMarkGroup.none||anynumber));
                    result += winMoney;
                }
                    
            }
        }
        // Cleared so the next call rolls the wild multiplier afresh.
        WildMultipleRnd = 0;
        return result;
    }
}
