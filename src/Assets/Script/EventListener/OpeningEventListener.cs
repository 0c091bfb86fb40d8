/*
 * Drives a scrolling opening sequence built on a TweenPosition. Its end point is recomputed every
 * frame from openingHeight, the scroller's y scale and this object's height. Skipping, by the skip
 * button or Escape, jumps the scroller to that end and shows the next button, but only after
 * EnableSkip has been called. Next either asks for a UI layout through a popup or goes straight to
 * LoadTutorialScene, which marks the opening watched, saves the profile and loads the PlayGame
 * scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class OpeningEventListener : MonoBehaviour {
	
	[SerializeField] UIButtonEventDispatcher nextButton;
	[SerializeField] UIButtonEventDispatcher skipButton;
	[SerializeField] TweenPosition openingScroller;
	[SerializeField] UIPanel clippedPanel;
	
	bool isPaused = false;
	
	[SerializeField] float openingHeight = 2080f;
	
	void Start () {
		
		// The end y is openingHeight times the scroller's y scale minus twice this object's y,
		// e.g. 2080*1 - 2*100 = 1880. Update recomputes it so later changes to scale or position
		// are picked up.
		openingScroller.to = new Vector3(openingScroller.transform.localPosition.x, 
											openingHeight * openingScroller.transform.localScale.y 
											- transform.localPosition.y * 2,
											0
										);
		
	}
	bool canSkip;
	
	
	public void OnEnable ()
	{
		if (nextButton != null) {	
			nextButton.ClickHandler += OnClickNext;
		}
		
		if(skipButton != null){
			skipButton.PressHandler += OnClickSkip;
		}
		
		
		// Makes the clip as tall as the root's manual height and centres it half a height below
		// the panel's origin. For example, a manual height of 1280 gives w 1280 and y -640.
		UIRoot root = NGUITools.FindInParents<UIRoot>(gameObject);
		
		Vector4 clipRange = clippedPanel.clipRange;
		clipRange.w = root.manualHeight;
		clipRange.y = (root.manualHeight/2) * -1;
		
		clippedPanel.clipRange = clipRange;
	}
	
	bool canUseBackButton = true;
	void Update()
	{
		// Escape only skips when the popup manager does not consume it, and a skip blocks Escape
		// for the next 0.5 s.
		if(UnityEngine.Input.GetKeyDown(KeyCode.Escape) 
		&& canUseBackButton
		 && !Manager.PopupManager.HandleBackButtonDown() )
		{
			SkipAnimation();
			StartCoroutine(BlockBackButton(0.5f));
			
		}
		
		
		openingScroller.to = new Vector3(openingScroller.transform.localPosition.x, 
											openingHeight * openingScroller.transform.localScale.y -
											transform.localPosition.y * 2,
											0
										);
	}
	
	IEnumerator BlockBackButton(float second){
		canUseBackButton = false;
		yield return new WaitForSeconds(second);
		canUseBackButton = true;
	}
	
	public void EnableSkip()
	{
		canSkip = true;
	}
	
	public void DisableSkip()
	{
		canSkip = false;
	}
	
	public void OnClickNext(GameObject sender)
	{		
		// Any layout other than Tablet01 asks the player to pick a phone layout before the
		// tutorial loads.
		if(Manager.UserProfileManager.LayoutSetting != UILayout.Tablet01)
		{
			Manager.PopupManager.ShowPopup(HandleSelectUILayoutPopup, Manager.PopupConfig.GetMessageSettingHash("selectLayout"));
		}
		else
		{
			LoadTutorialScene();
		}
	}
	
	public void OnClickSkip(GameObject sender)
	{
		if (canSkip) {
			openingScroller.enabled = false;
		}
		
		SkipAnimation();
	}
	
	public void SkipAnimation()
	{
		// Without canSkip nothing happens. With it, the scroller stops, snaps to its end point and
		// the next button appears.
		if (canSkip)
		{
			isPaused = true;
			openingScroller.enabled = false;
			openingScroller.transform.localPosition = openingScroller.to;
			nextButton.gameObject.SetActive(true);
			
		}
	}
	
	public void HandleSelectUILayoutPopup(PopupResponse response)
	{	
		switch (response)
		{
		case PopupResponse.Confirm:
			// Confirm picks the right-handed phone layout and Cancel the left-handed one. Any
			// other response loads nothing.
			Manager.UserProfileManager.LayoutSetting = UILayout.PhoneRight;
			LoadTutorialScene();
			break;
			
		case PopupResponse.Cancel:
			Manager.UserProfileManager.LayoutSetting = UILayout.PhoneLeft;
			LoadTutorialScene();
			break;
		}
		
	}
	
	public void LoadTutorialScene()
	{
		Manager.UserProfileManager.GetSelectedProfile().GameMode = GamePlayMode.PVE;
		Manager.UserProfileManager.isWatchedOpening = true;
		Manager.UserProfileManager.GetSelectedProfile().SaveUserProfile();

		Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.PlayGame);
		
		// The action is reported after the scene load has been requested.
		Manager.M3Wrapper.CompleteAction("ReachedLvl1");
		
	}
	
	public void StartTutorial(PopupResponse response)
	{
		switch (response)
		{
		case PopupResponse.Confirm:
			
			LoadTutorialScene();
			
			break;
			
		case PopupResponse.Cancel:
			// Cancel while paused only clears the pause and stays on the opening, while Cancel in
			// any other state loads the tutorial like Confirm.
			if (isPaused)
			{
				isPaused = false;
			}
			else
			{
				LoadTutorialScene();
			}
			break;
		}
	}
}
