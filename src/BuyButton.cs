/*
 * Opens the configured popup on click. When the popup closes with Confirm or Close it refreshes
 * the current tab of the assigned tab host, and Cancel leaves the tab as it is.
 */
using UnityEngine;



public class BuyButton : MonoBehaviour {

    [SerializeField]
    private PopupType popup;

    [SerializeField]
    UITabHost tabHost;

    public virtual void OnClick()
    {
        Manager.PopupManager.ShowPopup(popup, new BasicPopup.PopupHandler(OnShopPopupClose), null);
    }

    public void OnShopPopupClose(PopupResponse response)
    {
        switch (response)
        {
            case PopupResponse.Confirm: if (tabHost != null) tabHost.RefreshCurrentTab(); break;
            case PopupResponse.Cancel: break;
            case PopupResponse.Close: if (tabHost != null) tabHost.RefreshCurrentTab(); break;
            default: break;
        }

    }
}
