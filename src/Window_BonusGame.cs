/*
 * A bonus-game window that closes itself on start or back, and loads the match3 screen when it
 * closes.
 */
using UnityEngine;

public class Window_BonusGame : WindowBase {
    #region implemented abstract members of WindowBase
    public override EGameWindow GetWindowType() { return EGameWindow.wnd_bonus_game; }
     internal override bool CanShowBanner()  { return true; }
    #endregion

    void on_button_start() {
        hide();
    }

    public override void OnWindowClose()
    {
        ScreenManager.load_screen(EScreen.match3);
    }

    /// <summary>
    /// Back does the same as the start button, so either exit ends in the screen switch.
    /// </summary>
    public override void OnBack ()
    {
        on_button_start();
    }
}
