/*
 * Shows a paged grid of promo icons. InitPromo reads icon files from the promo folder and clones a
 * hidden template item into the grid for each one. When there are more icons than fit on one page,
 * it also sets up paging. While the window is open, slot auto-spin is turned off, and hide turns
 * it back on. Each opening also posts a show counter to a remote endpoint. The drag listeners and
 * the left/right handlers share currentPage and pageLength, and they move the panel with
 * SpringPanel to an x offset that lines up with a page, 540 units per page.
 */
using UnityEngine;

using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

#region

using System;
using OnePF;

#endregion

// ReSharper disable once CheckNamespace

public  class Window_Promo : WindowBase
{
	#region Fields

	public GameObject					DraggablePanel;
	public UIDragScrollView				scrollWidget;
	public int							iconsPerPage = 6;
	public UIGrid						grid;
	public PromoItem					blankItem;
	public UIButton						ButtonLeft;
	public UIButton						ButtonRight;

	public static readonly string		COUNT_URL = "http://promo.example/ads/shown.json";
	/// <summary>
	/// Shared by every instance of this window, so shows add up here until a post succeeds; Request
	/// resets it to zero only then.
	/// </summary>
	private static int					counts;

	private			int					iconsAmount;
	private			int					currentPage;
	private			int					pageLength;
	private			bool				autoMode;
	private			bool				blocked;
	/// <summary>
	/// Together with offsetY, this is the panel's local position for page 0; page n sits at offsetX
	/// - 540 * n, so page 2 is at -1485.
	/// </summary>
	private readonly int					offsetX = -405;
	private readonly int					offsetY = 250;

	#endregion

	#region Public

	public Window_Promo()
	{
	}
	
	public override EGameWindow GetWindowType()
	{
		return EGameWindow.wnd_promo;
	}
	
	public override void Init(object init_params)
	{
		InitPromo(PromoController.promos_array, PromoController.dev_apps_array);
	}

	#endregion

	#region Private

	private void OnEnable()
	{
		DraggablePanel.GetComponent<UIScrollView>().onDragStarted += DragListener;
		DraggablePanel.GetComponent<UIScrollView>().onStoppedMoving += DragFinishListener;
	}
	
	private void OnDisable()
	{
		DraggablePanel.GetComponent<UIScrollView>().onDragStarted -= DragListener;
		DraggablePanel.GetComponent<UIScrollView>().onStoppedMoving -= DragFinishListener;
	}

	#endregion

	#region Protected

	#region Methods

	public void InitPromo(JSON[] promos, JSON[] devs)
	{
		// Saves the auto-spin state so hide can resume it, then switches auto-spin off while the
		// window is open.
		autoMode = UISpinButton.AutoMode;
		UISpinButton.AutoMode = false;
		PostShowCount();
		
		ButtonLeft.isEnabled = false;
		ButtonRight.isEnabled = false;
		
		// Moves the template out of the grid and deactivates it so the grid does not lay it out as
		// an item; each clone is activated on its own.
		blankItem.transform.parent = transform;
		blankItem.gameObject.SetActive(false);
	
		// Assigned once, before any item's Init runs, because the list is static and every
		// PromoItem shares it.
		PromoItem.onDeviceList = new AndroidConfig().ListAppsOnDeviceFromList();
	
		string[] icons = Directory.GetFiles(PromoController.FullPath).Where(x => x.EndsWith(PromoController.Extension)).ToArray();
		iconsAmount = icons.Length;
	
		if(iconsAmount > iconsPerPage)
		{	
			grid.arrangement = UIGrid.Arrangement.Vertical;
			grid.maxPerLine = 3;
			
			ButtonRight.isEnabled = true;
			
			// Ceiling division: 13 icons at 6 per page gives 2 + 1 = 3 pages.
			pageLength = icons.Length / iconsPerPage + (icons.Length % iconsPerPage == 0 ? 0 : 1);

		for(int i = 0; i < pageLength; i++)
		{
			for(int j = 0; j < 2; j++)
			{
				for(int k = 0; k < 3; k++)
				{
					GameObject go = Instantiate(blankItem.gameObject);
					go.transform.parent = grid.transform;
					go.transform.localScale = Vector3.one;
	
					string icon;
					try
					{
						// Page i, row j, column k maps to icon k + 3j + 6i; with 13 icons, page 2
						// row 0 column 0 is index 12. Indices past the end throw, and the catch
						// moves on with that clone left as cloned from the inactive template.
						icon = icons[k + 3 * j + 6 * i];
					}
					catch
					{
						continue;
					}
	
					TransformTools.SetActive(go, true);
					go.transform.localPosition = Vector3.zero;
						
					PromoItem item	= go.GetComponent<PromoItem>();
					
					item.Init(Path.GetFileName(icon));
				}
			}
		}
		}
		else
		{
			// With a single page there is nothing to scroll, so the scroll widget is removed, and
			// each item's drag-scroll component is destroyed below.
			Destroy(scrollWidget);
			
			foreach(string icon in icons)
			{
				GameObject go = Instantiate(blankItem.gameObject);
				TransformTools.SetActive(go, true);
				go.transform.parent = grid.transform;
				go.transform.localScale = Vector3.one;
				go.transform.localPosition = Vector3.zero;
						
				PromoItem item	= go.GetComponent<PromoItem>();

				item.Init(Path.GetFileName(icon));
				
				Destroy(item.GetComponent<UIDragScrollView>());
			}
		}
		
		// Asks the grid to lay out its children on its next update, after every clone has been
		// added.
		grid.repositionNow = true;
	}

	private void PostShowCount()
	{
		const string platform = "Android";
		
		var form = new WWWForm();
		// Increments before sending, so the value also carries shows whose earlier posts failed.
		form.AddField("showCount", counts = counts + 1);
		form.AddField("platform", platform);
		form.AddField("package", NotificationUtils.getPackageName());
		WWW w = new WWW(COUNT_URL, form);
		StartCoroutine(Request(w));
	}
	
	private IEnumerator Request(WWW www)
	{
		yield return www;
		if (www.error == null)
		{
			counts = 0;
		}
	}

	public override void OnWindowShow()
	{
		// With more than 8 icons, the base show handling is skipped.
		if(iconsAmount > 8) return;
		base.OnWindowShow();
	}

	public override void hide()
	{
		if(autoMode)
		{
			// Restores the saved auto-spin state and starts a spin at once.
			UISpinButton.AutoMode = autoMode;
			UISlotController.instance.Spin();
		}
		
		base.hide();
	}

	public void DragListener()
	{
		StartCoroutine(BlockButton(0.6f));
		if(pageLength <= 1 || DraggablePanel.GetComponent<UIScrollView>().verticalScrollBar == null) return;
		// Maps the scrollbar value to a page index: with 3 pages, a value of 0.6 gives round(1.2)
		// = 1, the middle page, so both buttons are enabled.
		currentPage = (int)Math.Round(DraggablePanel.GetComponent<UIScrollView>().verticalScrollBar.value * (pageLength - 1));
		
		if(currentPage == 0)
		{
   			ButtonLeft.isEnabled = false;
			ButtonRight.isEnabled = true;
		}
		else if(currentPage == pageLength - 1)
		{
			ButtonRight.isEnabled = false;
			ButtonLeft.isEnabled = true;
		}
		else
		{
			ButtonRight.isEnabled = true;
			ButtonLeft.isEnabled = true;
		}
	}
	
	public void DragFinishListener()
	{
		// Turns the panel x position into a fractional page: x = -1215 gives (-405 + 1215) / 540 =
		// 1.5.
		float page =  (offsetX - DraggablePanel.transform.localPosition.x)/540;
		
		// Between 15% and 85% of a page, a 0.35 bias pulls toward the drag direction, measured
		// from currentPage. From page 1, 1.3 becomes 1.65 and rounds to 2. C# % keeps the sign, so
		// a negative page gets no bias.
		if((page) % 1 > 0.15f && (page) % 1 < 0.85f)
		{
			if(offsetX - 540 * currentPage < DraggablePanel.transform.localPosition.x)
			{
				page -= 0.35f;
			}
				
			if(offsetX - 540 * currentPage >= DraggablePanel.transform.localPosition.x)
			{
				page += 0.35f;
			}
		}
		
		currentPage = Mathf.RoundToInt(page);
		
		// Clamps the rounded page to the range 0 to pageLength - 1.
		if(currentPage < 0)
		{
			currentPage = 0;
		}
		
		if(currentPage > pageLength - 1)
		{
			currentPage = pageLength - 1;
		}
		
		StayPage();
	}
	
	private IEnumerator BlockButton(float seconds)
	{
		blocked = true;
		yield return new WaitForSeconds(seconds);
		blocked = false;
	}
	
	public void StayPage()
	{
		// Enables both buttons, then disables whichever one sits at an edge; with a single page,
		// both end up disabled.
		if(!ButtonRight.isEnabled) ButtonRight.isEnabled = true;
		if(!ButtonLeft.isEnabled) ButtonLeft.isEnabled = true;
		
		Vector3 pos1 = new Vector3(offsetX - 540 * currentPage, offsetY, 0);
		
		SpringPanel.Begin(DraggablePanel, pos1, 13);
		
		if(currentPage == 0)
		{
			ButtonLeft.isEnabled = false;
		}
		
		if(currentPage == pageLength - 1)
		{
			ButtonRight.isEnabled = false;
		}
	}
	
	public void LeftPage()
	{
		// Presses are ignored while a spring move is still running, so currentPage keeps matching
		// the panel's target. There is no lower-bound check here, so page 0 relies on ButtonLeft
		// being disabled.
		if(DraggablePanel.GetComponent<SpringPanel>() != null && DraggablePanel.GetComponent<SpringPanel>().enabled) return;
		
		if(!ButtonRight.isEnabled) ButtonRight.isEnabled = true;
		
		currentPage--;
		Vector3 pos1 = new Vector3(offsetX - 540 * currentPage, offsetY, 0);
		SpringPanel.Begin(DraggablePanel, pos1, 13);
		
		if(currentPage == 0)
		{
			ButtonLeft.isEnabled = false;
		}
	}
	
	public void RightPage()
	{
		// There is no upper-bound check here, so the last page relies on ButtonRight being
		// disabled.
		if(DraggablePanel.GetComponent<SpringPanel>() != null && DraggablePanel.GetComponent<SpringPanel>().enabled) return;
		
		if(!ButtonLeft.isEnabled) ButtonLeft.isEnabled = true;
		
		currentPage++;
		Vector3 pos1 = new Vector3(offsetX - 540 * currentPage, offsetY, 0);
		SpringPanel.Begin(DraggablePanel, pos1, 13);
		
		if(currentPage == pageLength - 1)
		{
			ButtonRight.isEnabled = false;
		}	
	}
	#endregion

	#endregion
}
