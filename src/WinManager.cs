/*
 * Keeps the win and free-spin labels in step with events. A win rewrites the coin text, and the
 * free-spin count shows or hides the free-spin label and resizes the coin text. Start applies the
 * player's current count once, so the labels match before any event arrives.
 */
using UnityEngine;

public class WinManager : MonoBehaviour {
    public UILabel label_win_coins;
    public UILabel label_free_spins;
    // Use this for initialization
    void Awake()
    {
        UISlotController.OnWinEvent += OnWinEvent;
        Player.onFreeSpinCountChanged += onFreeSpinCountChanged;
    }

    void Start()
    {
        onFreeSpinCountChanged(World.player.get_free_spins_count());
    }

    void OnWinEvent(UISlotController.WinInfo winInfo)
    {
        if (label_win_coins != null)
        {
            // Formats to at most two decimals with no trailing zeros: 12.5 gives "12.5", 3 gives
            // "3" and 1.234 gives "1.23".
            label_win_coins.text = string.Format("{0:0.##}", winInfo.coins);
        }
    }

    private void onFreeSpinCountChanged(int count)
    {
        // Only exactly 0 hides the label. Any other count, negative included, shows "free spins
        // xN" and uses the smaller font.
        if(count == 0)
        {
            if (label_win_coins != null) label_win_coins.fontSize = 102;
            if (label_free_spins != null)
                label_free_spins.gameObject.SetActive(false);
        }
        else
        {
            if (label_free_spins != null)
            {
                label_free_spins.gameObject.SetActive(true);
                label_free_spins.text = "free spins x" + count;
            }
            if (label_win_coins != null) label_win_coins.fontSize = 76;
        }
    }

    void OnDestroy()
    {
        UISlotController.OnWinEvent -= OnWinEvent;
        Player.onFreeSpinCountChanged -= onFreeSpinCountChanged;
    }
}
