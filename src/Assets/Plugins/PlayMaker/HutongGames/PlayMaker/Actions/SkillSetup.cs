/*
 * Sets up the skill buttons under the layout's skill control object: slots beyond the profile's
 * SpSlotLimit are locked, slots within it receive the selected special attack definitions in
 * order, and leftover slots are emptied. On the two phone layouts the open slots are also moved so
 * the row is centred.
 */
using System.Collections.Generic;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Game Logic - Main Game")]
    [Tooltip("Setup Skill UI")]
    public class SkillSetup : FsmStateAction
    {
        public override void OnEnter()
        {
            UserProfileManager userProfileMgr = Manager.UserProfileManager;
            SpecialAttackConfiguration spConfig = Manager.SpConfig;
            UserProfile profile = userProfileMgr.GetSelectedProfile();

            SkillButton[] skillButtons = UnityEngine.GameObject.Find(GlobalConfig.GAMEOBJ_SKILLCONTROL[(int)Manager.UserProfileManager.LayoutSetting]).GetComponentsInChildren<SkillButton>();
            // Array.Sort with no comparer uses SkillButton's own comparison, so slot i follows
            // that order rather than the hierarchy order.
            System.Array.Sort(skillButtons);
            List<string> selectedSPList = profile.SelectedSP;

            // Centres the open slots 138 units apart: SpSlotLimit 3 gives -138, so buttonIndex 0,
            // 1 and 2 sit at -138, 0 and 138.
            float offset = -(profile.SpSlotLimit - 1) / 2f * 138f;

            int spNum = skillButtons.Length - selectedSPList.Count;
            for (int i = 0; i < skillButtons.Length; i++)
            {
                // Any i of SpSlotLimit or more is locked.
                if (profile.SpSlotLimit - 1 < i)
                {
                    skillButtons[i].LockButton();
                }
                else
                {
                    if (Manager.UserProfileManager.LayoutSetting == UILayout.PhoneLeft || Manager.UserProfileManager.LayoutSetting == UILayout.PhoneRight)
                    {
                        UnityEngine.Vector3 p = skillButtons[i].transform.localPosition;
                        // Placement uses the button's own buttonIndex, not its sorted position i.
                        p.x = offset + skillButtons[i].buttonIndex * 138f;
                        skillButtons[i].transform.localPosition = p;
                    }

                    // When fewer attacks are selected than open slots, the rest are shown empty.
                    if (i < selectedSPList.Count)
                    {
                        Definition spDef = spConfig.GetDefinitionByInternalKey(selectedSPList[i]);
                        skillButtons[i].SetupButton(spDef, i);
                    }
                    else
                    {
                        skillButtons[i].EmptyButton();
                    }
                }
            }

            UnityEngine.Debug.Log("Finish load SkillSetup ");
        }
    }
}
