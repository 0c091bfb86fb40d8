/*
 * Shows a dialog popup for a drama action and resumes the FSM once the player answers. The
 * action's definition supplies a dialogID, which selects the popup settings.
 */
using System.Collections;
using UnityEngine;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Logic)]
	public class TriggerDialog : FsmStateAction
	{
		public FsmInt actionID;
		public FsmEvent sendEvent;
		
		private LevelManager levelManager;
		
		public override void OnEnter()
		{
			base.OnEnter();
						
			Definition actionDef = Manager.DramaDirector.getActionDefinition(actionID.Value);
			// int.Parse throws when the attribute value is null or not an integer.
			int dialogID = int.Parse(actionDef.GetAttributeValue("dialogID"));
			
			Hashtable popupSetting = Manager.PopupConfig.GetDialogSettingHash(dialogID);			
			Manager.PopupManager.ShowPopup(DialogPopupHandler, popupSetting);
		}
		
		private void DialogPopupHandler(PopupResponse response)
		{
			switch(response)
			{
			// Confirm, Cancel and Close all fire the same event; any other response leaves the
			// state waiting.
			case PopupResponse.Confirm:
			case PopupResponse.Cancel:
			case PopupResponse.Close:
				Fsm.Event(sendEvent);
				break;
			}
		}
	}
}
