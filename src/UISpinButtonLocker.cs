/*
 * Greys out a button and disables its collider while the slot spins, and restores both on stop or
 * cancel. Optional flags keep it locked while free spins remain or auto-spin mode is on.
 * stayLocked freezes whatever state it already has.
 */
using UnityEngine;

public class UISpinButtonLocker : MonoBehaviour
{
	public bool includeLabels = false;
	public BoxCollider _collider;
	public bool lock_on_free_spins = false;
	public bool lock_on_auto_spins = false;
	public bool stayLocked;
	
	UIWidget[] widgets = new UIWidget[0];
	Color[] startColors;
	
	bool is_locked;
	bool is_locked_free_spins;
	bool is_locked_auto_spins;
	
	void Awake()
	{
		UISlotController.OnSpinEvent += Lock;
		UISlotController.OnStopEvent += Unlock;
		UISlotController.OnSpinCancelEvent += Unlock;
		UISpinButton.OnAutoSpinModeEvent += OnAutoSpin;
		Player.onFreeSpinCountChanged += OnFreeSpin;
		
		if (_collider == null)
		{
			_collider = gameObject.GetComponent<BoxCollider>();
		}
		
		// Colors are captured once, so unlocking can restore them exactly; widgets added later are
		// not tracked.
		widgets = gameObject.GetComponentsInChildren<UIWidget>();
		startColors = new Color[widgets.Length];
		for (int i = 0; i < widgets.Length; i++)
		{
			startColors[i] = widgets[i].color;
		}
	}
	
	void OnFreeSpin(int count)
	{
		bool locked = count > 0;
		if (lock_on_free_spins == false)
		{
			return;
		}
		// Any free spins remaining lock the button, and a count of zero releases that lock,
		// subject to the other checks in LockWidgets.
		is_locked_free_spins = locked;
		LockWidgets(locked);
	}
	
	void OnAutoSpin(bool autoSpin)
	{
		if (lock_on_auto_spins)
		{
			// Only records the flag: the lock itself still comes from the spin event, and this
			// flag then blocks unlocking.
			is_locked_auto_spins = autoSpin;
		}
	}
	
	public void Lock()
	{
		LockWidgets(true);
	}
	
	public void Unlock()
	{
		if (!UISpinButton.AutoMode)
		{
			LockWidgets(false);
		}
	}
	
	void LockWidgets(bool _lock)
	{
		if (stayLocked)
		{
			return;
		}

		// Unlock requests are refused while a matching auto-spin or free-spin lock is active, but
		// lock requests pass these checks.
		if (lock_on_auto_spins && is_locked_auto_spins && !_lock)
		{
			return;
		}
		if (lock_on_free_spins)
		{
			if (!_lock && is_locked_free_spins)
			{
				return;
			}
		}
		// Ignores requests that match the current state.
		if ((_lock && is_locked) || (!_lock && !is_locked))
		{
			return;
		}
			
		is_locked = _lock;

		if (_collider != null)
		{
			_collider.enabled = !_lock;
		}
		
		for (int i = 0; i < widgets.Length; i++)
		{
			if (includeLabels == false && widgets[i] is UILabel)
			{
				continue;
			}
			
			float h = 0;
			float s = 0;
			float v = 0;
			
			
			Color.RGBToHSV(widgets[i].color, out h, out s, out v);
			
			// Locking keeps hue and saturation and sets brightness to 0.5, so pure white becomes
			// mid grey; unlocking restores the saved color.
			widgets[i].color = _lock ? Color.HSVToRGB(h, s, 0.5f) : startColors[i];
		}
	}
	
	void OnDestroy()
	{
		UISlotController.OnSpinEvent -= Lock;
		UISlotController.OnStopEvent -= Unlock;
		UISlotController.OnSpinCancelEvent -= Unlock;
		UISpinButton.OnAutoSpinModeEvent -= OnAutoSpin;
		Player.onFreeSpinCountChanged -= OnFreeSpin;
	}
}
