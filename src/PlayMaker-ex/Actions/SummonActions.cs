/*
 * SummonControl holds the player's summon cooldowns during play. OnEnter loads the summon interval
 * from game config into the FSM float "summonInterval", links and enables every SummonButton under
 * the layout's summon control, and creates seven cooldown slots. Buttons call PressedSummonButton,
 * which checks unit availability, the slot's cooldown and the SUMMON_LOCK value before SummonUnit
 * spawns the unit and restarts the cooldown of every button sharing that summon index.
 * OnFixedUpdate counts the slots down and refreshes each button's cooldown layer and enabled
 * state. SummonSetup prepares the same buttons (position, indices, unit definitions) and leaves
 * them disabled; SummonControl's OnEnter turns them back on.
 */
using System.Collections.Generic;

using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Game Logic - Main Game")]
    [Tooltip("Summon Control")]
	public class SummonControl : FsmStateAction
	{
        [RequiredField]
        [Tooltip("Find Unit Manager to summon unit")]
        [CheckForComponent(typeof(UnitManager))]
        public FsmOwnerDefault UnitManagerObject;

        private UnitManager unitManager;

        /// <summary>
        /// Seconds left per slot, indexed by a button's coolDownTimerIndex; a slot is ready at zero
        /// or below.
        /// </summary>
        private List<float> coolDownTimer;

        private List<float> enemyCoolDownTimer;
        private List<float> enemyCoolDownTime;

        private UserProfileManager userProfileMgr;
        private UserProfile userProfile;

        private List<string> summonList;

        /// <summary>
        /// Rebound in OnEnter to the FSM's own "summonInterval" variable; while it equals
        /// SUMMON_LOCK, countdowns stop and PressedSummonButton refuses every summon.
        /// </summary>
        public FsmFloat summonInterval = 0f;

        private float timeRemaining = Random.Range(4f, 6f);

        /// <summary>
        /// Shared counter behind the debug spawn names; "00" pads to two digits, so 7 gives "_07"
        /// and 123 gives "_123".
        /// </summary>
        private int spawnCount;

        private SummonButton[] summonButtons;
        private AutoHeroSummonButton[] heroSummonButtons;

        private int strongestUnit = 0;

        /// <summary>
        /// Sentinel compared with == against summonInterval; it works only when that exact value is
        /// stored.
        /// </summary>
        public const float SUMMON_LOCK = -10f;
        
        public override void Awake()
        {
            // Without this flag the FSM does not call OnFixedUpdate, and cooldowns would never
            // count down.
            Fsm.HandleFixedUpdate = true;
        }

		public override void OnEnter()
	    {
            GameObject UnitManagerObj = base.Fsm.GetOwnerDefaultTarget(UnitManagerObject);
            unitManager = UnitManagerObj.GetComponent<UnitManager>();

            userProfileMgr = Manager.UserProfileManager;

            Definition gameDef = Manager.GameConfig.GetDefinitionByInternalKey("game");
            // Binding to the FSM variable lets other actions read and set the same value;
            // SummonSetup writes the same config value to it.
            summonInterval = Fsm.GetFsmFloat("summonInterval");
            // The invariant culture makes "1.5" parse the same whatever the device locale; the
            // attribute must be stored as a string for the cast.
            summonInterval.Value = float.Parse((string)gameDef.AttributeMap["summonCoolDownTime"], System.Globalization.CultureInfo.InvariantCulture);

            List<SummonButton> sBtn = new List<SummonButton>();
            // GAMEOBJ_SUMMONCONTROL is indexed by the current layout, so each layout has its own
            // button parent.
            summonButtons = UnityEngine.GameObject.Find(GlobalConfig.GAMEOBJ_SUMMONCONTROL[(int)Manager.UserProfileManager.LayoutSetting]).GetComponentsInChildren<SummonButton>();
            sBtn.AddRange(summonButtons);

            for (int i = 0; i < sBtn.Count; i++)
            {
                sBtn[i].summonControl = this;
                sBtn[i].enabled = true;
                // Re-enables the component and collider that SummonSetup turned off, so the
                // buttons can be clicked again.
                sBtn[i].collider.enabled = true;
            }

            userProfile = userProfileMgr.GetSelectedProfile();
            summonList = userProfile.SelectedSummonArmy;
            // Seven slots, all ready at 0; a button's coolDownTimerIndex must be below seven to
            // address one.
            coolDownTimer = new List<float>();
            coolDownTimer.Add(0);
            coolDownTimer.Add(0);
            coolDownTimer.Add(0);
            coolDownTimer.Add(0);
            coolDownTimer.Add(0);
            coolDownTimer.Add(0);
            coolDownTimer.Add(0);
        }

        private bool trigger;

        private UnityEngine.Vector2 scrollViewVector = UnityEngine.Vector2.zero;
        private UnityEngine.Vector2 scrollViewVector2 = UnityEngine.Vector2.zero;

	    public override void OnExit()
	    {
            if (summonButtons != null)
            {
                // heroSummonButtons falls back to an empty array when null, leaving only the
                // regular buttons to unlink; building a List<SummonButton> from it requires
                // AutoHeroSummonButton to derive from SummonButton.
                List<SummonButton> sBtn = new List<SummonButton>(heroSummonButtons ?? new AutoHeroSummonButton[0]);
                sBtn.AddRange(summonButtons);

                for (int i = 0; i < sBtn.Count; i++)
                {
                    sBtn[i].summonControl = null;
                }

                // Cooldowns are cleared only when buttons were found in OnEnter.
                for (int i = 0; i < coolDownTimer.Count; i++)
                {
                    coolDownTimer[i] = 0f;
                }
            }
	    }

        /// <summary>
        /// Three gates in order: the unit manager must allow the unit, the slot must be cooled
        /// down, and summons must not be locked. Any failure returns null without touching
        /// cooldowns; a slot with 2.4 s left, for example, returns null.
        /// </summary>
        public UnityEngine.GameObject PressedSummonButton(int summonIndex, int coolDownTimerIndex)
        {
            if (unitManager.AbleSummonUnit(summonList[summonIndex]) == false)
                return null;

            if (coolDownTimer[coolDownTimerIndex] > 0f)
                return null;

            if (summonInterval.Value == SUMMON_LOCK)
                return null;

            return SummonUnit(summonIndex, coolDownTimerIndex, UnitOwner.Player);
        }

        /// <summary>
        /// Only the Player branch spawns; any other owner returns null and plays no sound.
        /// </summary>
        public UnityEngine.GameObject SummonUnit(int summonIndex, int coolDownTimerIndex, UnitOwner unitOwner)
        {
            UnityEngine.GameObject summonUnit = null;

            if (unitOwner == UnitOwner.Player)
            {
                summonUnit = unitManager.UnitSpawn(summonList[summonIndex]);

                List<SummonButton> sBtn = new List<SummonButton>();
                sBtn.AddRange(summonButtons);
                foreach (SummonButton s in sBtn)
                {
                    // Every button whose SummonIndex matches gets its own slot set to its
                    // MaxCDTime, so buttons for the same unit cool down together.
                    if (s.SummonIndex == summonIndex)
                    {
                        coolDownTimer[s.coolDownTimerIndex] = s.MaxCDTime;
                    }
                }
            }

            // The summon sound plays only when a unit was actually spawned.
            if (summonUnit != null)
            {
                Manager.Audio.SoundControl.PlaySFX((int)SoundControl.InGameSFX.Summon, false);
            }
            
            return summonUnit;
        }

        /// <summary>
        /// Sets every valid slot and its button's displayed cooldown to the same value, skipping
        /// buttons with index -1 or an index past the slot list.
        /// </summary>
        private void SyncCoolDownTimer(float timeValue)
        {
            foreach (SummonButton s in summonButtons)
            {
                if (s.coolDownTimerIndex != -1 && s.coolDownTimerIndex < coolDownTimer.Count)
                {
                    coolDownTimer[s.coolDownTimerIndex] = timeValue;
                    s.coolDownTime = timeValue;
                }
            }
        }

        private void EnemyRandomSummon()
        {
        }

        public override void OnFixedUpdate()
        {
            if (coolDownTimer != null)
            {
                for (int i = 0; i < coolDownTimer.Count; i++)
                {
                    // Within a fixed update Time.deltaTime returns the fixed step, so a 5 s
                    // cooldown at a 0.02 s step takes 250 steps. The lock is read by name from the
                    // FSM each step, and while it is set the countdown pauses.
                    if (coolDownTimer[i] > 0 && base.Fsm.GetFsmFloat("summonInterval").Value != SUMMON_LOCK)
                    {
                        coolDownTimer[i] -= Time.deltaTime;
                    }
                }
            }
            UpdateSummonButton();
        }

        private void UpdateSummonButton()
        {
            List<SummonButton> sBtn = new List<SummonButton>();
            sBtn.AddRange(summonButtons);

            for (int i = 0; i < sBtn.Count; i++)
            {
                // Buttons with summonIndex -1, which SummonSetup gives to "Lock" entries, get no
                // update.
                if (sBtn[i].summonIndex == -1)
                    continue;

                // The loop position i is used as the slot, which matches SummonSetup setting
                // coolDownTimerIndex to i.
                sBtn[i].UpdateCoolDownLayer(coolDownTimer[i]);
                bool isSummonable = unitManager.AbleSummonUnit(summonList[sBtn[i].summonIndex]);

                if (isSummonable && coolDownTimer[i] <= 0 && base.Fsm.GetFsmFloat("summonInterval").Value != SUMMON_LOCK)
                {
                    // The Disabled check makes the enable and ready effect fire once on the
                    // change, not on every step.
                    if (sBtn[i].Disabled)
                    {
                        sBtn[i].DisableButton(false);
                        sBtn[i].PlayReadyEffect(true);
                    }
                }
                else if (!isSummonable || coolDownTimer[i] > 0)
                {
                    if (!sBtn[i].Disabled)
                    {
                        sBtn[i].DisableButton(true);
                        sBtn[i].PlayReadyEffect(false);
                    }
                }
            }
        }

        /// <summary>
        /// IMGUI debug panel that spawns units directly. Either corner button toggles trigger, and
        /// GUI.color is opaque black while the panel is open and fully transparent while it is
        /// closed.
        /// </summary>
        public void OnGUI2()
        {
            if (trigger)
            {
                GUI.color = new UnityEngine.Color(0, 0, 0, 1);
            }
            else
            {
                GUI.color = new UnityEngine.Color(0, 0, 0, 0);
            }

            if (GUI.Button(new Rect(0, 250, 80, 40), "Army"))
            {
                trigger = !trigger;
            }
            if (GUI.Button(new Rect(UnityEngine.Screen.width - 80, 250, 80, 40), "Enemy"))
            {
                trigger = !trigger;
            }
            if (trigger)
            {
                // Content height (count + 1) * 50 leaves a row for the "All" button below the
                // list.
                scrollViewVector = UnityEngine.GUI.BeginScrollView(new Rect(0, 300, 100, 200), scrollViewVector, new Rect(0, 0, 100, (Manager.ArmyUnitConfig.GetArmuUnitList().Count + 1) * 50));
                int i = 0;
                foreach (Definition unitDefinition in Manager.ArmyUnitConfig.GetArmuUnitList())
                {
                    // Only definitions whose unitType is "SummonUnit" get a button and advance i,
                    // so the rows have no gaps.
                    if ((string)unitDefinition.AttributeMap["unitType"] == "SummonUnit")
                    {
                        if (GUI.Button(new Rect(0, 50 * i, 80, 40), unitDefinition.Key))
                        {
                            spawnCount++;
                            // Each spawn gets a unique name made from the key plus the counter,
                            // placed at the next Player spawn position.
                            unitManager.UnitSpawn(unitDefinition.Key + "_" + spawnCount.ToString("00"), unitDefinition, unitManager.GetNextSpawnPosition(unitDefinition, UnitOwner.Player), UnitOwner.Player, true);
                        }
                        i++;
                    }
                }
                if (GUI.Button(new Rect(0, 50 * i + 1, 80, 40), "All"))
                {
                    foreach (Definition unitDefinition in Manager.ArmyUnitConfig.GetArmuUnitList())
                    {
                        if ((string)unitDefinition.AttributeMap["unitType"] == "SummonUnit")
                        {
                            spawnCount++;
                            unitManager.UnitSpawn(unitDefinition.Key + "_" + spawnCount.ToString("00"), unitDefinition, unitManager.GetNextSpawnPosition(unitDefinition, UnitOwner.Player), UnitOwner.Player, true);
                        }
                    }
                }
                UnityEngine.GUI.EndScrollView();

                scrollViewVector2 = UnityEngine.GUI.BeginScrollView(new Rect(UnityEngine.Screen.width - 100, 300, 100, 200), scrollViewVector2, new Rect(0, 0, 100, (Manager.ArmyUnitConfig.GetEnemyUnitList().Count + 1) * 50));
                i = 0;
                // The enemy list is not filtered by unitType; every entry gets a button.
                foreach (Definition unitDefinition in Manager.ArmyUnitConfig.GetEnemyUnitList())
                {
                    if (GUI.Button(new Rect(0, 50 * i, 80, 40), unitDefinition.Key))
                    {
                        spawnCount++;
                        unitManager.UnitSpawn(unitDefinition.Key + "_" + spawnCount.ToString("00"), unitDefinition, unitManager.GetNextSpawnPosition(unitDefinition, UnitOwner.Enemy), UnitOwner.Enemy, true);
                    }
                    i++;
                }
                if (GUI.Button(new Rect(0, 50 * i + 1, 80, 40), "All"))
                {
                    foreach (Definition unitDefinition in Manager.ArmyUnitConfig.GetEnemyUnitList())
                    {
                            spawnCount++;
                            unitManager.UnitSpawn(unitDefinition.Key + "_" + spawnCount.ToString("00"), unitDefinition, unitManager.GetNextSpawnPosition(unitDefinition, UnitOwner.Enemy), UnitOwner.Enemy, true);
                    }
                }
                UnityEngine.GUI.EndScrollView();
            }
        }
	}

	[ActionCategory("Game Logic - Main Game")]
	[Tooltip("Setup summon UI")]
	public class SummonSetup : FsmStateAction
	{
		[Tooltip("Find Unit Manager to summon unit")]
		public FsmOwnerDefault UnitManagerObject;
		
		public override void Reset()
		{
		}

        /// <summary>
        /// Prepares the summon buttons: each button i is tied to cooldown slot i and summon entry
        /// i, placed on phone layouts, filled with its unit definition, or marked empty or locked;
        /// all are left disabled and unclickable.
        /// </summary>
        public override void OnEnter()
	    {
            GameObject UnitManagerObj = base.Fsm.GetOwnerDefaultTarget(UnitManagerObject);
            UnitManager unitManager = UnitManagerObj.GetComponent<UnitManager>();

            UserProfile userProfile = Manager.UserProfileManager.GetSelectedProfile();

            AutoHeroSummonButton[] heroSummonButtons = null;

            List<SummonButton> sBtn = new List<SummonButton>();

            heroSummonButtons = new AutoHeroSummonButton[2];
            SummonButton[] summonButtons = UnityEngine.GameObject.Find(GlobalConfig.GAMEOBJ_SUMMONCONTROL[(int)Manager.UserProfileManager.LayoutSetting]).GetComponentsInChildren<SummonButton>();
            sBtn.AddRange(summonButtons);

            Definition gameDef = Manager.GameConfig.GetDefinitionByInternalKey("game");
            FsmFloat summonInterval = Fsm.GetFsmFloat("summonInterval");
            summonInterval.Value = float.Parse((string)gameDef.AttributeMap["summonCoolDownTime"], System.Globalization.CultureInfo.InvariantCulture);

            List<string> summonList = userProfile.SelectedSummonArmy;
            // A locked first entry swaps with an unlocked second one, so ["Lock","Knight"] becomes
            // ["Knight","Lock"]; the change is written into the list returned by
            // SelectedSummonArmy.
            if (summonList[0] == "Lock" && summonList[1] != "Lock")
            {
                summonList[0] = summonList[1];
                summonList[1] = "Lock";
            }

            // Centres the row 120 units apart: SummonLimit 4 gives -180, so buttons sit at -180,
            // -60, 60 and 180.
            float offset = -(userProfile.SummonLimit - 1) / 2f * 120f;

            for (int i = 0; i < sBtn.Count; i++)
            {
                if (Manager.UserProfileManager.LayoutSetting == UILayout.PhoneLeft || Manager.UserProfileManager.LayoutSetting == UILayout.PhoneRight)
                {
                    UnityEngine.Vector3 p = sBtn[i].transform.localPosition;
                    p.x = offset + sBtn[i].buttonIndex * 120f;
                    sBtn[i].transform.localPosition = p;
                }

                // summonList needs at least as many entries as there are buttons, since entry i is
                // read for each one.
                sBtn[i].coolDownTimerIndex = i;
                sBtn[i].summonIndex = i;

                if (summonList[i].Equals("Lock"))
                {
                    // Marking -1 makes SummonControl skip this button; below SummonLimit it
                    // appears empty, and from SummonLimit on it appears locked.
                    sBtn[i].summonIndex = -1;

                    if (i < userProfile.SummonLimit)
                    {
                        sBtn[i].EmptyButton();
                    }
                    else
                    {
                        sBtn[i].LockButton();
                    }
                }
                else
                {
                    Definition unitDef = Manager.ArmyUnitConfig.GetDefinitionByInternalKey(summonList[i]);
                    sBtn[i].SetupButton(unitDef);

                    // Buttons with a unit start disabled; SummonControl's UpdateSummonButton
                    // enables them once the unit is summonable and the slot is cooled down.
                    sBtn[i].DisableButton(true);
                }
                // Component and collider stay off until SummonControl's OnEnter turns them back
                // on.
                sBtn[i].enabled = false;
                sBtn[i].collider.enabled = false;
            }
            
            UnityEngine.Debug.Log("Finish load SummonSetup ");

            if (Manager.UserProfileManager.GetSelectedProfile().GameMode == GamePlayMode.FakePVP)
            {
                ShrinkEnemySummonList();
            }
		}

        private void ShrinkEnemySummonList()
        {
        }
	}
}
