/*
 * On press-down, shows the reset warning popup. Confirming restores the selected hero's default
 * profile, reloads it and, if a panel is assigned, redraws that panel for the same hero.
 */
using UnityEngine;

public class ResetButton : MonoBehaviour {

    [SerializeField]
    UserProfilePanel userProfielPanel;
    public void OnPress(bool isPressed)
    {
        // Returning on release means one tap opens the popup once, on the press.
        if (isPressed == false)
            return;
        ShowResetWarningPopup();
    }

    public void ShowResetWarningPopup()
    {
        Manager.PopupManager.ShowPopup(PressResetWarningPopup, Manager.PopupConfig.GetMessageSettingHash("reset"));
    }

    void PressResetWarningPopup(PopupResponse response)
    {
        switch (response)
        {
            case PopupResponse.Confirm:

                Manager.UserProfileManager.RestoreDefaultProfile(Manager.UserProfileManager.GetSelectedProfile().HeroKey);
                Manager.UserProfileManager.GetSelectedProfile().ReloadUserProfile();

                if (userProfielPanel != null)
                {

                    // Hero keys are "Hero" followed by a one-based number, so "Hero2" gives
                    // Substring(4) = "2" and panel index 1.
                    userProfielPanel.SetupUserProfile(int.Parse(Manager.UserProfileManager.GetSelectedHero().Substring(4)) - 1);

                }
                break;
            case PopupResponse.Cancel: break;
            case PopupResponse.Close: break;
            default: break;
        }
    }

}
