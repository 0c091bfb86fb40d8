/*
 * Styles a tab button as selected or not. Selected tabs show a white icon, label and background at
 * the icon's original scale. Unselected tabs dim the icon and label to half grey and the
 * background to 0.2 grey, and shrink the icon to 80%. The box collider is on only while the tab is
 * unselected, so the active tab can't be clicked again. The methods are virtual so subclasses can
 * override the look and CenterPanelObject.
 */
using UnityEngine;

public class UITabController : MonoBehaviour {

    [SerializeField]
    private BoxCollider tabBox;
    [SerializeField]
    private UISprite tabIcon;
    [SerializeField]
    private UILabel tabLabel;
    [SerializeField]
    private UISprite tabBg;

    /// <summary>
    /// Icon scales taken on the first call, e.g. a scale of (1, 1, 1) gives smaller (0.8, 0.8,
    /// 0.8). A zero smaller means they haven't been taken yet.
    /// </summary>
    private Vector3 smaller;
    private Vector3 original;

    public virtual void ShowPanel(bool show) {
        ShowPanel(show, true);
    }
    public virtual void ShowPanel(bool show, bool playAnimation) {

        if (tabIcon != null) {
            // The scales are taken once, so repeated hide calls don't keep shrinking the icon.
            if (smaller == Vector3.zero) {
                this.smaller = new Vector3(
                                                tabIcon.transform.localScale.x * 0.8f,
                                                tabIcon.transform.localScale.y * 0.8f,
                                                tabIcon.transform.localScale.z * 0.8f);

                this.original = new Vector3(
                                                tabIcon.transform.localScale.x,
                                                tabIcon.transform.localScale.y,
                                                tabIcon.transform.localScale.z);
            }

            if (show) {
                tabIcon.color = new Color(1, 1, 1, 1);
                tabIcon.transform.localScale = original;
            } else {
                tabIcon.color = new Color(0.5f, 0.5f, 0.5f, 1);
                tabIcon.transform.localScale = smaller;
            }
        }
        if (tabLabel != null) {
            if (show) {
                tabLabel.color = new Color(1, 1, 1, 1);
            } else {
                tabLabel.color = new Color(0.5f, 0.5f, 0.5f, 1);
            }

        }

        if (tabBg != null) {
            if (show) {
                tabBg.color = new Color(1, 1, 1, 1);
            } else {
                tabBg.color = new Color(0.2f, 0.2f, 0.2f, 1);
            }
        }

        if (tabBox != null) {
            // Inverted on purpose: a shown tab can't be clicked, and a hidden tab can be clicked
            // to select it.
            tabBox.enabled = !show;
        }
    }

    public virtual void CenterPanelObject() {
        
    }
}
