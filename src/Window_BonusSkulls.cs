/*
 * Runs a skull bonus of up to three spins. Each spin cycles a highlight across eight widgets until
 * the player presses Stop, then lands on a weighted random result. Every multiplier hit adds to a
 * running bet multiple; COLLECT ends the game with one extra weighted multiplier, and so does
 * reaching the third round. The final multiple times the last bet and line count is credited to
 * the player and added to the shared wheel win label. Each round is a fresh coroutine, and fields
 * such as bonus, playCount, totalBetMultiple and canStop carry state between rounds.
 */
using UnityEngine;
using System.Collections;

public class Window_BonusSkulls : WindowBase {

    public enum EBonus {
        COLLECT,
        X1,
        X2,
        X3,
        X4,
        X5,
        X6,
        X7
    }

    /// <summary>
    /// Indexed by the EBonus value, so it must hold eight widgets in enum order, with COLLECT at
    /// index 0 and X7 at index 7.
    /// </summary>
    public Transform[] bonusWidgets;

    EBonus bonus;
    int totalBetMultiple;
    /// <summary>
    /// Weighted pick table for each spin, with 32 entries. COLLECT fills 16 of them, a 1 in 2
    /// chance. X1 fills 4, X2 and X3 3 each, X4 and X5 2 each, and X6 and X7 1 each.
    /// </summary>
    Window_BonusSkulls.EBonus[] roundsRations = new Window_BonusSkulls.EBonus[]{
        Window_BonusSkulls.EBonus.COLLECT,
        Window_BonusSkulls.EBonus.COLLECT,
        Window_BonusSkulls.EBonus.COLLECT,
        Window_BonusSkulls.EBonus.COLLECT,
        Window_BonusSkulls.EBonus.COLLECT,
        Window_BonusSkulls.EBonus.COLLECT,
        Window_BonusSkulls.EBonus.COLLECT,
        Window_BonusSkulls.EBonus.COLLECT,
        Window_BonusSkulls.EBonus.COLLECT,
        Window_BonusSkulls.EBonus.COLLECT,
        Window_BonusSkulls.EBonus.COLLECT,
        Window_BonusSkulls.EBonus.COLLECT,
        Window_BonusSkulls.EBonus.COLLECT,
        Window_BonusSkulls.EBonus.COLLECT,
        Window_BonusSkulls.EBonus.COLLECT,
        Window_BonusSkulls.EBonus.COLLECT,
        Window_BonusSkulls.EBonus.X1,
        Window_BonusSkulls.EBonus.X1,
        Window_BonusSkulls.EBonus.X1,
        Window_BonusSkulls.EBonus.X1,
        Window_BonusSkulls.EBonus.X2,
        Window_BonusSkulls.EBonus.X2,
        Window_BonusSkulls.EBonus.X2,
        Window_BonusSkulls.EBonus.X3,
        Window_BonusSkulls.EBonus.X3,
        Window_BonusSkulls.EBonus.X3,
        Window_BonusSkulls.EBonus.X4,
        Window_BonusSkulls.EBonus.X4,
        Window_BonusSkulls.EBonus.X5,
        Window_BonusSkulls.EBonus.X5,
        Window_BonusSkulls.EBonus.X6,
        Window_BonusSkulls.EBonus.X7        
    };

    /// <summary>
    /// Weighted table used once COLLECT lands. It has the same multiplier weights as the spin table
    /// without COLLECT, 16 entries in all. Its value is added as the enum's integer, which equals
    /// the multiplier because COLLECT is 0; X3, for example, adds 3.
    /// </summary>
    Window_BonusSkulls.EBonus[] collectRations = new Window_BonusSkulls.EBonus[]{
        Window_BonusSkulls.EBonus.X1,
        Window_BonusSkulls.EBonus.X1,
        Window_BonusSkulls.EBonus.X1,
        Window_BonusSkulls.EBonus.X1,
        Window_BonusSkulls.EBonus.X2,
        Window_BonusSkulls.EBonus.X2,
        Window_BonusSkulls.EBonus.X2,
        Window_BonusSkulls.EBonus.X3,
        Window_BonusSkulls.EBonus.X3,
        Window_BonusSkulls.EBonus.X3,
        Window_BonusSkulls.EBonus.X4,
        Window_BonusSkulls.EBonus.X4,
        Window_BonusSkulls.EBonus.X5,
        Window_BonusSkulls.EBonus.X5,
        Window_BonusSkulls.EBonus.X6,
        Window_BonusSkulls.EBonus.X7           
    };

    /// <summary>
    /// Round counter starting at 1; the spin coroutine raises it after each multiplier hit, up to
    /// 3.
    /// </summary>
    int playCount = 1;
    public UILabel[] prizeLabels;

    private UILabel winLabel;

    public UIButton stopButton;
    /// <summary>
    /// Set by Stop and cleared once a spin resolves, so every round needs its own Stop press.
    /// </summary>
    bool canStop;


    #region implemented abstract members of WindowBase
    public override EGameWindow GetWindowType() { return EGameWindow.wnd_skulls_bonus; }
     internal override bool CanShowBanner()  { return true; }
    #endregion

    public override void Init (object init_params)
    {
        base.Init (init_params);
        // Borrows the wheel's win label so the payout appears in the running total shown there.
        winLabel = Wheel.instance.winLabel;
    }

        public override void OnWindowShow ()
    {
        base.OnWindowShow ();        
        StartCoroutine(animateTextures()); 
    }

    System.Collections.IEnumerator animateTextures() {

        // In later rounds, re-shows the first widget and dims the previous round's result before
        // the new spin starts.
        if(playCount != 1) {
            bonusWidgets[0].gameObject.SetActive(true);
            toGray(bonusWidgets[(int)bonus]);
        }
        // The result is decided before the highlight starts; Stop only lets the loop halt when the
        // highlight reaches this value.
        bonus = roundsRations[UnityEngine.Random.Range(0, roundsRations.Length)];


        bool stop = false;
        stopButton.isEnabled = true;

        EBonus bonusShow;
        for (int i=0; !stop; i++) {
            // Wraps the index back to 0 after X7, so the modulo on the next line never changes it.
            if (i == System.Enum.GetValues(typeof(EBonus)).Length) 
                i=0;
            bonusShow = (EBonus)(i % System.Enum.GetValues(typeof(EBonus)).Length);
            // Dims the widget lit on the previous step; from COLLECT, at index 0, the previous one
            // is X7.
            toGray(bonusWidgets[(int) bonusShow == 0? (int) EBonus.X7:((int) bonusShow - 1)]);
            toWhite(bonusWidgets[(int) bonusShow]);

            // The loop halts only when Stop has been pressed and the highlight is on the
            // pre-chosen result, so it can run up to one more full cycle after the press.
            if (canStop && bonus == bonusShow) {
                stop = true;
            }

            SoundManager.PlayFX("wheel_click", true);
            // After Stop each step takes 0.2s instead of 0.1s, slowing the highlight while it runs
            // toward the result.
            if (canStop) {
                yield return new WaitForSeconds(0.1f);            
            }
            yield return new WaitForSeconds(0.1f);

        }
        canStop = false;
        bonusShow = bonus;
        // Multiplier hits add their face value to the running total; COLLECT adds nothing here and
        // is handled below.
        switch (bonusShow) {
        case EBonus.COLLECT:
            break;
        case EBonus.X1:
            totalBetMultiple += 1;
            break;
        case EBonus.X2:
            totalBetMultiple += 2;
            break;
        case EBonus.X3:
            totalBetMultiple += 3;
            break;
        case EBonus.X4:
            totalBetMultiple += 4;
            break;
        case EBonus.X5:
            totalBetMultiple += 5;                        
            break;
        case EBonus.X6:
            totalBetMultiple += 6;                        
            break;
        case EBonus.X7:
            totalBetMultiple += 7;                        
            break;
        default:
            yield break;
        }

        if (bonusShow != EBonus.COLLECT) {
            prizeLabels[0].gameObject.SetActive(true);
            foreach(UILabel l in prizeLabels) {
                l.text = totalBetMultiple.ToString();     
            }            
            yield return new WaitForSeconds(1f);

            // Rounds 1 and 2 continue by starting a new coroutine and ending this one. A hit in
            // round 3 falls through to the payout, so at most three spins are played.
            if(playCount < 3) {
                playCount++;
                StartCoroutine(animateTextures());
                yield break;
            }
        }

        if (bonusShow == EBonus.COLLECT) {
            // COLLECT, in any round, ends the game with one extra weighted multiplier added to
            // what was already won.
            totalBetMultiple += (int)collectRations[UnityEngine.Random.Range(0, collectRations.Length)];
            prizeLabels[0].gameObject.SetActive(true);
            foreach(UILabel l in prizeLabels) {
                l.text = totalBetMultiple.ToString();     
            }
        }
        SoundManager.PlayFX("mystery_win");

        // Ten steps of 0.2s blink the winning widget for two seconds, ending bright because the
        // last step is odd.
        for(int i=0; i<10; i++) {
            if(i%2==0) {
                toGray(bonusWidgets[(int) bonusShow]);
            } else {
                toWhite(bonusWidgets[(int) bonusShow]);
            }

            yield return new WaitForSeconds(0.2f);
        }
        // Payout is bet times lines times the accumulated multiple; bet 10, 20 lines and multiple
        // 5 give 1000.
        float winAmount = (World.player.get_last_bet() * World.player.get_last_bet_lines() * totalBetMultiple);
        World.player.update_monets(winAmount);            
        // Expects the wheel label to hold a plain integer, and writes back the sum as text.
        winLabel.text = ((int.Parse(winLabel.text) + winAmount).ToString());
        hide();
    }

    /// <summary>
    /// Dims a widget subtree by setting HSV value to 0.5 while keeping hue and saturation. Every
    /// node is read through GetComponent&lt;UIWidget&gt;, so each child is expected to carry one.
    /// Black label effect colours are left untouched.
    /// </summary>
    private void toGray(Transform trans) {
        float H, S, V;
        UIWidget widget = trans.GetComponent<UIWidget>();
        Color.RGBToHSV(widget.color, out H, out S, out V);
        widget.color = Color.HSVToRGB(H, S, 0.5f);
        UILabel label = trans.GetComponent<UILabel>();
        if(label && label.effectColor != Color.black) {
            Color.RGBToHSV(label.effectColor, out H, out S, out V);
            label.effectColor = Color.HSVToRGB(H, S, 0.5f);
        }
        foreach(Transform child in trans) {
            toGray(child);
        }
    }

    /// <summary>
    /// Mirror of toGray that restores full brightness with HSV value 1.0 across the same subtree.
    /// </summary>
    private void toWhite(Transform trans) {
        float H, S, V;
        UIWidget widget = trans.GetComponent<UIWidget>();
        Color.RGBToHSV(widget.color, out H, out S, out V);
        widget.color = Color.HSVToRGB(H, S, 1.0f);
        UILabel label = trans.GetComponent<UILabel>();
        if(label && label.effectColor != Color.black) {            
            Color.RGBToHSV(label.effectColor, out H, out S, out V);
            label.effectColor = Color.HSVToRGB(H, S, 1.0f);
        }
        foreach(Transform child in trans) {
            toWhite(child);
        }
    }

    /// <summary>
    /// Stop-button handler that disables the button until the next round re-enables it, and lets
    /// the running spin settle on its result.
    /// </summary>
    public void Stop() {
        stopButton.isEnabled = false;
        canStop = true;
    }

    /// <summary>
    /// Back is ignored so the bonus cannot be abandoned mid-spin.
    /// </summary>
    public override void OnBack ()
    {
        // nothing
    }
}
