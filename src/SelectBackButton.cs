/*
 * Steps backwards through the tabbed selection pages, using panelTabSeq and selectPanel as
 * parallel arrays. A valid current page saves the slots, then either returns to the upgrade menu
 * from the first tab or switches to the previous tab.
 */
using ex2D;
using UnityEngine;


public class SelectBackButton: BackButton 
{
    public UITab[] panelTabSeq;
    public UITabHost tabHost;
    public SlotGroupControl slotGroup;
    public SelectPanel[] selectPanel;
    public UILabel titleLabel;

	void Update(){
		// The Android back key arrives as Escape, and it acts only when no popup is on top.
		if(Application.platform == RuntimePlatform.Android && Input.GetKeyUp(KeyCode.Escape)
		&& Manager.PopupManager.NumOfPopupOnTop() == 0)
		{
			OnClick();
		}
	}

	public override void OnClick()
	{
        for (int i = panelTabSeq.Length - 1; i >= 0; --i )
        {
            if (tabHost.CurrentTab == panelTabSeq[i])
            {
                if (selectPanel[i].ValidateSelectPage())
                {
                    slotGroup.SaveSlot();

                    if (i - 1 < 0)
                    {
                        Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.UpgradeMenu);
                    }
                    else
                    {
                        tabHost.Click(panelTabSeq[i - 1]);
                        slotGroup.RefreshSlotGroup();
                        selectPanel[i].Refresh();
                        titleLabel.text = Localization.instance.Get(selectPanel[i - 1].TitleKey);
                        // Ends the loop so that the tab just switched to, one index lower, is not
                        // matched again in this call.
                        break;
                    }
                }
                else
                {
                    break;
                }
            }
        }
	}
}
