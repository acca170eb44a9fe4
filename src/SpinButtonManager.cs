/*
 * Turns presses on the spin button into spins: a release sends one spin, holding past pressedTime
 * switches to auto-spin and spins at once, and a press during auto-spin only turns it off. Awake
 * subscribes to static events on UISpinButton, UISlotController and Player, and OnDestroy removes
 * the same handlers. The auto-mode event moves and shows the labels, and the free-spin event
 * rewrites the spin label.
 */
using UnityEngine;

public class SpinButtonManager : MonoBehaviour {

    public UILabel labelAuto;
    public UILabel labelSpin;
    /// <summary>
    /// Static, so all instances share this flag.
    /// </summary>
    public static bool isAuto = false;
    private bool isPlaying = false;
    private bool isPressed = false;
    public float pressedTime;
    private float pressBegin = 0.0f;
    // Use this for initialization
    void Awake()
    {
        UISpinButton.OnAutoSpinModeEvent += OnAutoSpinModeChanged;
        UISlotController.OnSpinEvent += OnSpinEvent;
        UISlotController.OnStopEvent += OnStopEvent;
        Player.onFreeSpinCountChanged += OnFreeSpin;
    }

    void OnAutoSpinModeChanged(bool _autoSpin)
    {
        if (_autoSpin)
        {
            SetAutoMode();
        }
        else
        {
            ResetAutoSpinMode();
        }
    }

    /// <summary>
    /// A press starts timing. In auto mode the press returns before isPressed is set, so Update
    /// never times it.
    /// </summary>
    void OnPress(bool pressed)
    {

        if (pressed)
        {
            pressBegin = Time.time;
            if (isAuto)
            {
                UISlotController.instance.SetAutoSpinMode(false);
                isPressed = false;
                return;
            }
        }
        else
        {
            pressBegin = 0.0f;
            SendSpin();
        }

        isPressed = pressed;
    }

    void Update()
    {
        
        // Example: with pressedTime 1, a press at 10.0 and a frame at 11.05 give 1.05 > 1.
        // Clearing both fields keeps this from firing twice for one hold.
        if (pressBegin != 0f && isPressed && (Time.time - pressBegin) > pressedTime)
        {
            UISlotController.instance.SetAutoSpinMode(true);
            SendSpin();
            isPressed = false;
            pressBegin = 0.0f;
        }
    }

    void SendSpin()
    {
        UISlotController.instance.Spin();
    }
    
    
    void ResetAutoSpinMode()
    {
        if (!isAuto)
            return;
        isAuto = false;
        labelAuto.alpha = 0;
        Vector3 pos = labelSpin.transform.localPosition;
        pos.y = 0f;
        labelSpin.transform.localPosition = pos;
        isPressed = false;
    }

    void SetAutoMode()
    {
        if (isAuto)
            return;
        isAuto = true;
        Vector3 pos = labelSpin.transform.localPosition;
        pos.y = -14.0f;
        labelSpin.transform.localPosition = pos;
        labelAuto.alpha = 1f;
    }

    private void OnSpinEvent()
    {
        isPlaying = true;
    }

    private void OnStopEvent()
    {
        isPlaying = false;
    }

    private void OnFreeSpin(int free_count)
    {
        // Any count above 0 shows text such as "free:3", and 0 or less restores "SPIN".
        labelSpin.text = free_count > 0 ? "free:" + free_count : "SPIN";
    }

    private void OnDestroy()
    {
        UISpinButton.OnAutoSpinModeEvent -= OnAutoSpinModeChanged;
        UISlotController.OnSpinEvent -= OnSpinEvent;
        UISlotController.OnStopEvent -= OnStopEvent;
        Player.onFreeSpinCountChanged -= OnFreeSpin;
    }
}
