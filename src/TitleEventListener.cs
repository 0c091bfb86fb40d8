/*
 * Drives the title screen. When enabled, it hooks click and release handlers onto its buttons,
 * which start the game or open other scenes, pages and popups. Starting waits half a second, then
 * loads map selection if the opening story has been watched, or the first opening scene otherwise.
 * The back key first lets an open popup consume it, then shows a quit prompt; a further press
 * while the flag is still set quits at once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TitleEventListener : MonoBehaviour 
{
	[SerializeField]
	private SoundControl soundControl;
	
	[SerializeField]
	private Animation	openingAnimation;
	[SerializeField]
	private Animation	lightAnimation;
	[SerializeField]
	private AudioClip   introSFX;
	
	[SerializeField]
	private GameObject	startBt;
	[SerializeField]
	private GameObject	optionBt;
	[SerializeField]
	private GameObject	moregameBt;
	[SerializeField]
	private GameObject	likeBt;
	[SerializeField]
	private GameObject	privacyBt;
	
	[SerializeField]
	private GameObject	advBt;

	/// <summary>
	/// Set on the first start click so that later clicks don't start more delayed scene loads.
	/// </summary>
	private bool passStartGame = false;
	
	/// <summary>
	/// Decides whether the next back press shows the quit prompt or quits immediately.
	/// </summary>
	private bool exitPopupShowed = false;
	
	/// <summary>
	/// Its "url" entry is opened when the banner popup is confirmed.
	/// </summary>
	private IDictionary advBanner;
	
    private void Start() 
	{
		
	}
 
    private void FinishFadeIn() 
	{
		
    }
	
	private void StartLooping()
	{
		lightAnimation.Play("LightLooping");
		lightAnimation.wrapMode = WrapMode.Loop;
	}

	/// <summary>
	/// Handlers are added on every enable. Start and option react to clicks, the other buttons to
	/// releases.
	/// </summary>
	private void OnEnable()
	{
		UIButtonEventDispatcher startButton = startBt.GetComponent<UIButtonEventDispatcher>();
		// A button without the dispatcher component is left unwired.
		if (startButton != null)
		{
			startButton.ClickHandler += OnClickStartGame;
		}
		
		UIButtonEventDispatcher optionButton = optionBt.GetComponent<UIButtonEventDispatcher>();
		if (optionButton != null)
		{
			optionButton.ClickHandler += OnClickOption;
		}

		UIButtonEventDispatcher moreButton = moregameBt.GetComponent<UIButtonEventDispatcher>();
		if (moreButton != null)
		{
			moreButton.ReleaseHandler += OnClickMoreGame;
		}

		UIButtonEventDispatcher likeButton = likeBt.GetComponent<UIButtonEventDispatcher>();
		if (likeButton != null)
		{
			likeButton.ReleaseHandler += OnClickLike;
		}

		UIButtonEventDispatcher privacyButton = privacyBt.GetComponent<UIButtonEventDispatcher>();
		if (privacyButton != null)
		{
			privacyButton.ReleaseHandler += OnClickPrivacy;
		}
	}
	
	private void OnClickStartGame(GameObject sender)
	{
		Debug.Log("OnClickStartGame");
		
		if (!passStartGame)
		{
			StartCoroutine(WaitAndPlay(0.5f));
			
			passStartGame = true;
		}
	}
	
	private void OnClickOption(GameObject sender)
	{
		Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.Option);
	}
	
	private void OnClickMoreGame(GameObject sender)
	{
		Manager.M3Wrapper.ShowMoreApps();
	}
	
	private void OnClickLike(GameObject sender)
	{
		Application.OpenURL("https://www.facebook.com/ExampleGamePage");
	}
	
	private void OnClickPrivacy(GameObject sender)
	{
		Application.OpenURL("http://www.studio.example/privacy_policy.php");
	}
	
	private void OnClickAdv(GameObject sender)
	{
		// Without network access, a warning message popup is shown instead of the banner.
		if (Application.internetReachability != NetworkReachability.NotReachable)
		{
			Hashtable attMap = new Hashtable();
			attMap.Add("ConfirmButtonVisible", true);
			Manager.PopupManager.ShowPopup(PopupType.Banner, OnClickBannerPopup, attMap);
		}
		else
		{
			Localization loc = Localization.instance;

			Hashtable attMap = new Hashtable();
			attMap.Add("PopupIcon", "icon_caution");
			attMap.Add("Title", loc.Get("txt_Warning"));
			attMap.Add("Message", loc.Get("txt_NetworkErrorMsg"));
			attMap.Add("ConfirmButtonLabel", loc.Get(" "));
			attMap.Add("CloseButtonVisible", "False");
			attMap.Add("CancelButtonVisible", "False");
			Manager.PopupManager.ShowPopup(PopupType.Message, null, attMap);
		}
	}
	
	void OnClickBannerPopup(PopupResponse response)
	{
		switch (response)
		{
		case PopupResponse.Confirm:
			Application.OpenURL((string)advBanner["url"]);
			break;
		case PopupResponse.Cancel:
			break;
		case PopupResponse.Close:
			break;
		}
	}
	
	IEnumerator WaitAndPlay(float delay)
	{
		yield return new WaitForSeconds(delay);
		
		if (Manager.UserProfileManager.isWatchedOpening)//check Open story opened
		{
			Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.MapSelection);
		}
		else
		{
			Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.OP_Hero1);
		}
	}
	
	void Update () 
	{
		// Credits and messages are requested every frame while no popup is showing.
		if (!Manager.PopupManager.IsShowing)
		{
			Manager.M3Wrapper.GetCreditsAndMessages();
		}
		
		if(Input.GetKeyDown(KeyCode.Escape))
		{
		    // A popup that handles the back key consumes the press and resets the quit flag.
		    if (Manager.PopupManager.HandleBackButtonDown())
			{
				exitPopupShowed = false;
				return;
			}

			if (!exitPopupShowed)
			{
				exitPopupShowed = true;
				
				// show exit popup
				Localization loc = Localization.instance;
				
				Hashtable attMap = new Hashtable();
				attMap.Add("Title", " ");
				attMap.Add("Message", loc.Get("txt_QuitMessage"));
				attMap.Add("CloseButtonVisible", "false");
				
				Manager.PopupManager.ShowPopup(PopupType.Message, PressExitPopup, attMap);
			}
			else
			{
				exitPopupShowed = true;
				Application.Quit();	
			}
		}
	}
	
	void PressExitPopup(PopupResponse response)
	{
		// Confirm loads the scene named "Quit"; cancel clears the flag so the next back press
		// shows the prompt again.
		if (response == PopupResponse.Confirm)
		{
			exitPopupShowed = true;
				
			Application.LoadLevel("Quit");
		}
		else if (response == PopupResponse.Cancel)
		{
			exitPopupShowed = false;
		}
	}

	public void OnAlertClosed( string option )
	{
		Localization loc = Localization.instance;
		
		// Quits only when the chosen option equals the localized OK text.
		if ( option.Equals( loc.Get("txt_OK") ) )
		{
			Application.Quit();
		}
	}
}
