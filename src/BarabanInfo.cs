/*
 * Represents a reel as a strip of byte pairs, plus an original copy for restoring it.
 * GetRandomRange takes count consecutive entries from a random start, wrapping past the end.
 */
using UnityEngine;
using System.Collections.Generic;

public class BarabanInfo {
	public int id;
	public int marks_on_screen;
	public List<KeyValuePair<byte,byte>> strip = new List<KeyValuePair<byte,byte>>();
	public KeyValuePair<byte,byte>[] original_strip;

	public KeyValuePair<byte,byte>[] GetRandomRange(int count) {
		KeyValuePair<byte,byte>[] range = new KeyValuePair<byte,byte>[count];
		int start = Random.Range(0, strip.Count);
		for (int i = 0; i < count; i++)
			range[i] = strip[(start + i) % strip.Count];
		return range;
	}
}
