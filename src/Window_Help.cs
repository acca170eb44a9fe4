/*
 * Pages through help tables that are the children of a parent transform. Moving to a page raises
 * that panel's depth by 5, and moving back lowers it again. The next and previous buttons are
 * disabled at the first and last pages.
 */
using UnityEngine;

public class Window_Help : WindowBase {

    #region implemented abstract members of WindowBase
    public override EGameWindow GetWindowType() { return EGameWindow.wnd_help; }
     internal override bool CanShowBanner()  { return true; }
    #endregion

    public Transform tablesParent;
    private UIPanel[] tables;
    public UIButton NextPageButton;
    public UIButton PreviousPageButton;
    /// <summary>
    /// One-based current page; tables[pageNum - 1] is the page being shown.
    /// </summary>
    private int pageNum = 1;

    public override void Init (object init_params)
    {
        base.Init (init_params);
        // Tables are taken in child order, so sibling order in the hierarchy sets page order.
        tables = new UIPanel[tablesParent.childCount];
        for(int i = 0; i<tablesParent.childCount; i++) {
            tables[i] = tablesParent.GetChild(i).GetComponent<UIPanel>();
        }
    }

    public void PreviousPage()
    {
        pageNum--;
        // Undoes the raise done by NextPage on the page being left. Going from page 2 to 1 lowers
        // tables[1] by 5.
        tables[pageNum].depth = tables[pageNum].depth - 5;
        if(pageNum == 1) {
            // Disabling the collider blocks clicks, while SetState only changes the button's look.
            PreviousPageButton.GetComponent<BoxCollider>().enabled = false;
            PreviousPageButton.SetState(UIButtonColor.State.Disabled, true);
        }
        NextPageButton.GetComponent<BoxCollider>().enabled = true;
        NextPageButton.SetState(UIButtonColor.State.Normal, true);

    }

    public void NextPage()
    {
        pageNum++;
        // Raises the new page above the others. Going from page 1 to 2 adds 5 to tables[1]'s
        // depth.
        tables[pageNum - 1].depth = tables[pageNum - 1].depth + 5;
        if(pageNum == tables.Length) {
            NextPageButton.GetComponent<BoxCollider>().enabled = false;
            NextPageButton.SetState(UIButtonColor.State.Disabled, true);
        }
        PreviousPageButton.GetComponent<BoxCollider>().enabled = true;
        PreviousPageButton.SetState(UIButtonColor.State.Normal, true);
    }
}
