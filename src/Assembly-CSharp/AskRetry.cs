/*
 * A PlayMaker state action that asks, after a match, whether to play again. On entering, PVE and
 * FakePVP games finish the state at once. Other modes show a disconnect popup when
 * playerDisconnect is nonzero, and otherwise a Yes/No retry popup whose wording depends on whether
 * the opponent asked first. PressRetryPopup reports the choice as an app event and then either
 * finishes the state or, when PVP points run short, replaces the popup with an OK warning whose
 * handler PressEPWarningPopup finishes on confirm.
 */
using System.Collections;
using UnityEngine;
using Muneris.AppEvent;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Game Logic - Main Game")]
	[Tooltip("Ask Retry")]
	public class AskRetry : FsmStateAction
	{
		const string EVENT_NAME_GO_TO_MAINPAGE = "GameCore/GO_TO_MAIN_PAGE";
		/// <summary>
		/// Transition event fired by every branch in this action that ends its state.
		/// </summary>
		const string EVENT_NAME_FINISHED = "FINISHED";

		[RequiredField]
        [CheckForComponent(typeof(LevelManager))]
		[Tooltip("Level Manager")]
		public FsmOwnerDefault gameObject;

        private LevelManager levelManager;
		/// <summary>
		/// Internal key of the item definition whose "name" attribute becomes energyDisplayKey for
		/// the not-enough-energy message.
		/// </summary>
		private string energyKey = "CI20";
		/// <summary>
		/// Filled in OnEnter; it keeps its current value if the definition or its name attribute is
		/// missing.
		/// </summary>
		private string energyDisplayKey = string.Empty;
        /// <summary>
        /// Set by SendRetryRequest and checked before each call. OnEnter and Reset never clear it,
        /// so the call runs at most once per instance, not once per state entry.
        /// </summary>
        private bool sendRetryRequest = false;
        /// <summary>
        /// Kept across entries, so a later ShowRetryPopup reconfigures the same popup instead of
        /// opening another.
        /// </summary>
        private MessagePopup retryPopup;

        /// <summary>
        /// Nonzero means a player disconnected; the value is handed to
        /// LevelManager.ShowDisconnectPopup.
        /// </summary>
        public FsmInt playerDisconnect;
        /// <summary>
        /// True when the opponent asked for the retry, which selects the opponent-request wording.
        /// </summary>
        public FsmBool receiveRetryRequest;

		public override void Reset()
		{
		}

		public override void OnEnter()
		{
			GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
            levelManager = go.GetComponent<LevelManager>();

			global::Definition energies = Manager.ItemConfig.GetDefinitionByInternalKey(energyKey);
			// The name attribute is read twice here; a null name leaves energyDisplayKey
			// unchanged.
			if (energies != null && energies.AttributeMap["name"] != null)
			{
				energyDisplayKey = (string)energies.AttributeMap["name"];
			}

            // Retry is offered only outside PVE and FakePVP; those modes leave the state straight
            // away.
            if (Manager.UserProfileManager.GetSelectedProfile().GameMode == GamePlayMode.PVE
                || Manager.UserProfileManager.GetSelectedProfile().GameMode == GamePlayMode.FakePVP)
            {
                Fsm.Event(EVENT_NAME_FINISHED);
            }
            else
            {
                // The disconnect branch shows its own popup and does not fire FINISHED here.
                if (playerDisconnect.Value != 0) {
                    levelManager.ShowDisconnectPopup(playerDisconnect.Value);
                }
                else {
					Localization loc = Localization.instance;
                    if (receiveRetryRequest.Value)
                    {
						ShowRetryPopup(loc.Get("txt_OpponentAskRetry"));
                    }
                    else
                    {
						ShowRetryPopup(loc.Get("txt_AskRetry"));
                        // Only a locally started request stores the popup's ticket on
                        // LevelManager. This has to follow ShowRetryPopup, which is what sets
                        // retryPopup.
                        levelManager.RetryPopupTicket = retryPopup.showTicket;
                    }
                }
            }
		}

        /// <summary>
        /// Builds the YesNo settings hash and adds the message, icon and handler. It then
        /// reconfigures retryPopup if one exists, or opens a new popup cast to MessagePopup.
        /// </summary>
        public void ShowRetryPopup(string message)
        {
            Hashtable retryHash = Manager.PopupConfig.GetMessageSettingHash("YesNo");
            // Hashtable.Add throws ArgumentException if the settings table already holds this key
            // or either of the two added below.
            retryHash.Add("Message", message);
            retryHash.Add("PopupIcon", "icon_caution");
            retryHash.Add("PopupHandler", new BasicPopup.PopupHandler(PressRetryPopup));
			
			if (retryPopup != null)
			{
				retryPopup.SetupPopUp(retryHash);
			}
			else
			{
				retryPopup = (MessagePopup)Manager.PopupManager.ShowPopup(retryHash);
			}
        }

        /// <summary>
        /// Confirm with enough PVP points reports YES and finishes. Confirm without them hides the
        /// retry popup, shows an OK warning and reports the shortfall without finishing. Cancel
        /// reports NO and finishes, and Close does nothing.
        /// </summary>
        public void PressRetryPopup(PopupResponse response)
        {
            Hashtable reportCustomHash = new Hashtable();
            switch (response)
            {
                case PopupResponse.Confirm:
                    Debug.Log("confirm called");
                    if (Manager.UserProfileManager.EnoughPvpPoint())
                    {
                        if (!sendRetryRequest)
                        {
                            SendRetryRequest(true);
                        }
                        reportCustomHash.Clear();
                        reportCustomHash.Add("Choice", "YES");
                        AppEvents.report("[PVP] Retry", reportCustomHash);
                        Fsm.Event(EVENT_NAME_FINISHED);
                    }
                    else
                    {
						Localization loc = Localization.instance;
                        // Hides the retry popup by its ticket before the warning opens; the state
                        // then waits for PressEPWarningPopup.
                        Manager.PopupManager.HidePopup(retryPopup.showTicket);
                        Hashtable hash = Manager.PopupConfig.GetMessageSettingHash("OK");
						hash.Add("Title", loc.Get("txt_Warning"));
                        Definition heroDef = Manager.ArmyUnitConfig.GetDefinitionByInternalKey(Manager.UserProfileManager.GetSelectedProfile().HeroKey);
                        // Passes the localized hero name, then the localized energy name, as the
                        // format arguments of the energy warning text.
                        hash.Add("Message", string.Format(loc.Get("txt_EnergyNotEnough"), loc.Get((string)heroDef.AttributeMap["name"]), loc.Get(energyDisplayKey)));
						
                        hash.Add("ConfirmButtonLabel", "Close");
                        hash.Add("PopupIcon", "icon_caution");
                        hash.Add("PopupHandler", new BasicPopup.PopupHandler(PressEPWarningPopup));
                        Manager.PopupManager.ShowPopup(hash);
                        if (!sendRetryRequest)
                        {
                            SendRetryRequest(false);
                        }
                      
                        
                        reportCustomHash.Clear();
                        reportCustomHash.Add("Choice", "YES, but not enough Energy");
                        AppEvents.report("[PVP] Retry", reportCustomHash);
                    }
                    break;
                case PopupResponse.Cancel:
                    if (!sendRetryRequest)
                    {
                        SendRetryRequest(false);					    
                    }
                    reportCustomHash.Clear();
                    reportCustomHash.Add("Choice", "NO");
                    AppEvents.report("[PVP] Retry", reportCustomHash);
                    Fsm.Event(EVENT_NAME_FINISHED);
                    break;
                case PopupResponse.Close:
                    break;
            }
        }

        /// <summary>
        /// Only Confirm ends the state; Cancel and Close leave it waiting.
        /// </summary>
        public void PressEPWarningPopup(PopupResponse response)
        {
            switch (response)
            {
                case PopupResponse.Confirm:
                    Fsm.Event(EVENT_NAME_FINISHED);
                    break;
                case PopupResponse.Cancel:
                    break;
                case PopupResponse.Close:
                    break;
            }
        }
        /// <summary>
        /// Marks the request as made; each caller checks sendRetryRequest before calling.
        /// </summary>
        public void SendRetryRequest(bool retry)
        {
            sendRetryRequest = true;
            Hashtable hash = new Hashtable();
        }

        public void HandleRetryRequest(byte eventCode, Hashtable evData)
        {
        }
	}
}
