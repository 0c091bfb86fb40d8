/*
 * Tracks which UITab is selected. Start shows the default tab, and Click hides the previous tab
 * and shows the clicked one. Both then point the shared UIDragPanelContents at the selected
 * panel's UIDraggablePanel, reset its scroll position and ask the tab's controller to centre its
 * content. RefreshCurrentTab reapplies the shown state without animation.
 */
using UnityEngine;

[RequireComponent(typeof(UIPanel))]
[ExecuteInEditMode]
public class UITabHost : MonoBehaviour {

    /// <summary>
    /// Falls back to defaultTab when no tab has been selected yet.
    /// </summary>
    public UITab CurrentTab {
        get {
            if (currentTab == null) {
                currentTab = defaultTab;
            }
            return currentTab;
        }
        set {
            currentTab = value;
        }
    }

    private UITab currentTab;
    [SerializeField]
    private UIDragPanelContents currentDraggablePanel;

    [SerializeField]
    private UITab defaultTab;
	// Use this for initialization
	void Start () {
        if (defaultTab != null) {
            currentTab = defaultTab;
            // Makes the default tab NGUI's selected object from the start.
            UICamera.selectedObject = currentTab.gameObject;
       
            currentTab.ShowPanel(true, true);
            if (currentDraggablePanel != null) {
                currentDraggablePanel.draggablePanel = currentTab.Panel.GetComponent<UIDraggablePanel>();
                currentDraggablePanel.draggablePanel.ResetPosition();
            }
            currentTab.TabController.CenterPanelObject();
        }
	}

    public void Click(UITab tab) {
        // Clicking the tab that is already current skips the hide and show but still rebinds the
        // drag panel, resets its position and recentres.
        if (tab != currentTab) { 
            if (currentTab != null) {
                currentTab.ShowPanel(false, true);
            }
            currentTab = tab;
            currentTab.ShowPanel(true, true);
        }
        if (currentDraggablePanel != null) {
            currentDraggablePanel.draggablePanel = currentTab.Panel.GetComponent<UIDraggablePanel>();
            currentDraggablePanel.draggablePanel.ResetPosition();
        }
        currentTab.TabController.CenterPanelObject();
    }

    public void RefreshCurrentTab() {

        if (currentTab != null) {        
            currentTab.ShowPanel(true, false);
        }

    }
}
