/*
 * Picks one of two mystery bonuses at random, either a wheel or extra free spins. It then plays a
 * highlight animation that alternates between the two textures and slows down over five seconds.
 * Finally it grants the chosen bonus and hides. Init must run before the window is shown, because
 * it sets the bonus and the free-spin settings that the coroutine and ActivateBonus read.
 */
using UnityEngine;
using System.Collections;

public class Window_BonusMystery : WindowBase {

    public enum EBonus {
        wheel,
        free_spins
    }

    public UITexture wheel;
    public UITexture freeSpins;

    EBonus bonus;
    bool autoSpinMode = false;
    /// <summary>
    /// Spin-count bounds and multiplier bounds read from Init parameters, used only when the
    /// free_spins bonus is chosen.
    /// </summary>
    int freeSpinMinMultiple, freeSpinMaxMultiple, freeSpinMin, freeSpinMax;

    #region implemented abstract members of WindowBase
    public override EGameWindow GetWindowType() { return EGameWindow.wnd_mystery_bonus; }
     internal override bool CanShowBanner()  { return true; }
    #endregion
    public override void Init (object init_params)
    {
        base.Init (init_params);
        // The integer Random.Range excludes its upper bound, so this yields 0 or 1 for the two
        // enum members.
        bonus = (EBonus) Random.Range(0, System.Enum.GetValues(typeof(EBonus)).Length);
        // init_params is expected to be an object array laid out as [autoSpin bool, freeSpinMin,
        // freeSpinMax, minMultiple, maxMultiple]; a different shape throws on the casts.
        object[] parameters = (object[]) init_params;
        autoSpinMode = (bool) parameters[0];
        freeSpinMin = (int) parameters[1];
        freeSpinMax = (int) parameters[2];
        freeSpinMinMultiple = (int) parameters[3];
        freeSpinMaxMultiple = (int) parameters[4];

        if(bonus == EBonus.wheel) {            
            // Turns spin-button auto mode off when the wheel is chosen; the wheel is then opened
            // with the saved autoSpinMode instead.
            UISpinButton.AutoMode = false;
        }
    }
    public override void OnWindowShow ()
    {
        base.OnWindowShow ();
        StartCoroutine(animateTextures(5.0f));
    }

    System.Collections.IEnumerator animateTextures(float time) {
        float AnimatedTime = 0f;
        // The step delay falls linearly from 0.5s at time 0 to 0.05s at the end. Each step waits
        // the curve value and then adds the same value to AnimatedTime. For example, the first
        // step waits 0.5s, and at 2.5s a step waits 0.275s, so the flicker speeds up until the
        // total passes `time`.
        AnimationCurve curve = AnimationCurve.Linear(0, 0.5f, time, 0.05f);
        for (int i=0; AnimatedTime <= time; i++) {     
            EBonus bonusShow = (EBonus)(i % System.Enum.GetValues(typeof(EBonus)).Length);
            switch (bonusShow) {
            case EBonus.wheel:
                wheel.color = Color.white;
                freeSpins.color = Color.gray;
                break;
            case EBonus.free_spins:
                wheel.color = Color.gray;
                freeSpins.color = Color.white;
                break;
            }
            SoundManager.PlayFX("wheel_click", true);
            yield return new WaitForSeconds(curve.Evaluate(AnimatedTime));
            AnimatedTime += curve.Evaluate(AnimatedTime);
        }
        // After the flicker, the real pick is shown regardless of which texture the loop ended on.
        switch (bonus) {
        case EBonus.wheel:
            wheel.color = Color.white;
            freeSpins.color = Color.gray;
            break;
        case EBonus.free_spins:
            wheel.color = Color.gray;
            freeSpins.color = Color.white;
            break;
        }
        SoundManager.PlayFX("mystery_win");
        yield return new WaitForSeconds(1f);        
        ActivateBonus();
    }

    void ActivateBonus() {
        switch(bonus) {
        case EBonus.wheel:
            Wheel.instance.openWheel(false, autoSpinMode);
            break;
        case EBonus.free_spins:
            // Adds freeSpinMin and freeSpinMax on top of the player's current count, so earned
            // spins stack with any that are already pending.
            World.player.set_free_spins_count(World.player.get_free_spins_count() + freeSpinMin, World.player.get_free_spins_count() + freeSpinMax, freeSpinMinMultiple, freeSpinMaxMultiple);
            break;
        }
        hide();
    }

    /// <summary>
    /// Back is ignored so the animation cannot be skipped before the bonus is granted.
    /// </summary>
    public override void OnBack ()
    {
        // nothing
    }
}
