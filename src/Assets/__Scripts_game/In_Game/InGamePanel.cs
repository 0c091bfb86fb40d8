/*
 * Drives the in-game HUD. Awake activates the screen panel and camera viewport for the saved
 * layout. Start fills in the hero icon, buff icons and mode-specific widgets from the selected
 * profile and preloads summon voice clips. The centred message label plays a list of step codes
 * one at a time through StageLabelNextStep. Each step configures tweens whose finish callbacks
 * call back into the panel by name, so the chain advances until the step index passes the end of
 * the list. Start, StartInGameEffect and the critical-wave handler build or extend that list plus
 * text and scale tables keyed by step index, and effectID records which one did.
 */
using UnityEngine;
using System.Collections.Generic;

public class InGamePanel : MonoBehaviour
{
	[SerializeField]
	private UISprite heroIcon;
	
	[SerializeField]
	private GameObject heroLife;
	[SerializeField]
	private GameObject enemyLife;
	
	[SerializeField] private UISprite enemyHeroIcon;
	[SerializeField] private UISprite iconPrefab;
	[SerializeField] private UISprite buffItemBg;
	[SerializeField] private Transform buffParent;
	[SerializeField] private UILabel timeLeftLabel;
	[SerializeField] private UILabel messageLabel;
	private GameObject effectClone;
	private Localization loc ;
	
	[SerializeField] private ItemManager itemManager;
	[SerializeField] private GameTimer gameTimer;
	[SerializeField] private LevelManager levelManager;
	
	[SerializeField] private WaveResolver waveResolver;
		
	[SerializeField] private GameObject summonEffect;	
	private Dictionary<string, AudioClip> summonSFX;
	
	[SerializeField] private GameObject[] screenPanel;
	[SerializeField] Rect tabletCamRect = new Rect(0.05f,0.034f,0.9f,0.9f);
	/// <summary>
	/// Records which banner built the current sequence: 0 for pre-start, 1 for stage start, 2 for
	/// critical wave. FadingEffectCallback acts only for 0.
	/// </summary>
	private int effectID = 0;
	/// <summary>
	/// Step codes for the stage and wave banners: wait off-screen left, slide to centre, hold, then
	/// fade out while growing.
	/// </summary>
	int [] defaultAnimationSequence = new int[]{TWEEN_WAIT_LEFT_SCREEN,TWEEN_TRANSLATE_RIGHT,TWEEN_WAIT_AT_CENTER,TWEEN_FADE_OUT};
	/// <summary>
	/// Step codes for the pre-start banner: after reaching centre it fades out and back in, and
	/// FadingEffectCallback then decides whether to loop or slide off to the right.
	/// </summary>
	int [] fadeAnimationSequence = new int[]{TWEEN_WAIT_LEFT_SCREEN,TWEEN_TRANSLATE_RIGHT,TWEEN_WAIT_AT_CENTER,TWEEN_FADE_OUT_AT_CENTER,TWEEN_FADE_IN_AT_CENTER,TWEEN_TRANSLATE_RIGHT_OUT_SCREEN};
	private List<int> messageSequence ;
	/// <summary>
	/// Label text keyed as "label" plus the two-digit step index, for example label00. It is
	/// applied when that step starts; steps without a key keep the current text.
	/// </summary>
	private Dictionary<string, string> messageTextSequence;
	/// <summary>
	/// Optional label scale per step, keyed as "scale" plus the two-digit step index.
	/// </summary>
	private Dictionary<string, Vector3> messageSequenceScale;
	private const string KEY_MESSAGE_LABEL = "label";
	private const string KEY_MESSAGE_SCALE = "scale";
	private const float MESSAGE_INIT_SCALE = 50f;
	private const float MESSAGE_TO_SCALE = 120f;
	private const int TWEEN_WAIT_LEFT_SCREEN = 0;
	private const int TWEEN_TRANSLATE_RIGHT = 1;
	private const int TWEEN_WAIT_AT_CENTER = 2;
	private const int TWEEN_FADE_OUT = 3;
	private const int TWEEN_FADE_OUT_AT_CENTER = 4;
	private const int TWEEN_FADE_IN_AT_CENTER = 5;
	private const int TWEEN_TRANSLATE_RIGHT_OUT_SCREEN = 6;
	
	private TweenPosition msgLabelTweenPos;
	private TweenColor msgLabelTweenColor;
	
	private UserProfile userProfile;
	private int currentDungeon;
	private int currentStage;
	private bool bossStage;
	
	private int messageLabelStep;
		
	[SerializeField] private StaircaseIcon staircaseIconPrefab;
	[SerializeField] private Transform staircaseIconGroupLeft;
	[SerializeField] private Transform staircaseIconGroupRight;
	
	public GameObject EnemyLife
	{
		set
		{
			this.enemyLife = value;
		}
		get
		{
			return this.enemyLife;
		}
	}
	
	public GameObject HeroLife
	{
		set
		{
			this.heroLife = value;
		}
		get
		{
			return this.heroLife;
		}
	}

	// Awake is called before any Start functions, so if you need data from another GameObject, set it up here.
	public void Awake()
	{
		// The panel and camera viewport are chosen from the saved layout before Start builds the
		// HUD contents.
		SetupInGameUI(Manager.UserProfileManager.LayoutSetting);
	}
	
	//This function is called on the frame when a script is enabled just before any of the Update methods is called the first time, like the Awake.
	public void Start()
	{
		loc = Localization.instance;
		
		userProfile = Manager.UserProfileManager.GetSelectedProfile();
		ArmyUnitConfiguration unitConfig = Manager.ArmyUnitConfig;
		
		string key = userProfile.HeroKey;		
		currentDungeon = userProfile.CurrentDungeon;
		currentStage = userProfile.CurrentStage;
		
		int totalStage = Manager.DungeonConfig.GetTotalStages(currentDungeon);
		// The last stage and anything beyond it count as the boss stage; with 5 stages, stage 5 is
		// the boss. This also turns the banner and its fade red.
		bossStage = currentStage >= totalStage;
		
		//set hero Icon.
		Definition playerDef =  unitConfig.GetDefinitionByInternalKey(key);
		if(heroIcon != null)
		{
			heroIcon.spriteName = playerDef.GetAttributeValue("playerIcon");
			heroIcon.MakePixelPerfect();
		}
		
		// Instantiate the summon effect.
		if(effectClone == null)
		{
			// One inactive copy of the summon effect is kept; AddSummonEffect instantiates fresh
			// copies from the prefab instead.
			effectClone = Instantiate(summonEffect, Vector3.zero, Quaternion.identity) as GameObject;
			effectClone.SetActive(false);
		}
		PreloadSummonSound();
		
		switch(userProfile.GameMode)
		{
		// PvE hides the opponent's life bar and the timer's parent and listens for critical waves.
		// PvP modes keep both, and Update writes the timer.
		case GamePlayMode.PVE:
			if(enemyLife != null)
			{
				enemyLife.SetActive(false);
			}
			
			if(timeLeftLabel != null)
			{
				timeLeftLabel.text = string.Empty;
				timeLeftLabel.transform.parent.gameObject.SetActive(false);
			}
			
			if(waveResolver != null)
			{
				waveResolver.criticalWaveHandler += TiggerCriticalWaveEffect;
			}
			break;
		case GamePlayMode.PVP:
		case GamePlayMode.FakePVP:
			break;
		}
		
		if(itemManager != null && itemManager.ActivitedBuffKeys.Count > 0)
		{
			// Buff icons are placed left to right 35 units apart at scale 50, so the third icon
			// shown sits at x 70. Buffs without an icon attribute are skipped and leave no gap.
			int startX = 0;
			for(int i=0;i<itemManager.ActivitedBuffKeys.Count;i++)
			{
				string buffKey = itemManager.ActivitedBuffKeys[i];
				Definition buffItemRef = Manager.ItemConfig.GetDefinitionByInternalKey(buffKey);
				if(buffItemRef.AttributeMap["icon"]!=null)
				{
					UISprite clone = (UISprite)Instantiate(iconPrefab);
					clone.spriteName = buffItemRef.GetAttributeValue("icon");
					Transform tr = clone.transform;
					tr.parent = buffParent;
					tr.localPosition = new Vector3(startX,0,0); 
					tr.localScale = new Vector3(50,50,1);
					startX+=35;
				}
			}
			// The background shows whenever any buff key is active, even if none had an icon.
			buffItemBg.enabled = true;
		}
		else
		{
			buffItemBg.enabled = false;
		}
		
		// While the game is waiting to start, the fade sequence loops a banner; in PvP modes it
		// shows the waiting text from step 0.
		if(levelManager.PendingStartGame && messageLabel!=null)
		{
			effectID = 0;
			InitTweenEffect();
			messageSequence = new List<int>(fadeAnimationSequence);
			messageTextSequence = new Dictionary<string, string>();
			messageSequenceScale = new Dictionary<string, Vector3>();
			switch(userProfile.GameMode)
			{			
			case GamePlayMode.PVP:
			case GamePlayMode.FakePVP:
				// List.Remove removes by value, not index. Count is 6 here, so it drops the value
				// 6, the final slide-off step, and FadingEffectCallback adds it back once the wait
				// ends.
				messageSequence.Remove(messageSequence.Count);
				messageTextSequence.Add(KEY_MESSAGE_LABEL + 0.ToString("00"), loc.Get("txt_Waiting"));
				break;
			}
			StageLabelNextStep();
		}
		Debug.Log("Finish load InGamePanel ");
	}
	
	public void Update()
	{				
		switch(userProfile.GameMode)
		{
		case GamePlayMode.PVP:
		case GamePlayMode.FakePVP:
			// PvP modes refresh the remaining time every frame, so timeLeftLabel and gameTimer
			// must be assigned for those modes.
			timeLeftLabel.text = FormatTime(gameTimer.TimeLimit - gameTimer.GetTimeBaseOnSecond());
			break;
		}
	}
	
	public void AddSummonEffect(Unit unit)
	{
		BoxCollider bodyCollider = unit.BodyCollider;
		Transform unitParent = unit.transform.parent;
		Vector2 charaPos = bodyCollider.transform.localPosition;
		Vector2 colliderOffset = bodyCollider.center;
		Vector2 colliderSize = bodyCollider.size;
		
		// Takes the collider's centre in the parent's local space, which is the collider
		// transform's position plus its center with z dropped. TransformPoint on the unit's parent
		// then converts it to world space.
		colliderOffset = new Vector2(charaPos.x + colliderOffset.x, charaPos.y + colliderOffset.y); 
		
		// translate it to world position
		colliderOffset = unitParent.TransformPoint(colliderOffset);
		
		// The effect is placed one unit lower in z than the unit, but never above z 1: a unit at z
		// 5 gives 1, one at z 0 gives -1.
		Vector3 effectPos = new Vector3(colliderOffset.x, colliderOffset.y, Mathf.Min(unit.UnitTransform.position.z-1, 1));
		
		Instantiate(summonEffect, effectPos, Quaternion.identity);
	}
	
	private void PlayStartVO()
	{
		string key = Manager.UserProfileManager.GetSelectedProfile().HeroKey;		
		Definition playerDef =  Manager.ArmyUnitConfig.GetDefinitionByInternalKey(key);
		
		// Picks one of StartVOCount clips at random under the hero's folder; a count of 3 loads
		// StartVO00, 01 or 02. Any exception here is only logged.
		try	
		{
			if(playerDef != null && playerDef.AttributeMap.ContainsKey("StartVOCount"))
			{						
				int startVOCount = int.Parse((string)playerDef.AttributeMap["StartVOCount"]);
				
				string path = null;		
				
				path = "Sound/VO/StartStage/" + playerDef.Key + "/StartVO" + Random.Range(0,startVOCount).ToString("00");		
				
				AudioClip clip = Resources.Load(path) as AudioClip;
				
				Manager.Audio.Play(clip);	
			}
		}
		catch(System.Exception e)
		{
			Debug.Log(e.Message);
		}		
	}
	
	private void PreloadSummonSound()
	{
		summonSFX = new Dictionary<string, AudioClip>();

		UserProfile userProfile = Manager.UserProfileManager.GetSelectedProfile();		
		
		List<string> SummonUnitKeyList = userProfile.SelectedSummonArmy;
		
		foreach( string key in SummonUnitKeyList)
		{
			
			// filtering Lock
			if(key == "Lock")
			{
				continue;
			}
			
			
			Definition currentUnit =  Manager.ArmyUnitConfig.GetDefinitionByInternalKey(key);
			
			string unitVoiceKey = key;
			
			// A SummonSFX attribute overrides the clip name; otherwise the unit key itself names
			// the file under Sound/VO/SummonSfx.
			if(currentUnit.AttributeMap.ContainsKey("SummonSFX"))
			{
				unitVoiceKey = (string)currentUnit.AttributeMap["SummonSFX"];
			}
			
			string path = null;
			
			path = "Sound/VO/SummonSfx/" + unitVoiceKey;
			
			Debug.Log("************ " + key + " Prelaod Sound: " + path );
			
			AudioClip clip = Resources.Load(path) as AudioClip;
			
			// Clips are keyed by unit key, so a repeated key overwrites the earlier entry, and a
			// missing resource stores null.
			summonSFX[key] = clip;
		}
	}
	
	private void StartInGameEffect()
	{
		if(messageLabel!=null)
		{
			effectID = 1;
			int labelID = 0;
			if(messageSequence != null)
			{
				// If a pre-start sequence exists, the stage banner steps are appended after it.
				// With the six-step PvE list, labelID is 7, so the stage text is keyed label07 and
				// Fight label10. In the fresh case labelID stays 0, so the stage text shows at
				// step 0 and Fight at step 3, the fade-out.
				labelID = messageSequence.Count+1;
				for(int i=0;i<defaultAnimationSequence.Length;i++)
				{
					messageSequence.Add(defaultAnimationSequence[i]);
				}
				
			}
			else
			{
				InitTweenEffect();
				messageSequence = new List<int>(defaultAnimationSequence);
			}
			// The text and scale tables are replaced, so any pre-start waiting text is dropped.
			messageTextSequence = new Dictionary<string, string>();
			messageSequenceScale = new Dictionary<string, Vector3>();
			switch(userProfile.GameMode)
			{
			case GamePlayMode.PVE:
				if(bossStage)
				{
					messageTextSequence.Add(KEY_MESSAGE_LABEL + labelID.ToString("00"), loc.Get("txt_BossStage"));
					// The boss banner is red to match the red fade colours chosen in
					// StageLabelNextStep.
					messageLabel.color = Color.red;
				}
				else
				{
					int stage = Manager.DungeonConfig.GetStageLevel(currentDungeon,currentStage);
					messageTextSequence.Add(KEY_MESSAGE_LABEL + labelID.ToString("00"), loc.Get("txt_Stage") + " " + stage);
					
				}				
				break;
			case GamePlayMode.PVP:
			case GamePlayMode.FakePVP:
				messageTextSequence.Add(KEY_MESSAGE_LABEL + labelID.ToString("00"), loc.Get("txt_Ready"));
				break;
			}			
			
			messageTextSequence.Add(KEY_MESSAGE_LABEL + (labelID+3).ToString("00"), loc.Get("txt_Fight"));
			
			StageLabelNextStep();
		}
		Debug.Log("Finish load InGamePanel.StartInGameEffect ");
	}
	
	private void InitTweenEffect()
	{
		messageLabelStep = 0;
		// Resets the step index and shows the label. Each tween component is added only once and
		// then reused.
		messageLabel.gameObject.active = true;
			
		if(messageLabel.gameObject.GetComponent<TweenPosition>()==null)
		{
			msgLabelTweenPos = messageLabel.gameObject.AddComponent<TweenPosition>();
		}
		TweenScale tweenScale = messageLabel.gameObject.GetComponent<TweenScale>();
		if(tweenScale==null)
		{
			tweenScale = messageLabel.gameObject.AddComponent<TweenScale>();
		}
		// The scale tween is disabled with equal from and to values, and the label is reset to
		// scale 50, so an earlier grow animation does not carry over.
		tweenScale.enabled = false;
		tweenScale.from = Vector3.one*MESSAGE_INIT_SCALE;
		tweenScale.to = Vector3.one*MESSAGE_INIT_SCALE;
		
		if(messageLabel.gameObject.GetComponent<TweenColor>()==null)
		{
			msgLabelTweenColor = messageLabel.gameObject.AddComponent<TweenColor>();
		}	
		
		msgLabelTweenPos.style = UITweener.Style.Once;
		msgLabelTweenPos.method = UITweener.Method.EaseIn;
		msgLabelTweenPos.eventReceiver = this.gameObject;
		// The tweener calls this method by name on the receiver when the position tween ends,
		// which is what moves the banner from step to step.
		msgLabelTweenPos.callWhenFinished = "StageLabelNextStep";
		
		messageLabel.color = Color.white;
		messageLabel.transform.localScale = Vector3.one*MESSAGE_INIT_SCALE;
	}
	
	private void TiggerCriticalWaveEffect(int criticalWave)
	{
		// Only the first critical wave shows the warning. It restarts the banner from step 0 with
		// the warning text at scale 50, replacing any sequence in progress.
		if(criticalWave != 1)return;
		InitTweenEffect();
		effectID=2;
		messageSequence = new List<int>(defaultAnimationSequence);
		messageTextSequence = new Dictionary<string, string>();
		messageSequenceScale = new Dictionary<string, Vector3>();
		messageTextSequence.Add(KEY_MESSAGE_LABEL + messageLabelStep.ToString("00"), loc.Get("txt_WaveWarning"));		
		messageSequenceScale.Add(KEY_MESSAGE_SCALE + messageLabelStep.ToString("00"), new Vector3(50,50,0));
		StageLabelNextStep();
	}
	
	private string FormatTime(float second)
   	{
        // The float is cast before dividing, so 125.7 seconds gives 2 minutes and 5 seconds, shown
        // as 2:05.
        int minutes = (int)second / 60;
        int seconds = (int)second % 60;
	    return minutes.ToString("0") +":"+ seconds.ToString("00");
  	}
	
	private void FadingEffectCallback()
	{
		// Runs when the fade-in at centre ends. While the game is still pending, it jumps back to
		// step 3 so the fade out and fade in repeat. Once the game has started, it appends the
		// slide-off step so the banner leaves the screen. For other banners it does nothing.
		if(effectID == 0)
		{
			if(levelManager.PendingStartGame)
			{
				messageLabelStep=3;
			}
			else
			{
				messageSequence.Add(fadeAnimationSequence[fadeAnimationSequence.Length - 1]);
			}
			StageLabelNextStep();
		}
	}
	
	private void StageLabelNextStep()
	{
		// Gives -1 once the index passes the end, which falls to default and stops the chain
		// without restarting any tween.
		int step = messageLabelStep>messageSequence.Count-1?-1:messageSequence[messageLabelStep];

		switch(step)
		{
		case TWEEN_WAIT_LEFT_SCREEN:
			msgLabelTweenPos.from = new Vector3(-1700,-576,0);
			msgLabelTweenPos.to = new Vector3(-1700,-576,0);
			msgLabelTweenPos.duration = 0.5f;
			break;
		case TWEEN_TRANSLATE_RIGHT:
			msgLabelTweenPos.from = new Vector3(-1700,-576,0);
			msgLabelTweenPos.to = new Vector3(0,-576,0);
			msgLabelTweenPos.duration = 0.5f;
			break;
		case TWEEN_WAIT_AT_CENTER:
			msgLabelTweenPos.from = new Vector3(0,-576,0);
			msgLabelTweenPos.to = new Vector3(0,-576,0);
			msgLabelTweenPos.duration = 1f;
			break;
		// Fades to transparent in the banner's colour while growing from scale 50 to 120, both
		// over 0.5 s; the colour tween's finish also calls back here.
		case TWEEN_FADE_OUT:
			msgLabelTweenColor.enabled = false;
			msgLabelTweenColor.style = UITweener.Style.Once;
			msgLabelTweenColor.method = UITweener.Method.EaseIn;
			msgLabelTweenColor.eventReceiver = this.gameObject;
			msgLabelTweenColor.callWhenFinished = "StageLabelNextStep";
			if(bossStage)
			{
				msgLabelTweenColor.from = Color.red;
				msgLabelTweenColor.to = new Color(1,0,0,0);
			}
			else
			{
				msgLabelTweenColor.from = Color.white;
				msgLabelTweenColor.to = new Color(1,1,1,0);
			}
			msgLabelTweenColor.duration = 0.5f;			
			TweenScale tweenScale = messageLabel.gameObject.GetComponent<TweenScale>();
			tweenScale.enabled = false;
			tweenScale.style = UITweener.Style.Once;
			tweenScale.method = UITweener.Method.Linear;			
			tweenScale.from = Vector3.one*MESSAGE_INIT_SCALE;
			tweenScale.to = Vector3.one*MESSAGE_TO_SCALE;
			tweenScale.duration = 0.5f;
			
			// Reset rewinds both tweens before they are enabled, so they play from the start
			// again.
			msgLabelTweenColor.Reset();
			tweenScale.Reset();
			
			msgLabelTweenColor.enabled = true;
			tweenScale.enabled = true;
			
			break;
		// Fades the label to transparent over 1 s; the colour tween's callback advances to the
		// next step.
		case TWEEN_FADE_OUT_AT_CENTER:
			msgLabelTweenColor.enabled = true;
			msgLabelTweenColor.style = UITweener.Style.Once;
			msgLabelTweenColor.method = UITweener.Method.EaseIn;
			msgLabelTweenColor.eventReceiver = this.gameObject;
			msgLabelTweenColor.callWhenFinished = "StageLabelNextStep";
			msgLabelTweenColor.from = new Color(1,1,1,1);
			msgLabelTweenColor.to = new Color(1,1,1,0);
			msgLabelTweenColor.duration = 1f;			
			msgLabelTweenColor.Reset();
			break;
		// Fades back in over 1 s and hands off to FadingEffectCallback instead of advancing
		// directly.
		case TWEEN_FADE_IN_AT_CENTER:
			msgLabelTweenColor.enabled = true;
			msgLabelTweenColor.style = UITweener.Style.Once;
			msgLabelTweenColor.method = UITweener.Method.EaseIn;
			msgLabelTweenColor.eventReceiver = this.gameObject;
			msgLabelTweenColor.callWhenFinished = "FadingEffectCallback";
			msgLabelTweenColor.from = new Color(1,1,1,0);
			msgLabelTweenColor.to = new Color(1,1,1,1);
			msgLabelTweenColor.duration = 1f;			
			msgLabelTweenColor.Reset();
			break;
		case TWEEN_TRANSLATE_RIGHT_OUT_SCREEN:
			msgLabelTweenPos.from = new Vector3(0,400,0);
			msgLabelTweenPos.to = new Vector3(1700,400,0);
			msgLabelTweenPos.duration = 0.5f;
			break;
		default:
			return;
		}
		// Text and scale overrides are looked up by the index of the step being started, before
		// the index moves on.
		string key = KEY_MESSAGE_LABEL + messageLabelStep.ToString("00");
		if(messageTextSequence.ContainsKey(key))
		{
			messageLabel.text = messageTextSequence[key];
		}
		key = KEY_MESSAGE_SCALE + messageLabelStep.ToString("00");
		if(messageSequenceScale.ContainsKey(key))
		{
			messageLabel.transform.localScale = messageSequenceScale[key];
		}
		
		messageLabelStep++;
		// The position tween restarts for every step, including colour-only steps, where it
		// replays the previous from and to. Its finish callback advances the chain.
		msgLabelTweenPos.Reset();
		msgLabelTweenPos.enabled = true;
	}
	
	public void SetupInGameUI(UILayout layoutMode)
	{		
		Debug.Log("SetupInGameUI -" + layoutMode.ToString() + " num:" + (int)layoutMode);
		
		// Panel order must match the UILayout values: only the panel at the layout's integer value
		// is active.
		for(int i=0;i<screenPanel.Length;i++)
		{
			if(i == (int)layoutMode)
			{
				screenPanel[i].SetActive(true);
			}
			else
			{
				screenPanel[i].SetActive(false);
			}
		}
		
		// Phone layouts use the full screen and Tablet01 uses the inset tabletCamRect; any other
		// layout leaves the camera rect unchanged.
		switch(layoutMode)
		{
		case UILayout.PhoneLeft:
		case UILayout.PhoneRight:
			Camera.mainCamera.rect = new Rect(0,0,1,1);
			break;
		case UILayout.Tablet01:
			Camera.mainCamera.rect = tabletCamRect;
			break;
		}
	}
	
	public StaircaseIcon GetStaircaseIcon(UnitType type,bool isLeft)
	{
		// Each call creates a new icon, parents it to the left or right group and places it at
		// that group's origin.
		StaircaseIcon iconClone = Instantiate(staircaseIconPrefab) as StaircaseIcon;
		iconClone.SetupIcon(type, isLeft);
		if(isLeft)
		{
			Radical.SetParent(iconClone.transform, staircaseIconGroupLeft);			
		}
		else
		{
			Radical.SetParent(iconClone.transform, staircaseIconGroupRight);			
		}
		iconClone.transform.localPosition = Vector3.zero;
		return iconClone;
	}
			
	/// <summary>
	/// Debug buttons that only change the stored layout setting and do not call SetupInGameUI.
	/// Unity calls OnGUI by name, so this method runs only when invoked explicitly.
	/// </summary>
	public void OnGUI2()
	{
		if(GUI.Button(new Rect(Camera.mainCamera.GetScreenWidth() - 100, 20, 90, 40), "PhoneL"))
		{
			Manager.UserProfileManager.LayoutSetting = UILayout.PhoneLeft;		
		}
		if(GUI.Button(new Rect(Camera.mainCamera.GetScreenWidth() - 100, 70, 90, 40), "PhoneR"))
		{
			Manager.UserProfileManager.LayoutSetting = UILayout.PhoneRight;		
		}
		
		if(GUI.Button(new Rect(Camera.mainCamera.GetScreenWidth() - 100, 120, 90, 40), "Tablet"))
		{
			Manager.UserProfileManager.LayoutSetting = UILayout.Tablet01;
		}
		
	}
}
