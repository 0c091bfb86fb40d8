/*
 * Builds and animates a scrollable stage map for the selected profile. Awake sizes the draggable
 * panel's clip to a 720-unit-wide virtual screen and loads the profile and dungeon config. Init
 * then calls CreateMap to build every point, optional connecting line and dungeon icon, all before
 * Start reads pointList[currentPoint - 1]. Start scrolls to the current point and, while
 * profile.LastMapPoint lags behind it, StepAnimation fades points in one at a time by re-invoking
 * itself from tween callbacks. It hands off to NewStageAnimation and then
 * NewStageAnimationFinshed, which adds the hero label and either records a dungeon unlock or may
 * ask for a rating.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MapPanel : MonoBehaviour {
	[SerializeField] GameObject linePrefabs;
	[SerializeField] GameObject pointPrefabs;
	[SerializeField] GameObject charaLabelPrefabs;
	[SerializeField] GameObject dungeonIconPrefabs;
	

	
	[SerializeField] bool hasLine;
	private float screenHeight;
	
	public GameObject lineGroup;
	public GameObject pointGroup;
	public GameObject dungeonIconGroup;
	
	List<UIEnhancedImageButton> pointList;
	List<UISprite> lineList;
	List<MapCharacterLable> charaLableList;
	List<DungeonIcon> dungeonIconList;
	
	UserProfileManager userProfileMgr;
	UserProfile userProfile;
	public static int MAP_HEIGHT = 5120;
	
	DungeonConfiguration config;
	private void Awake ()
	{
		// Height of the screen when scaled to a width of 720, e.g. a 1080x1920 screen gives
		// 720/1080*1920 = 1280; the clip below is centred at (360, clipHeight/2), so it covers x
		// 0..720 and y 0..clipHeight of the panel.
		int clipHeight = (int)(720f/Screen.width*Screen.height);
		
		mapDraggablePanel.GetComponent<UIPanel>().clipRange = new Vector4(360,clipHeight/2,720,clipHeight); 
		config = Manager.DungeonConfig;
		userProfileMgr = Manager.UserProfileManager;
		userProfile = userProfileMgr.GetSelectedProfile();
		pointList = new List<UIEnhancedImageButton>();
		// lineList exists only when hasLine is set, which is why CreateMap and ResetLine test
		// hasLine before touching it.
		if(hasLine){
		lineList = new List<UISprite>();
		}
		charaLableList = new List<MapCharacterLable>();
		// Init runs here, not in Start, so pointList and currentPoint are filled before Start
		// indexes into them.
		Init();
	}
	
	[SerializeField] bool dragDown = true;
	
	void OnEnable ()
	{
		// Subscriptions are paired with the removals in OnDisable, so disabling and re-enabling
		// the panel never leaves a handler attached twice.
		if (backBtn != null) {
			backBtn.ClickHandler += HandleBackButtonClick;
		}
		
		if (continueBtn != null) {
			continueBtn.ClickHandler += HandleContinueButtonClick;
		}
		
		if (rewardButton != null) {
			rewardButton.ClickHandler += HandleRewardButtonClick;
		}
	}
	
	void OnDisable ()
	{
		if (backBtn != null) {
			backBtn.ClickHandler -= HandleBackButtonClick;
		}
		
		if (continueBtn != null) {
			continueBtn.ClickHandler -= HandleContinueButtonClick;
		}
		
		if (rewardButton != null) {
			rewardButton.ClickHandler -= HandleRewardButtonClick;
		}
	}
	
	private void HandleBackButtonClick (GameObject sender)
	{
		Manager.SceneManager.OnClickBack();	
	}
	
	private void HandleContinueButtonClick (GameObject sender)
	{
		// The first stage of the first dungeon goes straight to the PlayGame scene; every other
		// position defers to the scene manager's continue handling.
		if (Manager.UserProfileManager.GetSelectedProfile().CurrentStage == 1 && 
			Manager.UserProfileManager.GetSelectedProfile().CurrentDungeon == 1)
		{
			Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.PlayGame);
		}
		else
		{
			Manager.SceneManager.OnClickContinue();	
		}
	}

	private void HandleRewardButtonClick (GameObject sender)
	{
		Manager.DailyRewardManager.ShowDailyRewardPopup();
		// The button stays hidden after opening the popup until RefreshRewardButton runs again on
		// the next pause or resume.
		rewardButton.gameObject.SetActive(false);
	}
	
	void Update(){
		// Escape closes the topmost popup first and only navigates back when no popup is showing.
		if(Input.GetKeyUp (KeyCode.Escape))
		{
			PopupManager popupManager = Manager.PopupManager;
			if (popupManager.IsShowing)
			{
				popupManager.HideLastPopup();
			}
			else
			{
				Manager.SceneManager.OnClickBack();
			}
		}					
	}

	void Init() {
			// Integer arithmetic, truncated before becoming a float: a 1080x2340 screen gives
			// 2340*720/1080 = 1560. MovePanelToPoint uses this value to centre points.
			screenHeight = Screen.height*720/Screen.width;
		
		// The map always puts the profile into PVE mode before anything else reads it.
		Manager.UserProfileManager.GetSelectedProfile().GameMode = GamePlayMode.PVE;
		
		lastDungeon = userProfile.GetLastDungeon();
		lastStage = userProfile.GetLastStage(lastDungeon);
		
		
		Definition dungeonInfo = config.getDungeonSetting(userProfile.CurrentDungeon);
		
				
		// currentPoint is a 1-based stage level counted across all dungeons and is used as a
		// 1-based index into pointList.
		currentPoint = config.GetStageLevel(userProfile.CurrentDungeon, userProfile.CurrentStage);
		// A LastMapPoint of 0 is treated as never animated and is moved 10 points back, e.g.
		// currentPoint 25 gives 15, so Start fades in indexes 15..23. currentPoint 5 clamps to 0
		// and fades indexes 0..3.
		if(userProfile.LastMapPoint == 0){
			userProfile.LastMapPoint = Mathf.Max(0,currentPoint - 10);
		}
		 
		//Hide extra dungeons
		if (lastStage > 20) {
			
			// The attribute value goes through bool.Parse, so it must read true or false (any
			// case) or a FormatException is thrown.
			if (dungeonInfo.AttributeMap["ComingSoon"] != null) {
				comingSoon = bool.Parse(dungeonInfo.GetAttributeValue("ComingSoon"));
			}
			
			// The clamp to 20 only changes lastStage; comingSoon is the only other effect of this
			// branch.
			lastStage = 20;
		}
		CreateMap(userProfile.CurrentDungeon);	
		
		dungeonIconList = new List<DungeonIcon>();
		// One icon per dungeon: the setting is looked up by the 1-based id i + 1, while setupIcon
		// also receives the 0-based index i.
		for (int i = 0; i < config.GetTotalDungeons(); i++) {
			DungeonIcon icon = NGUITools.AddChild(dungeonIconGroup, dungeonIconPrefabs).GetComponent<DungeonIcon>();
			icon.setupIcon(config.getDungeonSetting(i + 1), i);
			dungeonIconList.Add(icon);
		}
		// Marks the icons against lastDungeon before Start runs; ConfirmUnlockDungeon repeats the
		// same call.
		LoadNextDungeon(lastDungeon);
	}
	
	[SerializeField] UILabel stageLabel;
	int lastDungeon;
	int lastStage;
	int currentPoint;
	
	[SerializeField] UIEnhancedImageButton lastPointSP;
	[SerializeField] UIEnhancedImageButton currentPointSP;
	[SerializeField] UIEnhancedImageButton growPointSP;
	UISprite lastLineSP;
	
	private bool comingSoon = false;
	
	[SerializeField] UISprite pvpArrow;
	[SerializeField] UIButtonEventDispatcher rewardButton;
	[SerializeField] UIButtonEventDispatcher backBtn;
	[SerializeField] UIButtonEventDispatcher continueBtn;
	[SerializeField] UIDraggablePanel mapDraggablePanel;
	
	

	void Start(){
		Debug.Log("currentPoint - " + currentPoint);
		// Throws if currentPoint is 0 or larger than the number of points CreateMap added.
		currentPointSP = pointList[currentPoint - 1];
		int newStageLevel = Manager.DungeonConfig.GetStageLevel(  Manager.UserProfileManager.GetSelectedProfile().CurrentDungeon, Manager.UserProfileManager.GetSelectedProfile().CurrentStage)  ;

		stageLabel.text = Localization.instance.Get("txt_StageNum") + " " + newStageLevel;

		MovePanelToPoint(currentPointSP.transform.localPosition.y);
		Debug.Log("userProfile.LastMapPoint :"+userProfile.LastMapPoint + " currentPoint :" + currentPoint);
		
		// Only when at least one point before the current one still needs to fade in does the step
		// chain run; otherwise the fade of the current point is skipped and its label is added at
		// once.
		if (userProfile.LastMapPoint < currentPoint -1)
		{
			
			StepAnimation();
			
		}else{
			NewStageAnimationFinshed();
		}

		RefreshRewardButton();
		// Only the first pending reward is shown here.
		if (userProfileMgr.PendRewardList.Count > 0)
			Manager.DailyRewardManager.ShowRewardPopup(userProfileMgr.PendRewardList[0]);
	}
	/// <summary>
	/// Shifts the panel vertically so the given point sits at screenHeight/2, clamped so the
	/// panel's y never rises above 0 and never drops below -(MAP_HEIGHT - screenHeight/2). For
	/// example, with the panel at 0, screenHeight 1280 and a point at y 2000, diffY = -2000 + 640 =
	/// -1360, which is within the -4480 limit. A point at y 300 gives +340, which the upper bound
	/// of 0 turns into no move.
	/// </summary>
	void MovePanelToPoint(float pointY){
		
		float panelPosY = mapDraggablePanel.transform.localPosition.y;
		float maxDragDownDiff = -(MAP_HEIGHT - screenHeight/2f + panelPosY);
		float maxDragUpDiff = (0  - panelPosY);
		float diffY = (-pointY - panelPosY) + screenHeight/2f;
		Debug.Log("panelPosY :" + panelPosY);
		Debug.Log("pointY :" + pointY);
		
		Debug.Log("maxDragDownDiff : " + maxDragDownDiff + " maxDragUpDiff:" + maxDragUpDiff +" diffY :" + diffY);
		
		if(diffY < 0){
			diffY = Mathf.Max(diffY,maxDragDownDiff);
		}
		if(diffY > 0){
			diffY = Mathf.Min(diffY,maxDragUpDiff);
		}
		mapDraggablePanel.MoveRelative(new Vector3(0,diffY,0));
		
	}
	

	/// <summary>
	/// Called on both pause and resume, so the button reflects reward availability after the app
	/// returns.
	/// </summary>
	void OnApplicationPause(bool pause)
	{
		RefreshRewardButton();
	}
	


	void RefreshRewardButton ()
	{
		bool hasDailyReward = Manager.DailyRewardManager.HasDailyReward();
		// The button's pulse tweens are switched together with its visibility, so they do not run
		// while it is hidden.
		rewardButton.gameObject.SetActive(hasDailyReward);
		
		TweenScale ts = rewardButton.GetComponent<TweenScale>();
		if (ts != null)
		{
			ts.enabled = hasDailyReward;
		}
		TweenAlpha ta = rewardButton.GetComponentInChildren<TweenAlpha>();
		if (ta != null)
		{
			ta.enabled = hasDailyReward;
		}
	}

	/// <summary>
	/// Sprite names swapped onto point buttons for the current stage, a passed stage and every 20th
	/// stage of a dungeon.
	/// </summary>
	public string POINT_CURRENT = "map_icon_current";
	public string POINT_PAST 	= "map_icon_past";
	public string POINT_BOSS 	= "map_icon_boss";
	/// <summary>
	/// Each call fades in pointList[LastMapPoint] and advances the counter, and the tween's finish
	/// callback calls this method again. With LastMapPoint 3 and currentPoint 6, indexes 3 and 4
	/// fade in, and then 5 == 5 passes control to NewStageAnimation. The current point itself,
	/// index currentPoint - 1, is faded separately there.
	/// </summary>
	void StepAnimation() {
			if (userProfile.LastMapPoint < currentPoint - 1) {
			TweenAlpha fadeinPoint = pointList[userProfile.LastMapPoint].target.gameObject.AddComponent<TweenAlpha>() ;
			fadeinPoint.enabled = false;
			fadeinPoint.from = 0;
			fadeinPoint.to = 1 ;
			// Only index 0 waits 0.5 s before fading; every later point waits 0.1 s.
			fadeinPoint.delay = userProfile.LastMapPoint == 0 ? 0.5f : 0.1f;
			fadeinPoint.duration = 0.1f;
			fadeinPoint.method = UITweener.Method.EaseInOut;
			fadeinPoint.style = UITweener.Style.Once;
			fadeinPoint.eventReceiver = this.gameObject;
			fadeinPoint.callWhenFinished = "StepAnimation";
			// The tween is configured while disabled, then Reset and enabled, so it starts from
			// alpha 0 with these settings.
			fadeinPoint.Reset();
			fadeinPoint.enabled = true;

			// The counter is advanced as soon as the tween starts, so the next callback targets
			// the next point.
			userProfile.LastMapPoint ++;
		} else {
			NewStageAnimation();
		}
		
	}
	void NewStageAnimation(){
		//fadeIn current point 
		
		currentPointSP.target.alpha = 0;
		// The number label stays off until NewStageAnimationFinshed turns it back on.
		currentPointSP.lable.enabled = false;

		
		// Grows the last line from 0.01 of its length up to the scale CreateMap gave it. It has no
		// finish callback, so it runs alongside the point fade.
		if(lastPointSP != null && hasLine && lastLineSP != null){
			
			TweenScale lineExtend = lastLineSP.gameObject.AddComponent<TweenScale>();
			
			lineExtend.from = new Vector3(0.01f, 10f, 1f);
			lineExtend.to = lastLineSP.cachedTransform.localScale;
			lineExtend.delay = 0.1f;
			lineExtend.duration = 0.2f;
			lineExtend.method = UITweener.Method.EaseInOut;
			lineExtend.style = UITweener.Style.Once;
			lineExtend.Reset();
		}

		// Normal, pressed and hover sprites are all set so the button keeps the current-stage look
		// in every state.
		currentPointSP.target.spriteName = POINT_CURRENT;
		currentPointSP.normalSprite  = POINT_CURRENT;
		currentPointSP.pressedSprite  = POINT_CURRENT;
		currentPointSP.hoverSprite  = POINT_CURRENT;



		// Fades the current point from transparent white to opaque after 0.5 s, and its finish
		// callback continues the chain in NewStageAnimationFinshed.
		TweenColor fadeinCurrentPoint = currentPointSP.target.gameObject.AddComponent<TweenColor>() ;
		fadeinCurrentPoint.from = new Vector4(1,1,1,0);
		fadeinCurrentPoint.to =  Vector4.one ;
		fadeinCurrentPoint.delay = 0.5f;
		fadeinCurrentPoint.duration = 0.1f;
		fadeinCurrentPoint.method = UITweener.Method.EaseInOut;
		fadeinCurrentPoint.style = UITweener.Style.Once;
		fadeinCurrentPoint.eventReceiver = this.gameObject;
		fadeinCurrentPoint.callWhenFinished = "NewStageAnimationFinshed";
		fadeinCurrentPoint.Reset();
		
	}
	
	/// <summary>
	/// The final step of Start's chain, reached either directly or after the fades.
	/// </summary>
	void NewStageAnimationFinshed() {
		Debug.Log("lastDungeon:"+lastDungeon + " UnlockNotif:"+ userProfile.UnlockNotificationDungeon);
		
		currentPointSP.lable.enabled = true;
		
		 // A lastDungeon above the recorded UnlockNotificationDungeon is handled as an unlock
		 // instead of a chance at the rating prompt, so both never happen on the same visit.
		 if (lastDungeon > userProfile.UnlockNotificationDungeon) {
			ShowNewDungeonMessage ();
		} else {
			DisplayRatingPopup();
		}
		
		//show hero label
		MapCharacterLable charaLable = NGUITools.AddChild(pointGroup, charaLabelPrefabs).GetComponent<MapCharacterLable>() ;
		
		

		// The hero label is placed at the current point's position and keeps targetPoint linked to
		// it.
		charaLable.keepInStage = true;
		charaLable.name = "HeroLabel";
		charaLable.targetPoint = currentPointSP.gameObject;
		
		charaLable.transform.localPosition = currentPointSP.transform.localPosition;
		charaLable.UpdateCharacterLable();
		charaLableList.Add (charaLable);
		
	}

	void ShowNewDungeonMessage(){
		Localization loc = Localization.instance;
		// The unlock is recorded and saved only when the dungeon is not marked coming soon.
		// Otherwise the unlock branch is taken again on every visit and the rating prompt is never
		// reached.
		if (!comingSoon) {
			userProfile.UnlockNotificationDungeon = lastDungeon;
			userProfile.SaveUserProfile();
		}
	}
	
	/// <summary>
	/// Has the signature of a popup callback and only refreshes the dungeon icons.
	/// </summary>
	public void ConfirmUnlockDungeon(PopupResponse response) {
		LoadNextDungeon(lastDungeon);
	}
	
	private void LoadNextDungeon(int nextDungeon){
		for (int i = 0; i < dungeonIconList.Count; i++) {
			// Icon ids are 1-based. Each icon is told whether it is the given dungeon and whether
			// it comes after it.
			dungeonIconList[i].ChangeIcon(i + 1 == nextDungeon, i + 1 > nextDungeon);
		}
	}
	
	private void DisplayRatingPopup ()
	{
		UserProfileManager userProfileManager = Manager.UserProfileManager;
		// A percentage of 0 turns the prompt off for good.
		if (userProfileManager.RatingPopupPercentage == 0) {
			return;
		}
		
		UserProfile userProfile = userProfileManager.GetSelectedProfile();
		int newStageLevel = Manager.DungeonConfig.GetStageLevel(  userProfile.CurrentDungeon, userProfile.CurrentStage)  ;
			
		Localization loc = Localization.instance;
		
		Debug.Log("DisplayRatingPopup - " + userProfileManager.RatingPopupPercentage);
		Debug.Log("DisplayRatingPopup - " + newStageLevel);
		
		
		// The prompt is only considered at stage levels 5, 10 and 15, and then shown with
		// probability RatingPopupPercentage, e.g. 0.5 shows it about half the time.
		switch (newStageLevel){
		case 5:
		case 10:
		case 15:
			float testPercentage = UnityEngine.Random.Range(0f, 1f);
			if(testPercentage < userProfileManager.RatingPopupPercentage){
				Debug.Log ("DisplayRatingPopup - Popup");
				
				Hashtable settings  = new Hashtable();
				settings.Add("Title", " ");
				
				settings.Add("Message", loc.Get("txt_askRatingMsg"));
				settings.Add("CloseButtonVisible", "false");
				
				settings.Add("PopupIcon", "icon_caution");
				Manager.PopupManager.ShowPopup(PopupType.Message, PressRatingPopup, settings);
			}
			break;
		}
		
		
	}
	
	public void PressRatingPopup(PopupResponse response)
	{
		UserProfileManager userProfileManager = Manager.UserProfileManager;
		

		
		switch (response)
		{
		// Accepting sets the percentage to 0 so the prompt never appears again, then opens a store
		// page chosen by Manager.CurrentStore.
		case PopupResponse.Confirm:
			userProfileManager.RatingPopupPercentage = 0.0f;
			
			// The store is matched by its enum name. For this store the device locale is appended
			// as hl unless it is "en".
			if (Manager.CurrentStore == System.Enum.GetName(typeof(Manager.Store), Manager.Store.Google))
			{
				string localeString = LocaleManager.DeviceLocale();
				if (localeString == "en"){
					Application.OpenURL("market://details?id=com.example.catdefense&reviewId=0");
				}else{
					Application.OpenURL("market://details?id=com.example.catdefense&reviewId=0&hl=" + localeString);
				}
				break;
			}
			else
			{
				Application.OpenURL("http://www.amazon.com/gp/mas/dl/android?p=com.example.catdefense");
			}
			break;
		case PopupResponse.Cancel:
		case PopupResponse.Close:
			
			UserProfile userProfile = userProfileManager.GetSelectedProfile();
			
			
			// Each decline halves the chance, and anything under 0.25 becomes 0. Starting from 1.0
			// the chance goes 0.5, 0.25, then 0.125, which drops to 0, so a third decline stops
			// the prompt.
			userProfileManager.RatingPopupPercentage *= 0.50f;
			
			if (userProfileManager.RatingPopupPercentage < 0.25f){
				userProfileManager.RatingPopupPercentage = 0.0f;
			}
			break;
		default:
			break;
		}
	}
	public void CreateMap(int dungeonID){
		// Existing points and lines are destroyed first, so CreateMap can be called again to
		// rebuild the map.
		if (pointList.Count > 0) {
			foreach (UIEnhancedImageButton point in pointList) {
				Destroy(point.gameObject);
			}
			pointList.Clear();
			Debug.Log("Clear :pointList");
		}
					
		if (hasLine&&lineList.Count > 0) {
			foreach (UISprite line in lineList) {
				Destroy(line.gameObject);
			}
			lineList.Clear();
			Debug.Log("Clear :lineList");
		}	
		bool created = false;
		int dungeonPage = 0;
		int totalDungeon = config.GetTotalDungeons();
		// Builds pages 1..totalDungeon in order into one flat pointList. The loop body runs at
		// least once, even when the config reports no dungeons.
		while (created == false) {
			Definition pointDef = config.GetStagePointDefinition(dungeonPage + 1);
			
			// Each attribute of the page's point definition is one stage. Its key is the 1-based
			// stage number and its value is "x,y".
			for(int i  = 0; i< pointDef.AttributeMap.Count; i++){
			
			UIEnhancedImageButton pointObj = NGUITools.AddChild(pointGroup, pointPrefabs).GetComponent<UIEnhancedImageButton>() ;  
			
			
			pointObj.name = "MapPoint-" + Manager.DungeonConfig.GetStageLevel(dungeonPage + 1, i + 1);
			pointObj.lable.text = "" + Manager.DungeonConfig.GetStageLevel(dungeonPage + 1, i + 1);
			
			pointObj.collider.enabled = false;
			pointObj.lable.enabled = true;
			
			// The global index assumes 20 points per page, e.g. page 1, i 4 gives 24. Points past
			// LastMapPoint start invisible so StepAnimation can fade them in.
			pointObj.target.alpha = (dungeonPage*20 + i) > userProfile.LastMapPoint ? 0 : 1;
			
			string pointDefString = pointDef.AttributeMap[(i+1).ToString ()] as string;
			// A point with an empty definition has already been created but is skipped before it
			// is positioned or added to pointList.
			if(string.IsNullOrEmpty(pointDefString)){
				continue;
			}
				
			string[] pointPosition = pointDefString.Split(',');
				
			// Only an exact "x,y" pair moves the point; any other value leaves it where AddChild
			// placed it.
			if (pointPosition.Length == 2) {
				pointObj.transform.localPosition = new Vector3(float.Parse(pointPosition[0]),float.Parse(pointPosition[1]),0) ;
			}
			string newPoint = POINT_PAST;
			
			// The 20th stage of each page is a boss point and gets a label showing that dungeon's
			// "icon_on" sprite.
			if (((i+1) %20 == 0)) {
				newPoint = POINT_BOSS;
				MapCharacterLable bossLabel = NGUITools.AddChild(pointGroup, charaLabelPrefabs).GetComponent<MapCharacterLable>() ;
				bossLabel.targetPoint = pointObj.gameObject;
				bossLabel.characterSprite.spriteName = config.getDungeonSetting(dungeonPage+1).GetAttributeValue("icon_on");
				bossLabel.characterSprite.MakePixelPerfect();
				bossLabel.LableType = 1;
				bossLabel.autoUpdate = false;
				bossLabel.name = "BossLabel";
				bossLabel.transform.localPosition = pointObj.transform.localPosition;
				charaLableList.Add (bossLabel);
				
			}
			
			
			pointObj.target.spriteName = newPoint;
			pointObj.normalSprite  = newPoint;
			pointObj.pressedSprite  = newPoint;
			pointObj.hoverSprite  = newPoint;
			pointObj.target.MakePixelPerfect();
			pointObj.transform.localScale = Vector3.one;
			pointObj.target.MakePixelPerfect();
			// Depth 2 draws points above the lines, which are given depth 0.
			pointObj.target.depth = 2;
			
			pointList.Add (pointObj);
			// Point clicks are wired only when canSelectLevel is set, and a click just scrolls to
			// that point.
			if(canSelectLevel){
				pointObj.collider.enabled = canSelectLevel;
				UIButtonEventDispatcher buttonEvent = pointObj.GetComponent<UIButtonEventDispatcher>() ;
				
				buttonEvent.ClickHandler += HandleMapPointClick;
			}
			
			// Count already includes this point, so any point beyond currentPoint is hidden unless
			// it is a page's boss point. For example, with currentPoint 25 the 26th point onward
			// is hidden, but each 20th stage of a page stays visible.
			if(pointList.Count > currentPoint && (i+1)%20 != 0){
				
				pointObj.gameObject.SetActive(false);
				
			}
			

		}
			
			dungeonPage ++;
			if (dungeonPage >= totalDungeon){
				created = true;
			}
		}
				
		
		
		// Requires 1 <= currentPoint <= pointList.Count, the same range Start relies on.
		currentPointSP = pointList[currentPoint - 1];
		
		currentPointSP.target.spriteName = POINT_CURRENT;
		currentPointSP.normalSprite  = POINT_CURRENT;
		currentPointSP.pressedSprite  = POINT_CURRENT;
		currentPointSP.hoverSprite  =POINT_CURRENT;
		currentPointSP.target.MakePixelPerfect();
		
		
		
		if (pointList.Count > 1) {
			
			lastPointSP = pointList[currentPoint - 1];
			
		}
		// One line per consecutive pair of points, crossing page boundaries and including hidden
		// points. Each line is anchored on its left end at point i, stretched along x to the
		// distance and rotated toward point i+1. For points at (0,0) and (30,40), the line gets
		// length 50 and rotation atan2(40,30) = 53.13 degrees.
		if(hasLine){
		for(int i = 0;i < pointList.Count -1 ;i++){
			
			UISprite lineObj = NGUITools.AddChild(lineGroup, linePrefabs).GetComponent<UISprite>() ;  
			lineObj.name = "MapLine" + i;
			lineObj.pivot = UIWidget.Pivot.Left;
			lineObj.cachedTransform.localPosition = pointList[i].transform.localPosition  ;

			float distanceBwPoints =  Vector3.Distance( pointList[i].transform.localPosition, pointList[(i+1)].transform.localPosition ); 
			lineObj.cachedTransform.localScale = new Vector3(distanceBwPoints,10,1);

			float  diffX  = pointList[(i+1)].transform.localPosition.x - pointList[i].transform.localPosition.x;
			float  diffY  = pointList[(i+1)].transform.localPosition.y - pointList[i].transform.localPosition.y;
			float rotation = Mathf.Atan2(diffY,diffX) * Mathf.Rad2Deg;
			lineObj.cachedTransform.localRotation = Quaternion.Euler(new Vector3(0,0,rotation));
			lineObj.depth = 0; 
			lineList.Add (lineObj);
			
		}
			// NewStageAnimation grows this final line.
			if(lineList.Count > 0){
			lastLineSP = lineList[lineList.Count - 1];
			}
		}
	}

	/// <summary>
	/// Re-fits the existing lines to the points' current positions without creating any. It relies
	/// on lineList holding at least pointList.Count - 1 lines, as CreateMap leaves it.
	/// </summary>
	public void ResetLine(){

		if(hasLine){
		for(int i = 0;i < pointList.Count -1 ;i++){
			
			UISprite lineObj = lineList[i];
			lineObj.pivot = UIWidget.Pivot.Left;
			lineObj.cachedTransform.localPosition = pointList[i].transform.localPosition  ;

			float distanceBwPoints =  Vector3.Distance( pointList[i].transform.localPosition, pointList[(i+1)].transform.localPosition ); 
			lineObj.cachedTransform.localScale = new Vector3(distanceBwPoints,10,1);

			float  diffX  = pointList[(i+1)].transform.localPosition.x - pointList[i].transform.localPosition.x;
			float  diffY  = pointList[(i+1)].transform.localPosition.y - pointList[i].transform.localPosition.y;
			float rotation = Mathf.Atan2(diffY,diffX) * Mathf.Rad2Deg;
			lineObj.cachedTransform.localRotation = Quaternion.Euler(new Vector3(0,0,rotation));
			
		}


	}
	}





	void HandleMapPointClick (GameObject sender)
	{
		MovePanelToPoint(sender.transform.localPosition.y);
		
	}

	public bool showLevels;
	public bool canSelectLevel;
	int lastTouchLevel;

	/// <summary>
	/// Writes every point's floored position as XML to the log. Names restart at 1 on each 20-point
	/// page, e.g. i 23 gives 24 - 20 = 4 and i 19 gives 20.
	/// </summary>
	public void PrintPos()
	{
		string pointPos = "<object name=\"pointPositions\" id=\"1\">\n";
		
		for(int i = 0;i < pointList.Count ;i++)
		{
			pointPos += "\t<attribute name=\"" + ((i+1) - (i/20)*20) + "\" value=\"" + Mathf.FloorToInt(pointList[i].transform.localPosition.x) +"," + Mathf.FloorToInt(pointList[i].transform.localPosition.y) + "\" />\n";
		}
		
		pointPos += "</object>"; 
		
		Debug.Log( "level postion config for dungeon" + userProfile.CurrentDungeon.ToString("000") + " :\n"+ pointPos);

	}
	
	/// <summary>
	/// Immediate-mode debug overlay with buttons that dump point positions, refit lines and toggle
	/// a grid of level buttons.
	/// </summary>
	void OnGUI2(){
		string btnTxt="";
		if(!showLevels){
			btnTxt = "Shows Levels";
		}else{
			btnTxt = "Hide Levels";
		}
		if(GUI.Button(new Rect(150f,10f,150f,30f), "PointPos")){
			PrintPos();
			
		}
		if(GUI.Button(new Rect(300f,10f,150f,30f), "ResetLine")){
			ResetLine();
			
		}
		
		if (GUI.Button(new Rect(Screen.width/2+10,10f, 150f, 30f),btnTxt)) {
			showLevels = ! showLevels;
		}
		
		// Everything below, including the labels and the level grid, is drawn only while
		// showLevels is on.
		if(!showLevels) return;
		
		
		Vector2 pivot = new Vector2(Screen.width/2 - 225,50f);
		GUI.Label(new Rect(110f,10f, 200f, 20f), "Dungeon :" + (userProfile.CurrentDungeon+1) );
		if (userProfileMgr != null && userProfileMgr.GetSelectedHero () != null) {
			GUI.Label (new Rect (Screen.width - 150, 10f, 200f, 20f), "Selected Hero:" + userProfileMgr.GetSelectedHero ());
		}
		if(lastTouchLevel != -1){
			
			GUI.Label (new Rect(Screen.width/2 - 150,10f, 150f, 40f), "Confirm to level " +lastTouchLevel + "?\ntap again to confirm");
		}
		

		int totalDungeon = Manager.DungeonConfig.GetTotalDungeons();
		
		for(int i = 0; i < totalDungeon ; i++){
			

			Definition dungeonInfo = Manager.DungeonConfig.getDungeonSetting(i + 1);
			
			Definition levelConfig = (Definition)dungeonInfo.ChildObjectMap["levelConfig"]; 
			
			if(levelConfig != null){
				int counter = 0;
				for( int j = 1 ; j < levelConfig.AttributeMap.Keys.Count+1 ; j++){
					
					int level = int.Parse((string)levelConfig.AttributeMap[j.ToString()]);
					
					// Ten buttons per row 45 px apart, with two rows reserved per dungeon. For
					// example, dungeon index 1 at counter 12 lands at pivot + (90, 135).
					if ( GUI.Button (new Rect(pivot.x +45*(counter%10),pivot.y +45*(counter/10 + i*2),40f,40f),"Lv " + level  )) {
						// Tapping a level stores its 1-based dungeon and stage in the profile and
						// saves it right away.
						userProfile.CurrentDungeon = (i+1);
						userProfile.CurrentStage = j;
						lastTouchLevel = level;
						userProfileMgr.GetSelectedProfile().SaveUserProfile();
						
					}
					counter++;
				}
				
				
			}
		}
				
	}

	
}
