/*
 * Applies one setting from a story action definition and then fires sendEvent at once. "setupType"
 * chooses DEFENSE, which sets the character's Defense from "setupValue", or SKILL, where "LOCK" or
 * "UNLOCK" locks or unlocks skills through DramaDirector.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{    
    [ActionCategory(ActionCategory.ScriptControl)]
    public class SetupActor : FsmStateAction
    {
        public FsmInt actionID;
        public FsmEvent sendEvent;
        public FsmOwnerDefault characterObject;

        private Character character;

        public override void OnEnter()
        {
            base.OnEnter();

            this.character = Fsm.GetOwnerDefaultTarget(characterObject).GetComponent<Character>();
            Definition actionDefine = Manager.DramaDirector.getActionDefinition(actionID.Value);
            // The type is parsed ignoring case; a name that matches no SETTING_TYPE member throws
            // before any event is sent.
            SETTING_TYPE settingType = (SETTING_TYPE)System.Enum.Parse(typeof(SETTING_TYPE), actionDefine.GetAttributeValue("setupType"), true);

            string settingValue = string.Empty;

            // A missing "setupValue" is logged as an error and processing continues with the empty
            // value.
            if (actionDefine.AttributeMap["setupValue"] != null)
            {
                settingValue = actionDefine.GetAttributeValue("setupValue");
            }
            else
            {
                Debug.LogError("SetupActor OnEnter - config setting error : setupValue not find");
            }

            switch (settingType)
            {
                case SETTING_TYPE.DEFENSE:
                    this.character.Defense = float.Parse(settingValue);
                    break;
                case SETTING_TYPE.SKILL:
                    // Both comparisons are case-sensitive; any other value under SKILL changes
                    // nothing.
                    if(settingValue == "LOCK")
                    {
                        Manager.DramaDirector.LockSkill(true);
                    }
                    else if (settingValue == "UNLOCK")
                    {
                        Manager.DramaDirector.LockSkill(false);
                    }
                    break;
            }

            // Sent whichever case ran, including types the switch does not handle.
            base.Fsm.Event(this.sendEvent);
        }
    }
}
