/*
 * Runs the options screen: sliders for sound effects and music volume, a choice of screen layout,
 * and buttons for the tutorial, customer support and profile reset. OnEnable attaches click
 * handlers through each button's UIButtonEventDispatcher, then loads the stored volumes into the
 * sliders. Slider changes go through OnSFXSliderChange or OnBGMSliderChange. Each one moves a claw
 * sprite to one of five positions, plays a preview only if the value changed, then stores the
 * value and reloads audio volume. The increase and decrease helpers step by 0.2 and go through
 * those same callbacks.
 */
using UnityEngine;
using System;


public class OptionPanel : MonoBehaviour
{	
	[SerializeField] GameObject backButton;
	[SerializeField] GameObject tutorialButton;
	[SerializeField] GameObject[] deviceButtons;
	[SerializeField] GameObject csButton;
	[SerializeField] GameObject resetButton;
	[SerializeField] UISlider sfxSlider;
	[SerializeField] UISlider bgmSlider;
	[SerializeField] UILabel versionLabel;
	[SerializeField] UISprite[] claw;
	[SerializeField] UISprite deviceCircle;
	Color orange = new Color(255/(float)0x100, 85/(float)0x100, 163/(float)0x100);
	Color red = new Color(241/(float)0x100, 53/(float)0x100, 232/(float)0x100);
	/// <summary>
	/// Set to false while BlockBackButton waits, so that repeated Escape presses within half a
	/// second call OnClickBack only once.
	/// </summary>
	bool canUseBackButton = true;
	float sfxVolume;
	float bgmVolume;
	
	TweenPosition soundButtonTween;
	GameLanguage orgLanguage;

	void Update()
	{
		// Escape leads back only when the popup manager did not handle the key itself, which
		// happens when HandleBackButtonDown returns false.
		if(Input.GetKeyDown(KeyCode.Escape) && canUseBackButton && !Manager.PopupManager.HandleBackButtonDown())
		{
			Manager.SceneManager.OnClickBack();
			StartCoroutine(BlockBackButton(0.5f));
		}
	}
	
	System.Collections.IEnumerator BlockBackButton(float second)
	{
		canUseBackButton = false;
		yield return new WaitForSeconds(second);
		canUseBackButton = true;
	}

	void Start()
	{
		// The stored layout enum is cast to an index, so deviceButtons must be in the same order
		// as the UILayout values.
		deviceCircle.cachedTransform.localPosition = deviceButtons[(int)Manager.UserProfileManager.LayoutSetting].transform.localPosition;
	}

	void OnEnable()
	{
		versionLabel.text = Manager.Version;

		// Each dispatcher is optional, and a button without one gets no handler.
		UIButtonEventDispatcher resetButtonEvent = resetButton.GetComponent<UIButtonEventDispatcher>();
		if(resetButtonEvent!= null)
			resetButtonEvent.ClickHandler += HandleResetButtonClick;

		UIButtonEventDispatcher backButtonEvent = backButton.GetComponent<UIButtonEventDispatcher>();
		if(backButtonEvent != null)
			backButtonEvent.ClickHandler += HandleBackButtonClick;

		UIButtonEventDispatcher tutorialButtonEvent = tutorialButton.GetComponent<UIButtonEventDispatcher>();
		if(tutorialButtonEvent != null)
			tutorialButtonEvent.ClickHandler += HandleTutorialButtonClick;

		foreach(GameObject button in deviceButtons)
		{
			UIButtonEventDispatcher deviceButtonEvent = button.GetComponent<UIButtonEventDispatcher>();
			if(deviceButtonEvent != null)
				deviceButtonEvent.ClickHandler += HandleDeviceButtonClick;

		}

		UIButtonEventDispatcher csButtonEvent = csButton.GetComponent<UIButtonEventDispatcher>();
		if(csButtonEvent!= null)
			csButtonEvent.ClickHandler += HandleCSButtonClick;

		// Called last so that the sliders show the stored volumes each time the panel opens.
		ResetUI();
	}
	
	void ResetUI()
	{
		sfxVolume = Manager.UserProfileManager.SoundEffectVolume;
		sfxSlider.sliderValue = sfxVolume;

		bgmVolume = Manager.UserProfileManager.BackgroundMusicVolume;
		bgmSlider.sliderValue = bgmVolume;
	}

	/// <summary>
	/// Maps the slider value to one of five claw positions. For example, 0.5 fails the 0.8 and 0.6
	/// tests and passes 0.4, so the claw goes to x=115, and anything below 0.2 goes to x=0.
	/// </summary>
	void OnSFXSliderChange(float stepValue)
	{
		sfxVolume = stepValue;

		if(stepValue >= 0.8)
		{
			claw[1].transform.localPosition = new Vector3(265, 0, 0);
		}
		else if(stepValue >= 0.6)
		{
			claw[1].transform.localPosition = new Vector3(187, 0, 0);
		}
		else if(stepValue >= 0.4)
		{
			claw[1].transform.localPosition = new Vector3(115, 0, 0);
		}
		else if(stepValue >= 0.2)
		{
			claw[1].transform.localPosition = new Vector3(45, 0, 0);
		}
		else
		{
			claw[1].transform.localPosition = new Vector3(0, 0, 0);
		}

		// Compared before the new value is stored, so the warning sample plays only when the
		// volume actually changes.
		if(Manager.UserProfileManager.SoundEffectVolume != sfxVolume)
		{
			Manager.Audio.SoundControl.PlayCommonSFX(SoundControl.CommonSFX.Warning, sfxVolume);
		}

		Manager.UserProfileManager.SoundEffectVolume = sfxVolume;
		Manager.Audio.ReloadSoundVolume();
	}

	void OnBGMSliderChange(float stepValue)
	{
		bgmVolume = stepValue;

		if(stepValue >= 0.8)
		{
			claw[0].transform.localPosition = new Vector3(265, 0, 0);
		}
		else if(stepValue >= 0.6)
		{
			claw[0].transform.localPosition = new Vector3(187, 0, 0);
		}
		else if(stepValue >= 0.4)
		{
			claw[0].transform.localPosition = new Vector3(115, 0, 0);
		}
		else if(stepValue >= 0.2)
		{
			claw[0].transform.localPosition = new Vector3(45, 0, 0);
		}
		else
		{
			claw[0].transform.localPosition = new Vector3(0, 0, 0);
		}

		// Same check for music: playback restarts at the new volume only on a real change.
		if(Manager.UserProfileManager.BackgroundMusicVolume != bgmVolume)
		{
			Manager.Audio.SoundControl.PlayBGMWithVolume(bgmVolume);
		}

		Manager.UserProfileManager.BackgroundMusicVolume = bgmVolume;
		Manager.Audio.ReloadSoundVolume();
	}

	void HandleBackButtonClick(GameObject sender)
	{
		// Applies the stored volumes before the scene manager goes back.
		Manager.Audio.ReloadSoundVolume();
		Manager.SceneManager.OnClickBack();
	}

	public void HandleResetButtonClick(object sender)
	{
		// Opens the confirmation popup built from the "reset" message settings, and
		// PressResetMessage receives the answer.
		Manager.PopupManager.ShowPopup(PressResetMessage, Manager.PopupConfig.GetMessageSettingHash("reset"));
	}

	void HandleTutorialButtonClick(GameObject sender)
	{
		// The profile is set to PVE and the tutorial flag is raised before the game scene loads,
		// so that scene starts in tutorial mode.
		Manager.UserProfileManager.GetSelectedProfile().GameMode = GamePlayMode.PVE;
		Manager.UserProfileManager.ActiveTutorial = true;
		Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.PlayGame);
	}

	/// <summary>
	/// Matches the sender against the first three device buttons. A match stores that layout and
	/// moves the selection circle onto the button. Any other sender is only logged. Each pass of
	/// the loop makes the same comparison, so the result equals a single check.
	/// </summary>
	void HandleDeviceButtonClick(GameObject sender)
	{
		for(int i=0;i <deviceButtons.Length;i++)
		{
			if(sender == deviceButtons[0])
			{
				Manager.UserProfileManager.LayoutSetting = UILayout.PhoneLeft;
				deviceCircle.cachedTransform.localPosition = deviceButtons[0].transform.localPosition;	
			}
			else if(sender == deviceButtons[1])
			{
				Manager.UserProfileManager.LayoutSetting = UILayout.PhoneRight;
				deviceCircle.cachedTransform.localPosition = deviceButtons[1].transform.localPosition;
			}
			else if(sender == deviceButtons[2])
			{
				Manager.UserProfileManager.LayoutSetting = UILayout.Tablet01;
				deviceCircle.cachedTransform.localPosition = deviceButtons[2].transform.localPosition;
			}
			else
			{
				Debug.Log("Nothing Found");
			}
		}
	}

	void HandleCSButtonClick(GameObject sender)
	{
		Manager.M3Wrapper.ShowCustomerSupport();
		// Disables the button's collider for two seconds so that repeated taps cannot reopen
		// support at once.
		StartCoroutine(FlickButton(2));
	}

	System.Collections.IEnumerator FlickButton(float second)
	{
		csButton.GetComponent<Collider>().enabled = false;
		yield return new WaitForSeconds(second);
		csButton.GetComponent<Collider>().enabled = true;
	}

	/// <summary>
	/// Only Confirm acts: it restores the default profile "Hero1" and reloads the selected profile.
	/// Cancel and Close do nothing.
	/// </summary>
	public void PressResetMessage(PopupResponse response)
	{
		switch(response)
		{
			case PopupResponse.Confirm:
			{
				Manager.UserProfileManager.RestoreDefaultProfile("Hero1");
				Manager.UserProfileManager.GetSelectedProfile().ReloadUserProfile();
				
				break;
			}
			case PopupResponse.Cancel:
			{
				break;
			}
			case PopupResponse.Close:
			{
				break;
			}
		}
	}

	void SFXdecrease()
	{
		// One 0.2 step equals one claw position. A step that would go below 0 is ignored.
		float newValue = sfxSlider.sliderValue - 0.2f;

		Debug.Log("newValue :" + newValue +   "= sliderValue :" + sfxSlider.sliderValue + " - " + 1/sfxSlider.numberOfSteps);
		if(newValue >= 0.0f)
		{
		sfxSlider.sliderValue = newValue;
		OnSFXSliderChange(newValue);
		}
	}

	void SFXincrease()
	{
		float newValue = sfxSlider.sliderValue + 0.2f;

		Debug.Log("newValue :" + newValue +   "= sliderValue :" + sfxSlider.sliderValue + " + " + 1/sfxSlider.numberOfSteps);
		
		// A step that would go above 1 is ignored, so the slider stays within 0 to 1.
		if(newValue <= 1f)
		{
			sfxSlider.sliderValue = newValue;
			OnSFXSliderChange (newValue);
		}
	}

	void BGMdecrease()
	{
		float newValue = bgmSlider.sliderValue - 0.2f;
		
		// Same lower bound as the sound effects step, applied to the music slider.
		if(newValue >= 0.0f)
		{
			bgmSlider.sliderValue = newValue;
			OnBGMSliderChange (newValue);
		}
	}

	void BGMincrease()
	{
		float newValue = bgmSlider.sliderValue + 0.2f;
		// Same upper bound as the sound effects step, applied to the music slider.
		if( newValue <= 1f)
		{
			bgmSlider.sliderValue = newValue;
			OnBGMSliderChange (newValue);
		}
	}
}
