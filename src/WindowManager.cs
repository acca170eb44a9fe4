/*
 * Opens and tracks game windows. show_window picks the prefab whose GetWindowType matches and
 * skips single-copy types that are already open. It then builds the copy under the manager with
 * its WindowData and close callback, lists it, and calls Init and then show. Escape sends OnBack
 * to the newest window, and OnWindowClose unlists a window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class WindowData
{
	public EGameWindow type;
	public object parameters;
}

// Lives on the UI root; its window prefabs are set like inspector fields.
public class WindowManager : MonoBehaviour
{
	public static WindowManager instance;
	public WindowBase[] windows;

	static readonly List<WindowBase> opened = new List<WindowBase>();

	void Awake()
	{
		instance = this;
		// The list is static, so it is emptied when a new manager wakes.
		opened.Clear();
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape) && opened.Count > 0)
			opened[opened.Count - 1].OnBack();
	}

	public static void show_window(EGameWindow type, object init_params, Action<WindowData> onClose)
	{
		WindowBase prefab = Array.Find(instance.windows, w => w.GetWindowType() == type);
		if (prefab == null)
		{
			Debug.LogError("No window prefab for " + type);
			return;
		}
		if (prefab.OnlyOneInList() && opened.Exists(w => w.GetWindowType() == type))
			return;
		WindowBase window = Instantiate(prefab);
		window.gameObject.name = type.ToString();
		window.transform.parent = instance.transform;
		window.windowData = new WindowData { type = type, parameters = init_params };
		window.OnWindowCloseAction = onClose;
		opened.Add(window);
		window.Init(init_params);
		window.show();
	}

	public static void OnWindowClose(WindowBase window)
	{
		opened.Remove(window);
	}

	public static bool any_open()
	{
		return opened.Count > 0;
	}
}
