/*
 * Plays a chain of popups once at start, only when the current profile's stage level equals
 * targetStage; otherwise the component disables itself. Dialog keys, parsed as ints, come first
 * and hint keys after them. ShowNextHint is passed as each popup's callback, so a FinishHide
 * response opens the next popup and any other response stops the chain. With 2 dialogs and 1 hint,
 * indices 0 and 1 are dialogs, 2 reads hintsKeyList[0], and 3 ends the chain.
 */
using UnityEngine;
using System.Collections;

public class HintsController : MonoBehaviour {
	private UserProfile currentProfile;

	public int targetStage;
	public string[] dialogKeyList;
	public string[] hintsKeyList;
	private int hintIndex = 0;

	void Start()
	{
		currentProfile = Manager.UserProfileManager.GetSelectedProfile();
		int stageLevel = Manager.DungeonConfig.GetStageLevel(currentProfile.CurrentDungeon, currentProfile.CurrentStage);
		if(targetStage == stageLevel)
		{
			StartHints();
		}
		else
		{
			this.enabled = false;
		}
	}

	void StartHints()
	{
		ShowNextHint(PopupResponse.FinishHide);
	}

	void ShowNextHint(PopupResponse response)
	{
		if(response != PopupResponse.FinishHide)
		{
			return;
		}
		Hashtable popupSetting = null;
		if(hintIndex < dialogKeyList.Length)
		{
			popupSetting = Manager.PopupConfig.GetDialogSettingHash(int.Parse(dialogKeyList[hintIndex]));
		}
		else if(hintIndex < dialogKeyList.Length + hintsKeyList.Length)
		{
			popupSetting = Manager.PopupConfig.GetPopupSettingHash(hintsKeyList[hintIndex - dialogKeyList.Length]);
		}
		else
		{
			return;
		}
		hintIndex++;
		Manager.PopupManager.ShowPopup(ShowNextHint, popupSetting);
	}
}
