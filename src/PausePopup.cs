/*
 * Pause menu with continue, restart and exit buttons. Click handlers are added in OnEnable and
 * removed in OnDisable, and SetupUI fills in the button labels. Continue reports Cancel and hides
 * the popup. Restart and exit open a confirmation message popup whose answer returns to
 * ConfirmRestart or ConfirmExit; on Confirm these notify this popup's handler, hide it and load a
 * scene.
 */
using UnityEngine;
using System.Collections;

	
public class PausePopup : BasicPopup {
    public const string ATTKEY_POPUP_CONTINUE_BTN_LABLE = "ContinueButtonLabel";
    public const string ATTKEY_POPUP_EXIT_BTN_LABLE = "ExitButtonLabel";
    public const string ATTKEY_POPUP_RESTART_BTN_LABLE = "RestartButtonLabel";
    [SerializeField]	
	private UILabel continueButtonLabel;
	[SerializeField]	
	private UILabel restartButtonLabel;
	[SerializeField]	
	private UILabel exitButtonLabel;
    [SerializeField]
    private GameObject continueButtonGO;
    [SerializeField]
    private GameObject restartButtonGO;
    [SerializeField]
    private GameObject exitButtonGO;
	private Definition def;
	/// <summary>
	/// Set when a confirmation opens and cleared on its Cancel or Close.
	/// </summary>
	private bool isShowingAlert;	
	private bool pressWin = false;
	
	/// <summary>
	/// Each += here has a matching -= in OnDisable, so handlers do not pile up across enable
	/// cycles.
	/// </summary>
	protected override void OnEnable ()
	{
        if (continueButtonGO)
        {
            UIEventListener.Get(continueButtonGO).onClick += onResumeGame;
        }
        if (restartButtonGO)
        {
            UIEventListener.Get(restartButtonGO).onClick += onRestartPressed;
        }
        if (exitButtonGO)
        {
            UIEventListener.Get(exitButtonGO).onClick += onExitPressed;
        }
	}

	protected override void OnDisable ()
	{
        if (continueButtonGO)
        {
            UIEventListener.Get(continueButtonGO).onClick -= onResumeGame;
        }
        if (restartButtonGO)
        {
            UIEventListener.Get(restartButtonGO).onClick -= onRestartPressed;
        }
        if (exitButtonGO)
        {
            UIEventListener.Get(exitButtonGO).onClick -= onExitPressed;
        }
	}
        
    #region implemented abstract members of BasicPopup
    public override void SetupUI(System.Collections.Hashtable pAttributeHash)
    {
        base.SetupUI(pAttributeHash);

        if (continueButtonLabel)
        {
			// Hashtable gives null for a missing key, so the label text becomes null.
			continueButtonLabel.text = (string)pAttributeHash[ATTKEY_POPUP_CONTINUE_BTN_LABLE];
        }

        if (exitButtonLabel)
        {
            exitButtonLabel.text = (string)pAttributeHash[ATTKEY_POPUP_EXIT_BTN_LABLE];
        }
        if (restartButtonLabel)
        {
            restartButtonLabel.text = (string)pAttributeHash[ATTKEY_POPUP_RESTART_BTN_LABLE];
        }
    }
    #endregion

    public void onRestartPressed(GameObject go)
	{
        Debug.Log("onRestartPressed");
		Localization loc = Localization.instance;
		if(isReady && isShowing){
            // Uses the "restart" message settings; the answer arrives in ConfirmRestart.
            Manager.PopupManager.ShowPopup(PopupType.Message, ConfirmRestart, Manager.PopupConfig.GetMessageSettingHash("restart"));
			isShowingAlert = true;
        }
	}

    public void onResumeGame(GameObject go)
    {
        Debug.Log("onResumeGame");
        if (isReady && isShowing)
        {
            // The caller hears Cancel before the hide is requested.
            if(responseHandler != null) responseHandler.Invoke(PopupResponse.Cancel);
            Manager.PopupManager.HidePopup(showTicket);
        }
    }
	
	public void onExitPressed(GameObject go)
	{
        Debug.Log("onExitPressed");
		Localization loc = Localization.instance;
		if(isReady && isShowing){
            Manager.PopupManager.ShowPopup(PopupType.Message, ConfirmExit, Manager.PopupConfig.GetMessageSettingHash("exit"));
			isShowingAlert = true;
        }
	}
	private void ConfirmExit(PopupResponse response){
		switch(response){
		case PopupResponse.Confirm:
			// The tutorial flag is cleared before any scene change.
			Manager.UserProfileManager.ActiveTutorial = false;

			// Close is reported and the popup hidden only if still ready and showing; the scene
			// load below runs either way.
			if(isReady && isShowing){
				if(responseHandler != null) responseHandler.Invoke(PopupResponse.Close);
				Manager.PopupManager.HidePopup(showTicket);
				
			}
			// The profile is saved only the first time the tutorial is marked passed.
			if(!Manager.UserProfileManager.isPassedTutorial){
				Manager.UserProfileManager.isPassedTutorial = true;
				Manager.UserProfileManager.GetSelectedProfile().SaveUserProfile();    
			}
			Debug.Log("ConfirmExit - LastScene :" + System.Enum.GetName(typeof(Scene),Manager.SceneManager.LastScene));
			// Goes back to the Option scene if that was the last scene, otherwise to map
			// selection.
			if(Manager.SceneManager.LastScene == Scene.Option)
				Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.Option);
			else
				Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.MapSelection);
			break;
		case PopupResponse.Cancel:
			// Cancel and Close only clear the flag; the pause popup stays open.
			isShowingAlert = false;
			break;
		case PopupResponse.Close:
			isShowingAlert = false;
			break;
		}
	}

	
	private void ConfirmRestart(PopupResponse response){
		switch(response){
		case PopupResponse.Confirm:
            if (isReady && isShowing)
            {
                // The caller hears Confirm, then PlayGame is loaded whether or not the hide ran.
                if (responseHandler != null) responseHandler.Invoke(PopupResponse.Confirm);
                Manager.PopupManager.HidePopup(showTicket);
            }
			Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.PlayGame);
			break;
		case PopupResponse.Cancel:
			isShowingAlert = false;
			break;
		case PopupResponse.Close:
			isShowingAlert = false;
			break;
		}
		
	}
	
	/// <summary>
	/// In PVE mode draws a fully transparent 100x100 button at the right edge, vertically centred.
	/// Pressing it has the GameCore LevelManager end the game as a Win, then shows a visible label
	/// in the same rect.
	/// </summary>
	public void OnGUI2(){ // 테스트 용
		if(Manager.UserProfileManager.GetSelectedProfile().GameMode == GamePlayMode.PVE){
			GUI.color=new Color(0,0,0,0);
			if(GUI.Button(new Rect(Screen.width-100, Screen.height/2-50 ,100 ,100),"Win")){
				pressWin = true;
				LevelManager lm = GameObject.Find("GameCore").GetComponent<LevelManager>();
				lm.ProcessGameEnd(PlayerWinLose.Win);
				
			}
			if(pressWin){
				GUI.color=new Color(1,1,1,1);
				GUI.Label(new Rect(Screen.width-100, Screen.height/2-50 ,100 ,100),"Pressed \"Win\"\nPress continue and wait to win");
			}
			
		}
	}
	
}
