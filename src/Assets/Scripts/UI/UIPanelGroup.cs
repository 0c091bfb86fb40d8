/*
 * Registers itself with Manager.PanelManager under its GameObject name and turns its child UI on
 * or off. Show and Hide enable or disable every child UIPanel and Collider found at the time of
 * the call. EnablePanel and DisablePanel switch only the colliders cached in Awake, so the panels
 * stay drawn but take no input. Visible reports the last Show or Hide.
 */
using UnityEngine;

public class UIPanelGroup : MonoBehaviour {

    private bool visible;
    private Collider[] mColliders;

    public void Awake() {
        Manager.PanelManager.AddPanel(name, this);
        // Cached once; colliders added as children after Awake aren't touched by EnablePanel or
        // DisablePanel.
        mColliders = GetComponentsInChildren<Collider>();

    }
    public bool Visible {
        get {
            return this.visible;
        }
    }

    public void EnablePanel() {
        foreach (Collider collider in mColliders) {
            collider.enabled = true;
        }
    }

    public void DisablePanel() {
        foreach (Collider collider in mColliders) {

            Debug.Log(NGUITools.GetHierarchy(collider.gameObject));
            collider.enabled = false;
        }
    }

    public void Hide() {
        visible = false;
        VisiblePanel();
    }

    public void Show() {
        visible = true;
        VisiblePanel();
    }

    private void VisiblePanel() {

        UIPanel[] panels = GetComponentsInChildren<UIPanel>();
        foreach (UIPanel panel in panels) {
            panel.enabled = visible;
        }

        Collider[] colliders = GetComponentsInChildren<Collider>();

        foreach (Collider collider in colliders) {
            collider.enabled = visible;
        }
    }

}
