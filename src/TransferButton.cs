/*
 * Opens the transfer popup on click and refreshes the linked tab host's current tab when it
 * answers Confirm or Close, but not Cancel; TouchBlocker destroys its own object on its first
 * Update.
 */
using UnityEngine;

public class TouchBlocker : MonoBehaviour
{
	void Update ()
	{
		Destroy(gameObject);
	}
}

public class TransferButton : MonoBehaviour {
	[SerializeField] private UITabHost tabHost;
	
	public virtual void OnClick()
    {
		Manager.PopupManager.ShowPopup(PopupType.Transfer, OnShopPopupClose, null);    
    }
	
	public void OnShopPopupClose(PopupResponse response)
	{
		switch (response)    
		{
		case PopupResponse.Confirm:
			if(tabHost != null)
				tabHost.RefreshCurrentTab();
			break;
		case PopupResponse.Cancel:
			break;
		case PopupResponse.Close:
			if(tabHost != null)
				tabHost.RefreshCurrentTab();
			break;
		}
	}
}
