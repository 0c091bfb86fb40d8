/*
 * A clickable tab that reports clicks to its UITabHost and, when told, enables or disables its own
 * UIPanel. It passes the visual change on to its UITabController. Clicks are ignored unless both
 * the host and the panel are assigned.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UITab : MonoBehaviour {

    [SerializeField]
    private UITabHost tabHost;
    [SerializeField]
    private UIPanel panel;
     [SerializeField]
    private UITabController tabController;

    private UIButton uiButton;

    public UIPanel Panel {
        get {
            return panel;
        }
    }

    public UITabController TabController {
        get {
            return this.tabController;
        }
        set {
            this.tabController = value;
        }
    }

    void Awake() {
        this.uiButton = GetComponent<UIButton>();
    }

    void OnClick() {
        if (tabHost != null && panel != null) {
            tabHost.Click(this);
        }
    }

    public void ShowPanel(bool show, bool playAnimation) {
        this.panel.enabled = show;

        this.tabController.ShowPanel(show, playAnimation);
    }

    /// <summary>
    /// Reapplies the selected look through the controller without changing the panel's enabled
    /// flag; this overload animates by default.
    /// </summary>
    public void RefreshTab() {
        this.tabController.ShowPanel(true);
    }
    public void RefreshTab(bool animate) {
        this.tabController.ShowPanel(true, animate);
    }
}
