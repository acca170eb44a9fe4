/*
 * Drives one reel on screen. GenerateBaraban builds the reel with one sprite per visible row plus
 * a hidden spare, and InitMarkList shows the start of the mark list. Spin starts a timed roll.
 * During the roll, each Update moves a window of sprites.Length marks from the start of the list
 * towards its end, and the spare sprite is visible. When the time runs out, the reel settles on
 * the list's final marks, hides the spare, plays the stop sound and reports to the controller.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// One reel: rolls through its mark list and stops on the list's last marks (row 0 = the last one).
public class UIBaraban : MonoBehaviour
{
	public UISlotController controller;
	public UIBarabanSprite[] sprites;

	List<MarkInfo> marks;
	bool spinning;
	float startTime;
	float stopTime;

	public void InitMarkList(List<MarkInfo> list)
	{
		marks = list;
		Show(sprites.Length - 1);
	}

	public void Spin(float time, int unused)
	{
		spinning = true;
		startTime = Time.time;
		stopTime = Time.time + time;
		sprites[sprites.Length - 1].gameObject.SetActive(true);
	}

	public void Stop(float delay)
	{
		// Stop can only bring the end of the roll nearer, never push it later, and it does nothing
		// while the reel is idle.
		if (spinning)
			stopTime = Mathf.Min(stopTime, Time.time + delay);
	}

	public UIBarabanSprite GetSpriteById(int row)
	{
		return sprites[row];
	}

	void Update()
	{
		if (!spinning)
			return;
		// Inside this branch startTime <= Time.time < stopTime, so the divisor is positive and the
		// fraction stays below 1. Example: with 4 sprites and 23 marks, halfway through the roll
		// the index is 3 + (int)(19 × 0.5) = 12, so sprite 0 shows marks[12].
		if (Time.time < stopTime)
		{
			int first = sprites.Length - 1;
			Show(first + (int)((marks.Count - 1 - first) * (Time.time - startTime) / (stopTime - startTime)));
			return;
		}
		spinning = false;
		Show(marks.Count - 1);
		sprites[sprites.Length - 1].gameObject.SetActive(false);
		SoundManager.PlayFX("reel_stop");
		controller.OnBarabanStopped(this);
	}

	// sprite k shows marks[top - k]; the last sprite is the spare one seen only while the reel turns
	void Show(int top)
	{
		// The clamp keeps the window inside the list, and Max(…, 0) repeats marks[0] when top is
		// below k, so a list with at least one mark is enough.
		top = Mathf.Min(top, marks.Count - 1);
		for (int k = 0; k < sprites.Length; k++)
			sprites[k].SetMark(marks[Mathf.Max(top - k, 0)]);
	}
}

public static class UIBarabanTools
{
	public static UIBaraban GenerateBaraban(BarabanInfo info, UISlotController controller, List<MarkInfo> marks)
	{
		GameObject go = NGUITools.AddChild(controller.gameObject);
		go.name = "reel" + info.id;
		go.transform.localPosition = new Vector3(info.id * 200, 0, 0);
		UIBaraban baraban = go.AddComponent<UIBaraban>();
		baraban.controller = controller;
		// Holds marks_on_screen visible rows plus one spare.
		baraban.sprites = new UIBarabanSprite[info.marks_on_screen + 1];
		for (int k = 0; k < baraban.sprites.Length; k++)
		{
			GameObject mark = NGUITools.AddChild(go);
			mark.name = "mark" + k;
			// Rows are 150 apart going down from y = 150, so with 3 visible rows the spare sits at
			// y = -300.
			mark.transform.localPosition = new Vector3(0, 150 - k * 150, 0);
			baraban.sprites[k] = mark.AddComponent<UIBarabanSprite>();
			// Depth 5 keeps reel sprites under the sub-mark sprites, which SetMark adds at depth
			// 6.
			baraban.sprites[k].depth = 5;
		}
		baraban.InitMarkList(marks);
		baraban.sprites[info.marks_on_screen].gameObject.SetActive(false);
		return baraban;
	}
}

public class UIBarabanSprite : UISprite
{
	public MarkInfo markInfo;
	Quaternion restRotation;

	void Awake()
	{
		restRotation = transform.localRotation;
	}

	// the sprite has a child exactly when its mark has a sub-mark
	public void SetMark(MarkInfo mark)
	{
		markInfo = mark;
		spriteName = mark.spriteName;
		atlas = mark.atlas;
		Transform sub = transform.childCount > 0 ? transform.GetChild(0) : null;
		if (mark.subMarkInfo == null)
		{
			// DestroyImmediate is used rather than Destroy, so the child is gone at once and
			// childCount is right if SetMark runs again in the same frame.
			if (sub != null) DestroyImmediate(sub.gameObject);
		}
		else if (sub == null)
			NGUITools.AddSprite(gameObject, mark.subMarkInfo.atlas, mark.subMarkInfo.spriteName, 6);
		else
			sub.GetComponent<UISprite>().spriteName = mark.subMarkInfo.spriteName;
	}

	public void SetRotation()
	{
		transform.localRotation = restRotation;
	}

	// shows the drawn wild multiplier: the sprite blinks between the mark and its "_xN" picture
	public IEnumerator AnimateExtra(EExtraMarkType type, int rnd, bool loop, bool hide)
	{
		string mark = spriteName;
		string drawn = mark + "_x" + (rnd == 1 ? markInfo.multiple : markInfo.multiple2);
		// Runs six steps of 0.3 s each: even steps show the drawn picture and odd steps the plain
		// mark, and the sprite then stays on the drawn one. An rnd of 1 picks multiple, and any
		// other value picks multiple2.
		for (int i = 0; i < 6; i++)
		{
			spriteName = i % 2 == 0 ? drawn : mark;
			yield return new WaitForSeconds(0.3f);
		}
		spriteName = drawn;
	}
}
