/*
 * Runs scripted story shots for the play scene. StartShot loads a shot's action list from the
 * storyboard config, pauses the MP timer, and runs actions one at a time: each action spawns or
 * drives an actor through a PlayMaker FSM, changes an actor or game setting, or drops an item, and
 * EndActionHandler moves on to the next one. After the last action, EndShot resumes the timer. If
 * the shot has a "checking" child, EndShot subscribes to one player event and waits; the matching
 * handler calls EndShot again, and that second pass fires onCutHandler. actorFSMDict keeps actor
 * FSMs across shots, and item counts changed by a shot are written back on level load or quit.
 */
using UnityEngine;
using System.Collections.Generic;

public class DramaDirector : MonoBehaviour
{	
	/// <summary>
	/// Called when a shot and its checking step are done. StartShot adds with +=, and handlers stay
	/// until RemoveOnCutHandler or a reset in Awake or OnLevelWasLoaded, so one added for an
	/// earlier shot also runs at the end of later shots.
	/// </summary>
	public event GameDelegate.VoidDelegate onCutHandler;

	private int currentShotID = 0;
	/// <summary>
	/// Index into actionList of the action now running; EndActionHandler adds one to it.
	/// </summary>
	private int currentActionID = 0;

	private Definition shotDef;
	private List<Definition> actionList;

	/// <summary>
	/// Where the target of the last DEAD checking was when it died; DROP actions place their item
	/// here, so a DROP before any such death uses the origin.
	/// </summary>
	private Vector3 lastUnitDeadPos = Vector3.zero;

	/// <summary>
	/// Maps a config actorID to the FSM driving that actor. Entries outlive the shot that made
	/// them, so a later action naming the same actorID reuses the FSM instead of spawning a new
	/// actor.
	/// </summary>
	private Dictionary<string, PlayMakerFSM> actorFSMDict;

	private UnitManager unitManager;
	private EnvManager envManager;
	private DropItemsManager dropItemsManager;
	private MPGenerator mPGenerator;
	private PlayMakerFSM gameCoreFSM;
	private GameObject gameCore;
	private CameraMovePortrait cameraMove;
	[SerializeField]
 	private GameObject actorFSMPrefab;
	[SerializeField]
 	private GameObject dummyColliderPrefab;
	
	private Definition checkingDef;
	private GameObject checkingTarget;
	/// <summary>
	/// True while a shot's actions run. A checking handler sets it false before calling EndShot, so
	/// that pass skips the checking setup and fires onCutHandler; EndShot then sets it back to true
	/// for the next shot.
	/// </summary>
	private bool beforeChecking = true;

	private GameObject dummyCollider;
	private GameObject checkingButtonObject;
	/// <summary>
	/// Character created by the last SUMMON_USED checking; the "SUMMON" actorID in SetupAction acts
	/// on it.
	/// </summary>
	private Character summonUnit;
	/// <summary>
	/// Item created by the last DROP action; PICK_ITEM checking listens on it.
	/// </summary>
	private Item dropedItem;
	private CHECKING_TYPE currentCheckingType;
	/// <summary>
	/// Raw targetValue of the current checking; each checking type parses it in its own way (float
	/// pair, int index or bool).
	/// </summary>
	private string checkValue;

	/// <summary>
	/// MP generation rate read from MPGenerator when GameCore is found.
	/// </summary>
	private double origMpRate;

	private HintsPopup hintsPopup;

	/// <summary>
	/// Quantity each item key had before the first AddItemToButton change to it; ResetItemQty
	/// writes these back.
	/// </summary>
	private Dictionary<string, int> origItemQty;

	public void Awake()
	{
		actorFSMDict = new Dictionary<string, PlayMakerFSM>();
		onCutHandler = null;
		// The manager references are looked up once here; StartShot and SetupAction use them
		// without null checks.
		FindGameCore();
	}

	public void OnLevelWasLoaded(int level)
	{
		actorFSMDict = new Dictionary<string, PlayMakerFSM>();
		onCutHandler = null;
		// References are fetched again only in the play scene; in other scenes the fields keep
		// their earlier values.
		if(Manager.SceneManager.CurrentScene == Scene.PlayGame)
		{
			FindGameCore();
		}
		ResetItemQty();
	}

	void OnApplicationQuit ()
	{
		ResetItemQty();
	}

	public void ResetItemQty()
	{
		// Writes each saved quantity back into the selected profile, then clears the map so a
		// second call changes nothing.
		if(origItemQty != null && origItemQty.Count > 0)
		{
			foreach(string key in origItemQty.Keys)
			{
				Manager.UserProfileManager.GetSelectedProfile().InGameItemQty[key] = origItemQty[key];
			}
			origItemQty.Clear();
		}
	}

	private void FindGameCore()
	{
		// Found by name; if no object is named "GameCore", the manager fields keep whatever they
		// held before.
		gameCore = GameObject.Find("GameCore");
		if(gameCore)
		{
			unitManager = gameCore.GetComponent<UnitManager>();
			envManager = gameCore.GetComponent<EnvManager>();
			dropItemsManager = gameCore.GetComponent<DropItemsManager>();
			mPGenerator = gameCore.GetComponent<MPGenerator>();
			gameCoreFSM = gameCore.GetComponent<PlayMakerFSM>();
			// Reads GenMPRate through mPGenerator, so GameCore needs an MPGenerator component.
			origMpRate = mPGenerator.GenMPRate;
		}
		if(Camera.mainCamera != null)
		{
			cameraMove = Camera.mainCamera.GetComponent<CameraMovePortrait>();
		}
	}

	/// <summary>
	/// actionList must hold at least one entry, since SetupAction(0) indexes it directly.
	/// </summary>
	public void StartShot(int pShotID, GameDelegate.VoidDelegate endShotHandler)
	{
		currentShotID = pShotID;
		this.onCutHandler += endShotHandler;

		shotDef = Manager.StoryboardConfig.GetShotDefinition(pShotID);
		actionList = Manager.StoryboardConfig.GetShotActionList(pShotID);

		// MP does not build up while the scripted actions play; EndShot turns the timer back on.
		mPGenerator.TriggerTimer = false;

		SetupAction(0);
	}

	private void EndShot()
	{
		mPGenerator.TriggerTimer = true;

		// First pass on a shot with checking: set up the wait and return without firing
		// onCutHandler. The MP timer has already been resumed, so play goes on while the player is
		// expected to act.
		if(beforeChecking && shotDef.ChildObjectMap.ContainsKey("checking"))
		{
			checkingDef = (Definition)shotDef.ChildObjectMap["checking"];
			SetupChecking(checkingDef);
			return;
		}
		else
		{
			beforeChecking = true;
		}

		if(onCutHandler != null)
		{
			onCutHandler();
		}

		// Keys whose FSM reference now compares null (its object was destroyed) are dropped from
		// the map; live actor FSMs are kept for later shots.
		List<string> removedKeys = new List<string>();
		foreach(string key in actorFSMDict.Keys)
		{
			if(actorFSMDict[key] == null)
			{
				removedKeys.Add(key);
			}
			else
			{
				Debug.Log("DramaDirector EndShot actorFSMDict - keep ref -" + key);
			}
		}

		foreach(string key in removedKeys)
		{
			if(actorFSMDict[key] !=null)
			{
				Destroy(actorFSMDict[key].gameObject);
			}
			actorFSMDict.Remove(key);
		}

		// Gives the camera back to the parent object of the summoned hero.
		cameraMove.ChangeTarget(unitManager.SummonedHero.transform.parent.gameObject);
	}

	//------------------------------------------------------
	//------------------------------------------------------
	// drop item
	//------------------------------------------------------
	//------------------------------------------------------
	private void DropItem(string key, Vector3 pos)
	{
		// Spawns the configured item at pos and sets its floor height to pos.y, so it rests at the
		// height where it was dropped.
		Definition itemDef = Manager.ItemConfig.GetDefinitionByInternalKey(key);

		dropedItem = dropItemsManager.LoadItem(itemDef).GetComponent<Item>();
		dropedItem.FloorHeight = pos.y;
		dropedItem.SetAppearTime(10000);
		dropedItem.gameObject.transform.position = pos;
	}

	//------------------------------------------------------
	//------------------------------------------------------
	// checking
	//------------------------------------------------------
	//------------------------------------------------------
	private void AddItemToButton(int btnIndex, int qty)
	{
		// Changes the count on every slot button whose buttonIndex matches. The first change to a
		// key saves its count, so later calls keep that saved value. Example: a count of 2 with
		// qty 3 gives 5, and ResetItemQty later restores 2.
		if(origItemQty == null)
		{
			origItemQty = new Dictionary<string, int>();
		}
		SlotItemButton[] slotItems = Manager.PopupManager.UICollector.slotItemGroup.GetComponentsInChildren<SlotItemButton>();
		foreach(SlotItemButton button in slotItems)
		{
			if(button.buttonIndex == btnIndex)
			{
				if(!origItemQty.ContainsKey(button.ItemKey))
				{
					origItemQty.Add(button.ItemKey, Manager.UserProfileManager.GetSelectedProfile().InGameItemQty[button.ItemKey]);
				}
				Manager.UserProfileManager.GetSelectedProfile().InGameItemQty[button.ItemKey] += qty;
				Definition itemDef = Manager.ItemConfig.GetDefinitionByInternalKey(button.ItemKey);
				button.SetupButton(itemDef);
			}
		}
	}

	//------------------------------------------------------
	private void SetupChecking(Definition def)
	{
		//check show hints or not first
		if(def.AttributeMap["targetUILayout"] != null){
			// targetUILayout is a colon-separated list of layout names (case-insensitive; an
			// unknown name throws). The checking runs only when the player's layout is in the
			// list. For "Tablet01" on any other layout, canShow stays true and the shot ends with
			// no checking.
			bool canShow = true;
			string[] UILayouts = def.GetAttributeValue("targetUILayout").Split(new char[]{':'});
			foreach(string str in UILayouts)
			{
				UILayout layout = (UILayout)System.Enum.Parse(typeof(UILayout), str, true);
				if(Manager.UserProfileManager.LayoutSetting == layout)
				{
					canShow = false;
				}
			}
			if(canShow){
				beforeChecking = false;
				EndShot();
				return;
			}
		}

		// Reuses an open hints popup by giving it the new setting, or opens one; a checking with
		// no hints hides any open popup.
		if(def.AttributeMap["hints"] != null){
			Debug.Log("SetupChecking " + def.GetAttributeValue("hints"));
			if(hintsPopup)
			{
				hintsPopup.SetupUI(Manager.PopupConfig.GetPopupSettingHash(def.GetAttributeValue("hints")));
			}
			else
			{
				hintsPopup = (HintsPopup)Manager.PopupManager.ShowPopup(Manager.PopupConfig.GetPopupSettingHash(def.GetAttributeValue("hints")));
			}
		}
		else if(hintsPopup)
		{
			Manager.PopupManager.HidePopup(hintsPopup.showTicket);
		}

		// Reads checkingDef, which EndShot sets to the same definition it passes in as def.
		currentCheckingType = (CHECKING_TYPE)System.Enum.Parse(typeof(CHECKING_TYPE), checkingDef.GetAttributeValue("checkingType"), true);

		string targetKey = checkingDef.GetAttributeValue("target");
		checkValue = checkingDef.GetAttributeValue("targetValue");

		// The target must be an actor created earlier through actorFSMDict; otherwise this logs
		// and returns with no event subscribed, so nothing here ends the shot.
		if(!actorFSMDict.ContainsKey(targetKey))
		{
			Debug.LogError("DramaDirector SetupChecking - config setting error : target not find");
			return;
		}
		// The root object of the actor, not its script object, is what the handlers compare and
		// watch.
		checkingTarget = actorFSMDict[targetKey].FsmVariables.GetFsmGameObject("root").Value;

		switch(currentCheckingType)
		{
			case CHECKING_TYPE.MOVE:
				// targetValue is "x" or "x,floor". For "5,1", the trigger goes to local x 5 at the
				// stage background height of floor 1; with only "5", y stays 0.
				Vector3 pos = Vector3.zero;
				string[] valueArr = checkValue.Split(new char[]{','});
				pos.x = float.Parse(valueArr[0]);
				if(valueArr.Length == 2)
				{
					pos.y = envManager.GetStageBGPositionY(int.Parse(valueArr[1]));
				}

				// The dummy collider is placed as a sibling of the target under the same parent,
				// so its local position shares the target's space.
				dummyCollider = (GameObject)Instantiate(dummyColliderPrefab);
				PhysicsEventDispatcher dispatcher = dummyCollider.GetComponent<PhysicsEventDispatcher>();
				dispatcher.transform.parent = checkingTarget.transform.parent;
				dispatcher.transform.localPosition = pos;
				dispatcher.TriggerEnterHandler += HandleAllyTriggerEnter;

				break;
			case CHECKING_TYPE.SKILL_READY:
				// Subscribes on every skill button whose spIndex equals the value; if more than
				// one matches, checkingButtonObject ends up as the last one, and the handler
				// unsubscribes only from that one.
				SkillButton[] skillButtonGroup = Manager.PopupManager.UICollector.skillGroup.GetComponentsInChildren<SkillButton>();
				foreach(SkillButton button in skillButtonGroup)
				{
					if(button.spIndex == int.Parse(checkValue))
					{
						checkingButtonObject = button.gameObject;
						button.skillReadyHandler += HandleSkillReady;
					}
				}
				break;
			case CHECKING_TYPE.SKILL_USED:
				SkillButton[] skillBtnGroup = Manager.PopupManager.UICollector.skillGroup.GetComponentsInChildren<SkillButton>();
				foreach(SkillButton button in skillBtnGroup)
				{
					if(button.spIndex == int.Parse(checkValue))
					{
						checkingButtonObject = button.gameObject;
						button.skillActivedHandler += HandleSkillActived;
					}
				}
				break;
			case CHECKING_TYPE.DEAD:
				// DEAD and HIT subscribe on the first Character under the target root.
				checkingTarget.GetComponentInChildren<Character>().unitDeadEvent += HandleUnitDead;
				break;
			case CHECKING_TYPE.HIT:
				checkingTarget.GetComponentInChildren<Character>().dealDamageDelegate += HandleHitTargetDelegate;
				break;
			case CHECKING_TYPE.SUMMON_READY:
				SummonButton[] summonButtonGroup = Manager.PopupManager.UICollector.summonGroup.GetComponentsInChildren<SummonButton>();
				foreach(SummonButton button in summonButtonGroup)
				{
					if(button.summonIndex == int.Parse(checkValue))
					{
						checkingButtonObject = button.gameObject;
						button.summonReadyHandler += HandleSummonReady;
					}
				}
				break;
			case CHECKING_TYPE.SUMMON_USED:
				SummonButton[] summonBtnGroup = Manager.PopupManager.UICollector.summonGroup.GetComponentsInChildren<SummonButton>();
				foreach(SummonButton button in summonBtnGroup)
				{
					if(button.summonIndex == int.Parse(checkValue))
					{
						checkingButtonObject = button.gameObject;
						button.summonHandler += HandleSummonedUnit;
					}
				}
				break;

			case CHECKING_TYPE.PICK_ITEM:
				// With no dropped item, or one that was destroyed, the checking counts as met at
				// once.
				if(dropedItem == null)
				{
					HandleDropedItemitemPickEvent(null);
					break;
				}				
				dropedItem.itemPickEvent += HandleDropedItemitemPickEvent;
				break;

			case CHECKING_TYPE.USE_ITEM:
				SlotItemButton[] slotItems = Manager.PopupManager.UICollector.slotItemGroup.GetComponentsInChildren<SlotItemButton>();
				foreach(SlotItemButton button in slotItems)
				{
					if(button.buttonIndex == int.Parse(checkValue))
					{
						checkingButtonObject = button.gameObject;
						button.slotItemHandler += HandleItemUsed;
					}
				}
				break;

			case CHECKING_TYPE.MP_UPGRADE:
				// Listens for an MP level-up on the MP button.
				checkingButtonObject = Manager.PopupManager.UICollector.mpButtonObject;
				checkingButtonObject.GetComponent<MPButton>().mpLevelUpHandler += HandleMpLevelUp;
				break;

			case CHECKING_TYPE.PANEL_SLIDED:
				// The Tablet01 layout skips the slide check. Otherwise, when the panel's swapped
				// state already equals the bool value, the checking is met at once; if not, it
				// waits for a swap.
				if(Manager.UserProfileManager.LayoutSetting != UILayout.Tablet01)
				{
					UIEnhancedDragObject uiEnhancedDragObject = Manager.PopupManager.UICollector.controlDragPanel.GetComponent<UIEnhancedDragObject>();
					if(uiEnhancedDragObject.swapped == bool.Parse(checkValue))
					{					
						beforeChecking = false;
						EndShot();
						return;
					}
					else
					{
						uiEnhancedDragObject.onPanelSwapped += HandlePanelSwapped;
					}
				}
				else
				{
					beforeChecking = false;
					EndShot();
					return;
				}
				break;

			case CHECKING_TYPE.ITEM_SWITCH:
				//get uiCollector and register delegate
				ItemPanel itemPanel = Manager.PopupManager.UICollector.GetItemPanelObject().GetComponent<ItemPanel>();
				// Met at once when the item panel's showing state already equals the bool value;
				// otherwise waits for the panel to be toggled.
				if(itemPanel.isShowing == bool.Parse(checkValue))
				{
					beforeChecking = false;
					EndShot();
					return;
				}
				else
				{
					itemPanel.onPanelTrigger += HandleItemPanelTrigger;
				}
				break;
		}
	}

	/// <summary>
	/// Each handler first checks currentCheckingType, so a leftover subscription from an earlier
	/// checking of another type does nothing. Setting beforeChecking false makes EndShot fire
	/// onCutHandler instead of setting up checking again.
	/// </summary>
	private void HandleDropedItemitemPickEvent(Item sender)
	{
		if(currentCheckingType != CHECKING_TYPE.PICK_ITEM)
		{
			return;
		}
		beforeChecking = false;
		EndShot();
	}

	private void HandleHitTargetDelegate()
	{
		if(currentCheckingType != CHECKING_TYPE.HIT)
		{
			return;
		}
		if(checkingTarget)
		{
			checkingTarget.GetComponentInChildren<Character>().dealDamageDelegate -= HandleHitTargetDelegate;
		}
		checkingTarget = null;
		beforeChecking = false;
		EndShot();
	}

	//------------------------------------------------------
	private void HandleUnitDead(object sender)
	{
		if(currentCheckingType != CHECKING_TYPE.DEAD)
		{
			return;
		}
		if(checkingTarget)
		{
			// Saves the position of the death before the target is cleared, for a later DROP
			// action.
			lastUnitDeadPos = checkingTarget.transform.position;
			checkingTarget.GetComponentInChildren<Character>().unitDeadEvent -= HandleUnitDead;
		}
		checkingTarget = null;
		beforeChecking = false;
		EndShot();
	}

	private void HandleAllyTriggerEnter(Collider other)
	{
		if(currentCheckingType != CHECKING_TYPE.MOVE)
		{
			return;
		}
		Character actor = other.attachedRigidbody.GetComponent<Character>();
		if(actor == null) return;
		// Only a Character whose parent is the target root counts; other units walking through the
		// trigger are ignored.
		if(checkingTarget == actor.transform.parent.gameObject)
		{
			// The collider is destroyed so it cannot trigger again in a later shot.
			Destroy(dummyCollider);
			dummyCollider = null;
			beforeChecking = false;
			EndShot();
		}
	}

	private void HandleSkillReady(int spIndex)
	{
		if(currentCheckingType != CHECKING_TYPE.SKILL_READY)
		{
			return;
		}
		checkingButtonObject.GetComponent<SkillButton>().skillReadyHandler -= HandleSkillReady;
		beforeChecking = false;
		EndShot();
	}

	private void HandleSkillActived(int spIndex)
	{
		if(currentCheckingType != CHECKING_TYPE.SKILL_USED)
		{
			return;
		}
		checkingButtonObject.GetComponent<SkillButton>().skillActivedHandler -= HandleSkillActived;
		beforeChecking = false;
		EndShot();
	}

	private void HandleSummonReady(int summonIndex)
	{
		if(currentCheckingType != CHECKING_TYPE.SUMMON_READY)
		{
			return;
		}
		checkingButtonObject.GetComponent<SummonButton>().summonReadyHandler -= HandleSummonReady;
		beforeChecking = false;
		EndShot();
	}

	private void HandleSummonedUnit(GameObject unitGameObject)
	{
		if(currentCheckingType != CHECKING_TYPE.SUMMON_USED)
		{
			return;
		}

		// Saved so later actions with actorID "SUMMON" act on the unit just summoned.
		summonUnit = unitGameObject.GetComponentInChildren<Character>();
		checkingButtonObject.GetComponent<SummonButton>().summonHandler -= HandleSummonedUnit;
		beforeChecking = false;
		EndShot();
	}

	private void HandleItemPanelTrigger(GameObject sender, bool Swapped)
	{
		if(currentCheckingType != CHECKING_TYPE.ITEM_SWITCH)
		{
			return;
		}
		//get uiCollector and unregister delegate
		ItemPanel itemPanel = Manager.PopupManager.UICollector.GetItemPanelObject().GetComponent<ItemPanel>();
		itemPanel.onPanelTrigger -= HandleItemPanelTrigger;

		if(itemPanel.isShowing == bool.Parse(checkValue))
		{
			beforeChecking = false;
			EndShot();
		}
	}

	private void HandleItemUsed(string key)
	{
		if(currentCheckingType != CHECKING_TYPE.USE_ITEM)
		{
			return;
		}
		checkingButtonObject.GetComponent<SlotItemButton>().slotItemHandler -= HandleItemUsed;
		beforeChecking = false;
		EndShot();
	}

	private void HandleMpLevelUp()
	{
		if(currentCheckingType != CHECKING_TYPE.MP_UPGRADE)
		{
			return;
		}
		checkingButtonObject.GetComponent<MPButton>().mpLevelUpHandler -= HandleMpLevelUp;
		beforeChecking = false;
		EndShot();
	}

	private void HandlePanelSwapped(GameObject sender, bool Swapped)
	{
		if(currentCheckingType != CHECKING_TYPE.PANEL_SLIDED)
		{
			return;
		}
		// Like the item panel handler, only the first swap after setup is checked against the
		// wanted state.
		UIEnhancedDragObject uiEnhancedDragObject = Manager.PopupManager.UICollector.controlDragPanel.GetComponent<UIEnhancedDragObject>();
		uiEnhancedDragObject.onPanelSwapped -= HandlePanelSwapped;
		if(uiEnhancedDragObject.swapped == bool.Parse(checkValue))
		{
			beforeChecking = false;
			EndShot();
		}
	}

	public void RemoveOnCutHandler(GameDelegate.VoidDelegate endShotHandler)
	{
		this.onCutHandler -= endShotHandler;
	}

	//------------------------------------------------------
	/* 	Setup Actor swtings :
		
		actorID       : your setting actor id				
		actionType    : SETUP
		setupType     : the setup type of actor refer to SETTING_TYPE
		setupValue    : the value of setup refer to SETTING_TYPE
		
		
		SETTING_TYPE.HP					: the actor's hp, setting format = hp value
		SETTING_TYPE.MP					: the system mp, setting format = addMpValue
		SETTING_TYPE.MP_RATE			: the system mp r 0.2 sec auto generate rate, setting format = mpRateValue(e.g. 1)
		SETTING_TYPE.DEFENSE			: the actor's defense, setting format = defense value
		SETTING_TYPE.SKILL				: the special skill system : 
										  (1)Lock the sp skill button #0~#? = SKILL:LOCK
										  (2)Unlock the sp skill button #0~#? = SKILL:UNLOCK
										  #0  		SPELL_0    (Meteor)
										  #1  		SPELL_1    (EMP)
										  #2  		SPELL_2    (
										  #3  		SPELL_3    (
										  #4  		SPELL_4    (
										  #5  		SPELL_5    (
										  #6 		SPELL_6    (Summon Portal)

		SETTING_TYPE.ITEM				: the item config, setting format = buttonIndex : qty
		SETTING_TYPE.CONTROL			: the control switch : 
										  (1)MOVE = MOVE:FALSE, MOVE:TRUE
										  (2)SLIDE = SLIDE:FALSE, SLIDE:TRUE
										  (3)ITEMSWITCH = ITEMSWITCH:OPEN, ITEMSWITCH:CLOSE
		SETTING_TYPE.DISABLE			: the enable object : true or false
		SETTING_TYPE.DESTROY			: destroy unit
		SETTING_TYPE.STOP_ALL_UNITS		: stop/start all unit acting
	 */
	//------------------------------------------------------
	private void SetupActor(Character actor, Definition actionDef)
	{
		// setupType is parsed case-insensitively. A missing setupValue is logged and leaves an
		// empty string, which the numeric and bool cases cannot parse.
		string[] attArr;

		SETTING_TYPE setupType = (SETTING_TYPE)System.Enum.Parse(typeof(SETTING_TYPE), actionDef.GetAttributeValue("setupType"), true);
		string setupValue = string.Empty;
		if(actionDef.AttributeMap["setupValue"] != null)
		{
			setupValue = actionDef.GetAttributeValue("setupValue");
		}
		else
		{
			Debug.LogError("SetupActor OnEnter - config setting error : setupValue not find");
		}

		switch(setupType)
		{
			case SETTING_TYPE.HP:
				actor.Hp = float.Parse(setupValue);
				break;
			case SETTING_TYPE.MP:
				// MP adds to the shared player MP rather than setting it; "20" adds 20.
				MPGenerator.PlayerMP += float.Parse(setupValue);
				break;
			case SETTING_TYPE.MP_RATE:
				mPGenerator.GenMPRate = float.Parse(setupValue);
				break;
			case SETTING_TYPE.DEFENSE:
				actor.Defense = float.Parse(setupValue);
				break;
			case SETTING_TYPE.SKILL:
				if(setupValue == "LOCK")
				{
					LockSkill(true);
				}
				else if(setupValue == "UNLOCK")
				{
					LockSkill(false);
				}
				break;
			case SETTING_TYPE.ITEM:
				// Format "buttonIndex:qty"; "2:3" adds 3 to the item on slot button 2, and any
				// other number of parts is ignored.
				attArr = setupValue.Split(new char[]{':'});
				if(attArr.Length == 2)
				{
					AddItemToButton(int.Parse(attArr[0]), int.Parse(attArr[1]));
				}
				break;
				
			case SETTING_TYPE.CONTROL:
				SetupControl(setupValue);
				break;
				
			case SETTING_TYPE.DISABLE:				
				// "true" deactivates the actor's parent object and "false" activates it.
				actor.transform.parent.gameObject.SetActive(!bool.Parse(setupValue));
				break;
			case SETTING_TYPE.DESTROY:
				actor.Fsm.SendEvent("GO_TO_HELL");
				break;
			case SETTING_TYPE.STOP_ALL_UNITS:
				bool isStop = bool.Parse(setupValue);
				// true sends STOP_ACTION to every player and enemy unit; false sends START_IDLE.
				foreach(Character player in unitManager.UnitCounter.PlayerSpawnList.Values)
				{
					if(isStop)
					{
						player.Fsm.SendEvent("STOP_ACTION");
					}
					else
					{
						player.Fsm.SendEvent("START_IDLE");
					}
				}
				foreach(Character enemy in unitManager.UnitCounter.EnemySpawnList.Values)
				{
					if(isStop)
					{
						enemy.Fsm.SendEvent("STOP_ACTION");
					}
					else
					{
						enemy.Fsm.SendEvent("START_IDLE");
					}
				}
				break;
		}
		// A setup finishes at once, so the next action starts straight away. A run of SETUP or
		// DROP actions recurses through SetupAction and this method.
		EndActionHandler(false);
	}

	/// <summary>
	/// Format "KIND:value". MOVE:FALSE disables every hero move button. SLIDE toggles the drag
	/// panel component. ITEMSWITCH toggles the item panel only when its state differs from the
	/// request: OPEN while hidden, or any other value while showing.
	/// </summary>
	private void SetupControl(string dataString)
	{
		string[] attArr = dataString.Split(new char[]{':'});
		if(attArr.Length == 2)
		{
			if(attArr[0] == "MOVE")
			{
				bool disableControl = !bool.Parse(attArr[1]);
				HeroControlButton[] heroControllers = Manager.PopupManager.UICollector.moveControlGroup.GetComponentsInChildren<HeroControlButton>();
				foreach(HeroControlButton controller in heroControllers)
				{
					controller.DisableControl = disableControl;
				}
			}
			else if(attArr[0] == "SLIDE")
			{
				bool slideON = bool.Parse(attArr[1]);
				UIEnhancedDragObject dragPanel = Manager.PopupManager.UICollector.controlDragPanel.GetComponent<UIEnhancedDragObject>();
				dragPanel.enabled = slideON;
			}
			else if(attArr[0] == "ITEMSWITCH")
			{
				ItemPanel itemPanel = Manager.PopupManager.UICollector.GetItemPanelObject().GetComponent<ItemPanel>();
				if(!itemPanel.isShowing && attArr[1] == "OPEN" || itemPanel.isShowing && attArr[1] != "OPEN")
				{
					itemPanel.TriggerItemPanel();
				}
			}
		}
	}

	//------------------------------------------------------
	/* 	Setup Unit/Portal action
		
		actorID       : your creat actor id
		actorUnit     : your creat actor GUID		
		actionType    : CREATE/ACTION/DROP/SETUP
		
	 */
	//------------------------------------------------------
	private void SetupAction(int actionID)
	{
		currentActionID = actionID;
		Definition actionDef = actionList[actionID];

		// Same layout filter as the checking: an action whose targetUILayout does not include the
		// player's layout is skipped and the next one runs.
		if(actionDef.AttributeMap["targetUILayout"] != null){
			bool canShow = true;
			string[] UILayouts = actionDef.GetAttributeValue("targetUILayout").Split(new char[]{':'});
			foreach(string str in UILayouts)
			{
				UILayout layout = (UILayout)System.Enum.Parse(typeof(UILayout), str, true);
				if(Manager.UserProfileManager.LayoutSetting == layout)
				{
					canShow = false;
				}
			}
			if(canShow){
				EndActionHandler(false);
				return;
			}
		}

		Debug.Log("SetupAction " + actionID + " actionDef.Key - " + actionDef.Key);

		string actorID = actionDef.GetAttributeValue("actorID");
		bool focusTarget = false;
		// Only the presence of cameraFocus matters; its value is not read.
		if(actionDef.AttributeMap["cameraFocus"] != null)
		{
			focusTarget = true;
		}

		GameObject actorWorker;

		ACTORBEHAVIOR actorAction = (ACTORBEHAVIOR)System.Enum.Parse(typeof(ACTORBEHAVIOR), actionDef.GetAttributeValue("actionType"), true);
		// DROP places the item at lastUnitDeadPos and advances at once.
		if(actorAction == ACTORBEHAVIOR.DROP)
		{
			DropItem(actionDef.GetAttributeValue("itemKey"), lastUnitDeadPos);
			EndActionHandler(false);
			return;
		}

		// An actor this director already created gets the action through its stored FSM. The FSM
		// reads actionID to pick the action, then receives ACTION.
		if(actorFSMDict.ContainsKey(actorID))
		{
			if(actorAction == ACTORBEHAVIOR.SETUP)
			{
				SetupActor(actorFSMDict[actorID].FsmVariables.GetFsmGameObject("script").Value.GetComponent<Character>(), actionDef);
				return;
			}

			actorFSMDict[actorID].FsmVariables.GetFsmInt("actionID").Value = currentActionID;

			actorWorker = actorFSMDict[actorID].FsmVariables.GetFsmGameObject("root").Value;

			// When the actor FSM was disabled, every FSM under the root is switched off first (the
			// actor FSM among them), and only the actor FSM is switched back on, so the unit's own
			// state FSMs stay off.
			if(!actorFSMDict[actorID].enabled)
			{
				PlayMakerFSM[] subFSMs = actorWorker.GetComponentsInChildren<PlayMakerFSM>();
				foreach(PlayMakerFSM fsm in subFSMs)
				{
					fsm.enabled = false;
				}
			}
			actorFSMDict[actorID].enabled = true;

			actorFSMDict[actorID].SendEvent("ACTION");
		}
		else if(actorID == "HERO" || actorID == "H_PORTAL" || actorID == "E_PORTAL" || actorID == "SUMMON")
		{
			Character actorCharacter;

			if(actorID == "HERO")
			{
				actorCharacter = unitManager.SummonedHero;
			}
			else if(actorID == "H_PORTAL")
			{
				actorCharacter = unitManager.HomePortal;
			}
			else if(actorID == "E_PORTAL")
			{
				actorCharacter = unitManager.EnemyPortal;
			}
			else
			{
				actorCharacter = summonUnit;
			}

			if(actorAction == ACTORBEHAVIOR.SETUP)
			{
				SetupActor(actorCharacter, actionDef);
				return;
			}

			actorWorker = actorCharacter.gameObject;
			PlayMakerFSM stateFSM = actorWorker.transform.parent.gameObject.GetComponentInChildren<PlayMakerFSM>();
			if(stateFSM)
			{
				stateFSM.enabled = false;
			}

			if(actorFSMPrefab)
			{
				PlayMakerFSM actorFSM = ((GameObject)Instantiate(actorFSMPrefab)).GetComponent<PlayMakerFSM>();
				actorFSM.transform.parent = actorWorker.transform.parent;
				actorFSM.transform.localPosition = Vector3.zero;
				actorFSM.FsmVariables.GetFsmInt("actionID").Value = currentActionID;
				actorFSM.FsmVariables.GetFsmString("unitKey").Value = "G01";
				actorFSM.FsmVariables.GetFsmGameObject("script").Value = actorWorker;
				actorFSM.FsmVariables.GetFsmGameObject("root").Value = actorWorker.transform.parent.gameObject;
				// The action is done when the actor FSM raises its bool event, which calls
				// EndActionHandler.
				actorFSM.GetComponent<FSMEnentTransporter>().onTrggerBoolEvent += EndActionHandler;
	
				actorFSMDict.Add(actorID, actorFSM);
	
				actorFSM.SendEvent("ACTION");
				actorWorker = actorFSM.FsmVariables.GetFsmGameObject("root").Value;
			}
		}
		else
		{
			// An unknown actorID spawns a new unit from ArmyUnitConfig; a SETUP on such an id is
			// logged and the action chain stops there.
			if(actorAction == ACTORBEHAVIOR.SETUP)
			{
				Debug.LogError("Need to creat actor before SETUP");
				return;
			}
			Definition actorUnitDef = Manager.ArmyUnitConfig.GetDefinitionByInternalKey(actionDef.GetAttributeValue("actorUnit"));
			UnitType unitType = (UnitType)System.Enum.Parse(typeof(UnitType), (string)actorUnitDef.AttributeMap["unitType"], true);
			UnitOwner owner = UnitOwner.Player;
			// EnemyUnit and Boss units spawn for the enemy side; every other unit type spawns for
			// the player.
			if(unitType == UnitType.EnemyUnit || unitType == UnitType.Boss)
			{
				owner = UnitOwner.Enemy;
			}
			Vector3 startPos = unitManager.GetNextSpawnPosition(actorUnitDef, owner);
			if(actionDef.AttributeMap["startPoint"] != null)
			{
				// startPoint "x,floor" moves the default spawn point onto that floor, then sets x;
				// "3.5,2" gives floor 2 at x 3.5, and other formats keep the default.
				string[] posArr = actionDef.GetAttributeValue("startPoint").Split(new char[]{','});
				if(posArr.Length == 2)
				{
					startPos = envManager.GetPositionOnTargetFloor(startPos, int.Parse(posArr[1]));
					startPos.x = float.Parse(posArr[0]);
				}
			}
			actorWorker = unitManager.UnitSpawn(actorID, actorUnitDef, startPos, owner, true);

			PlayMakerFSM stateFSM = actorWorker.GetComponentInChildren<PlayMakerFSM>();
			if(stateFSM)
			{
				stateFSM.enabled = false;
			}

			if(actorFSMPrefab)
			{
				PlayMakerFSM actorFSM = ((GameObject)Instantiate(actorFSMPrefab)).GetComponent<PlayMakerFSM>();
				// Here the actor FSM is a child of the spawned unit, and "script" points at the
				// object holding the Unit component.
				actorFSM.transform.parent = actorWorker.transform;
				actorFSM.transform.localPosition = Vector3.zero;
				actorFSM.FsmVariables.GetFsmInt("actionID").Value = currentActionID;
				actorFSM.FsmVariables.GetFsmString("unitKey").Value = actorUnitDef.Key;
				actorFSM.FsmVariables.GetFsmGameObject("script").Value = actorWorker.GetComponentInChildren<Unit>().gameObject;
				actorFSM.FsmVariables.GetFsmGameObject("root").Value = actorWorker;
				actorFSM.GetComponent<FSMEnentTransporter>().onTrggerBoolEvent += EndActionHandler;
	
				actorFSMDict.Add(actorID, actorFSM);
	
				actorFSM.SendEvent("ACTION");
				actorWorker = actorFSM.FsmVariables.GetFsmGameObject("root").Value;
			}
		}
		// The camera follows the actor's root object.
		if(focusTarget)
		{
			cameraMove.ChangeTarget(actorWorker);
		}

		if(actionDef.AttributeMap["hints"] != null){
			Debug.Log("SetupAction " + actionDef.GetAttributeValue("hints"));
			if(hintsPopup)
			{
				hintsPopup.SetupUI(Manager.PopupConfig.GetPopupSettingHash(actionDef.GetAttributeValue("hints")));
			}
			else
			{
				hintsPopup = (HintsPopup)Manager.PopupManager.ShowPopup(Manager.PopupConfig.GetPopupSettingHash(actionDef.GetAttributeValue("hints")));
			}
		}
		else if(hintsPopup)
		{
			Manager.PopupManager.HidePopup(hintsPopup.showTicket);
		}

	}

	/// <summary>
	/// The bool argument is not used. With 3 actions, ending index 2 finds 3 &lt; 3 false and calls
	/// EndShot.
	/// </summary>
	private void EndActionHandler(bool endShot)
	{
		if(currentActionID + 1 < actionList.Count)
		{
			SetupAction(currentActionID + 1);
		}
		else
		{
			EndShot();
		}
	}

	/// <summary>
	/// Sets freezeSkill on the GameCore FSM and turns the skill button colliders off to lock them,
	/// or on to unlock them.
	/// </summary>
	public void LockSkill(bool isLock)
	{
		gameCoreFSM.FsmVariables.GetFsmBool("freezeSkill").Value = isLock;
		SkillButton[] skillBtnGroup = Manager.PopupManager.UICollector.skillGroup.GetComponentsInChildren<SkillButton>();
		foreach(SkillButton skillBtn in skillBtnGroup)
		{
			skillBtn.collider.enabled = !isLock;
		}
	}

	/// <summary>
	/// Returns null for an id at or past the end of the current shot's actions.
	/// </summary>
	public Definition getActionDefinition(int actID)
	{
		if(actID < actionList.Count)
		{
			return actionList[actID];
		}
		return null;
	}

	/// <summary>
	/// Only the two portals and the hero are known; any other name, "SUMMON" included, returns
	/// null.
	/// </summary>
	public GameObject GetUnitGameObjectByNameString(string name)
	{
		if(name == "H_PORTAL")
		{
			return unitManager.HomePortal.gameObject;
		}
		else if(name == "E_PORTAL")
		{
			return unitManager.EnemyPortal.gameObject;
		}
		else if(name == "HERO")
		{
			return unitManager.SummonedHero.gameObject;
		}
		return null;
	}
}
