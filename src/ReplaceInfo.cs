/*
 * Swaps a mark into chosen reel positions, each given as a reel id and a strip index. With back
 * set, it instead restores every reel's strip from original_strip, undoing all replacements.
 */
using System.Collections.Generic;

public class ReplaceInfo {
	public byte markId;
	public List<KeyValuePair<int,int>> places = new List<KeyValuePair<int,int>>();

	public void MakeReplace(Dictionary<int, BarabanInfo> barabans, bool back) {
		if (back) {
			foreach (BarabanInfo b in barabans.Values) {
				b.strip.Clear();
				b.strip.AddRange(b.original_strip);
			}
			return;
		}
		foreach (KeyValuePair<int,int> p in places)
			barabans[p.Key].strip[p.Value] = new KeyValuePair<byte,byte>(markId, 0);
	}
}
