/*
 * Steps forward through the tabbed selection pages, mirroring the back button with parallel
 * panelTabSeq and selectPanel arrays. A valid current page saves the slots. It then either moves
 * to the next tab and updates the title or, from the last tab, loads the game scene in PVE mode
 * and the lobby otherwise.
 */
using ex2D;
using UnityEngine;


public class SelectContinueButton : ContinueButton
{
    public UITab[] panelTabSeq;
    public UITabHost tabHost;
    public SlotGroupControl slotGroup;
    public SelectPanel[] selectPanel;
    public UILabel titleLabel;

    void Start()
    {
        titleLabel.text = Localization.instance.Get(selectPanel[0].TitleKey);
    }

    public override void OnClick()
    {
        for (int i = 0; i < panelTabSeq.Length; ++i)
        {
            if (tabHost.CurrentTab == panelTabSeq[i])
            {
                if (selectPanel[i].ValidateSelectPage())
                {
                    slotGroup.SaveSlot();

                    // True only for the last index: with three tabs, i = 2 gives 3 > 2.
                    if (i + 1 > panelTabSeq.Length - 1)
                    {
                        GamePlayMode currentMode = Manager.UserProfileManager.GetSelectedProfile().GameMode;

                        if (currentMode == GamePlayMode.PVE)
                        {
                            Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.PlayGame);
                        }

                        else
                        {
                            Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.Lobby);
                        }
                    }
                    else
                    {
                        tabHost.Click(panelTabSeq[i + 1]);
                        slotGroup.RefreshSlotGroup();
                        titleLabel.text = Localization.instance.Get(selectPanel[i + 1].TitleKey);
                        selectPanel[i].Refresh();

                        // Stops the loop so the tab just switched to is not handled again at i +
                        // 1.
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
