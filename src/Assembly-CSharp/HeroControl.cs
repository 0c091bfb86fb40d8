/*
 * PlayMaker action that drives the player's hero during a match. It links the on-screen skill and
 * move buttons to itself, runs a cooldown per special attack and keeps the buttons in step.
 * OnEnter fills spCoolDownTimer from each attack's attackCoolDown, so skills start on cooldown,
 * and hooks up the controls for the current layout. Each fixed update counts the cooldowns down,
 * scaled by skillCDSpeed, and refreshes the buttons. Buttons call PressedSkillButton, which checks
 * ValidToStartSPAttack before StartSPAttack restarts the timer and fires the attack; Move copies
 * heroDirection to the hero.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace HutongGames.PlayMaker.Actions {
	[ActionCategory(ActionCategory.Input)]
	[Tooltip("Control a character.")]
	public class HeroControl : FsmStateAction {
		[RequiredField]
		[Tooltip("Character to control.")]
        [CheckForComponent(typeof(UnitManager))]
		public FsmOwnerDefault gameObject;

		/// <summary>
		/// Multiplier on countdown speed: 2 halves the wait and 0 stops the countdown.
		/// </summary>
		public FsmFloat skillCDSpeed = 1;
        /// <summary>
        /// Replaced in OnEnter by the FSM variable "freezeSkill". While it is true no skill can
        /// start, but the timers still count down, because they tick whenever a skill is not ready.
        /// </summary>
        public FsmBool freezeSkill = false;

        [Tooltip("MP Button")]
        private UnitManager unitManager;
        private EnvManager envManager;
        private Hero hero;
        /// <summary>
        /// One entry per special attack, indexed like hero.SpDef; a value of 0 or less means ready.
        /// </summary>
        private List<float> spCoolDownTimer;
        private UserProfileManager userProfileMgr;
        private UserProfile userProfile;
        private bool waitingResponse = false;

        private SkillButton[] skillButtons;
        private HeroControlButton[] heroControlButtons;
        private Character.Direction heroDirection;
		private MPButton mpButton;

        #region Property
        public List<float> SpCoolDownTimer
        {
            get { return spCoolDownTimer; }
            set { spCoolDownTimer = value; }
        }

        public Character.Direction HeroMoveDirection
        {
            get { return heroDirection; }
            set { heroDirection = value; }
        }
        #endregion

        public override void Reset()
		{
            gameObject = null;
		}

        public override void OnEnter()
		{
			GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
            unitManager = go.GetComponent<UnitManager>();
            envManager = go.GetComponent<EnvManager>();
            hero = unitManager.SummonedHero;
            userProfileMgr = Manager.UserProfileManager;
            userProfile = userProfileMgr.GetSelectedProfile();
            freezeSkill = Fsm.GetFsmBool("freezeSkill");

            // Timers start at the full cooldown, so each skill waits out its cooldown before first
            // use. Every attackCoolDown must parse as a float.
            spCoolDownTimer = new List<float>(hero.SpDef.Count);
            for (int i = 0; i < hero.SpDef.Count; i++)
            {
                spCoolDownTimer.Add(float.Parse((string)hero.SpDef[i].AttributeMap["attackCoolDown"]));
            }
            
            // LayoutSetting indexes all three object-name arrays, so the skill, move and MP
            // controls follow the same layout.
            string skillControlName = GlobalConfig.GAMEOBJ_SKILLCONTROL[(int)Manager.UserProfileManager.LayoutSetting];
            skillButtons = GameObject.Find(skillControlName).GetComponentsInChildren<SkillButton>();
            // Array.Sort needs SkillButton to be comparable; the order it sets is the one
            // UpdateSkillButton and StartSPAttack walk.
            System.Array.Sort(skillButtons);
            foreach (SkillButton skillButton in skillButtons)
            {
                skillButton.heroControl = this;
            }
		
			heroControlButtons = GameObject.Find(GlobalConfig.GAMEOBJ_MOVECONTROL[(int)Manager.UserProfileManager.LayoutSetting]).GetComponentsInChildren<HeroControlButton>();
            foreach (HeroControlButton hcButton in heroControlButtons)
            {
                hcButton.HeroController = this;
                hcButton.enabled = true;
            }
            heroDirection = Character.Direction.None;
            if (userProfile.GameMode == GamePlayMode.FakePVP)
            {
                // FakePVP switches on the enemy hero's FSM here; LoadStage switches it off again
                // on entry in FakePVP.
                unitManager.SummonedEnemyHero.Fsm.enabled = true;
            }

			mpButton = GameObject.Find (GlobalConfig.GAMEOBJ_MP_BUTTON[(int)Manager.UserProfileManager.LayoutSetting]).GetComponent<MPButton>();
            mpButton.AllowPass = true;
		}

        public override void OnExit()
        {
            // Zeroed on exit; OnEnter builds a new list on the next entry.
            for (int i = 0; i < spCoolDownTimer.Count; i++)
            {
                spCoolDownTimer[i] = 0;
            }

            foreach (SkillButton skillButton in skillButtons)
            {
                // Unhooks the skill buttons only; the move buttons keep their HeroController
                // reference.
                skillButton.heroControl = null;
            }
          
        }

		public override void OnFixedUpdate()
		{
            // Only timers that have a selected skill are ticked, and a timer counts down only
            // while its skill is not ready. It is clamped at 0; for example, 1.5 s left with
            // deltaTime 0.02 and speed 1 gives 1.48.
            for (int i = 0; i < spCoolDownTimer.Count && i < userProfile.SelectedSP.Count; i++)
            {
                if (!ValidToStartSPAttack(i))
                {
                    spCoolDownTimer[i] = Math.Max(spCoolDownTimer[i] - Time.deltaTime * skillCDSpeed.Value, 0);
                }
            }
            UpdateSkillButton();
		}

        private void UpdateSkillButton()
        {
            for (int i = 0; i < skillButtons.Length && i < userProfile.SelectedSP.Count; i++)
            {	
                // A ready skill's button is enabled here. A skill that is not ready gets its
                // button disabled and its cooldown layer updated.
                if (ValidToStartSPAttack(skillButtons[i].spIndex))
                {
					if (spCoolDownTimer[skillButtons[i].spIndex] <= 0)
					{
                    	skillButtons[i].DisableButton(false);
						skillButtons[i].UpdateCoolDownLayer(spCoolDownTimer[i]);
					}
                }
                else
                {
                    skillButtons[i].DisableButton(true);
                    skillButtons[i].UpdateCoolDownLayer(spCoolDownTimer[i]);
                }
            }
        }

        public bool ValidToStartSPAttack(int spIndex)
        {
			
            // Any exception, such as an index outside the timer list, is logged and treated as not
            // ready.
            try
            {
                // Refused while the hero FSM is in "Special Attack", so a new attack waits until
                // the current one leaves that state.
                if (spCoolDownTimer[spIndex] <= 0 && !freezeSkill.Value && !hero.Fsm.ActiveStateName.Equals("Special Attack"))
                {
                    return true;
                }
				
            }
            catch (Exception e)
            {
                Debug.Log(e.Message + "\n" + spCoolDownTimer.Count + " " + spIndex + " " + (freezeSkill.Value) + " " + hero.Fsm);
            }
			return false;
        }


        /// <summary>
        /// Entry point for the skill buttons; returns whether the attack started.
        /// </summary>
        public bool PressedSkillButton(int spIndex)
        {
            if (ValidToStartSPAttack(spIndex))
            {                
                StartSPAttack(spIndex);
                return true;
            }
            return false;
        }

        public void StartSPAttack(int spIndex)
        {
            // SPLevel is indexed by the attack's definition key, so that key must be present in
            // the profile; LevelNum is parsed as an int.
            int skillLevel = int.Parse(userProfile.SPLevel[hero.SpDef[spIndex].Key].LevelNum);
            spCoolDownTimer[spIndex] = float.Parse((string)hero.SpDef[spIndex].AttributeMap["attackCoolDown"]);
            GameObject weapon = hero.DoHeroSPAttack(spIndex, skillLevel);

            // SP Delay check

			List<string> selctedSp = userProfile.SelectedSP;
			
			// Disables every other skill button right after an attack starts. UpdateSkillButton
			// enables them again once ValidToStartSPAttack allows it.
			for (int i = 0; i < selctedSp.Count; i++)
            {
                if (i < skillButtons.Length && skillButtons[i].spIndex != spIndex)
                {
                    skillButtons[i].DisableButton(true);
                }
                else
                {

                }
			}
        }

        /// <summary>
        /// Move buttons set HeroMoveDirection and call this; any direction other than Left or Right
        /// stops the hero.
        /// </summary>
        public void Move() {
            if (hero != null) {
                if (heroDirection == Character.Direction.Left) {
                    hero.MoveDirection = Character.Direction.Left;
                } else if (heroDirection == Character.Direction.Right) {
                    hero.MoveDirection = Character.Direction.Right;
                } else {
                    hero.MoveDirection = Character.Direction.None;
                }
            }                
        }
	}
}
