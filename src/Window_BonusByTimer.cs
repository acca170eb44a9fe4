/*
 * Bonus popup that shows a title, a text and a sprite, counts its amount up when shown, and closes
 * itself by timer. Init reads its settings from an object array.
 */
using System.Collections;
using UnityEngine;

public class Window_BonusByTimer : WindowBase
{
    public UILabel labelBonus;
    public UILabel labelText;
    public UILabel labelTitle;
    public UISprite sprite;

    private int bonusAmount;

    public GameObject partCam;

    private string spriteName = "mark_empty";

    public override EGameWindow GetWindowType()
    {
        return EGameWindow.wnd_bonus_by_timer;
    }

    public override void OnWindowShow()
    {
        base.OnWindowShow();
        StartCoroutine(hideD());
    }

    public override void Init(object init_params)
    {
        base.Init(init_params);
        // The array holds [0] an int amount, [1] the title and [2] the text. A longer array must
        // also hold [3] a sprite name, [4] the shadow-active flag and [5] the camera-active flag,
        // since all three are read.
        object[] objArray = (object[]) init_params;
        this.bonusAmount = (int) objArray[0];
        this.labelTitle.text = (string) objArray[1];
        this.labelText.text = (string) objArray[2];
        if (objArray.Length > 3)
        {
            this.spriteName = (string) objArray[3];

            this.backgound_shadow.gameObject.SetActive((bool) objArray[4]);
            this.partCam.SetActive((bool) objArray[5]);
        }
        this.sprite.spriteName = this.spriteName;
    }

    internal override bool CanShowBanner()
    {
        return true;
    }

    private IEnumerator hideD()
    {
        // Counts the label from 0 to bonusAmount over 1 s with no decimals. The 3 s wait starts at
        // the same moment, so the window closes 3 s after showing.
        TweenValue.BeginUILabel(this.labelBonus.gameObject, this.labelBonus.transform, 1f, 0f, this.bonusAmount, "{0:0}");
        yield return new WaitForSeconds(3f);
        hide();
    }

    public override void hide()
    {
        base.hide();
    }
}
