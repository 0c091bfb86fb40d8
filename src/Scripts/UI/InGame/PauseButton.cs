/*
 * Opens the pause popup and pauses the level from a click, from Escape, or when the app is sent to
 * the background. It is disabled entirely in PVP and FakePVP. showedPausePopup stops Escape from
 * reopening the popup while it is up. PauseResponse clears that flag and, if the level still
 * reports paused, calls PauseInGame again before telling pauseButtonHandler the outcome.
 */
using UnityEngine;

public class PauseButton : MonoBehaviour {
	public PauseButton.PauseButtonHandler pauseButtonHandler;
	[SerializeField]
	private UISprite pauseImage;
	
	private LevelManager levelManager;

	private bool showedPausePopup;
	
	public void Start() {
        if ((Manager.UserProfileManager.GetSelectedProfile().GameMode == GamePlayMode.PVP) || (Manager.UserProfileManager.GetSelectedProfile().GameMode == GamePlayMode.FakePVP)) {
            base.gameObject.SetActive(false);
			if(pauseImage){
				this.pauseImage.enabled = false;
			}
        }
        // The LevelManager comes from the GameCore object, so that object must exist when Start
        // runs.
        levelManager = GameObject.Find("GameCore").GetComponent<LevelManager>();
    }

	private void Update(){
		// Escape opens the popup only when none is already showing from here and the popup manager
		// did not consume the key.
		if (Input.GetKeyDown (KeyCode.Escape) && !showedPausePopup && !Manager.PopupManager.HandleBackButtonDown ()) {
			this.OnClick ();
		}
	}
    public void OnClick() {
        if (Manager.UserProfileManager.GetSelectedProfile().GameMode == GamePlayMode.PVP || Manager.UserProfileManager.GetSelectedProfile().GameMode == GamePlayMode.FakePVP) {
            return;
        }

		Localization localization = Localization.instance;
		
		this.showedPausePopup = true;
		Manager.PopupManager.ShowPopup(PopupType.Pause, new BasicPopup.PopupHandler(this.PauseResponse), null);

		// PauseInGame and the handler run only if the level is not already paused, so a second
		// open does not pause twice.
		if(!levelManager.isGamePaused()){
			levelManager.PauseInGame ();
			if(this.pauseButtonHandler != null){
				this.pauseButtonHandler(true);
			}
		}
	}

	private void PauseResponse(PopupResponse response){
		switch(response){
		case PopupResponse.Confirm:
		case PopupResponse.Cancel:
		case PopupResponse.Close:
				this.showedPausePopup = false;
				if(levelManager.isGamePaused()){
					levelManager.PauseInGame ();
					// The handler receives false only for Cancel. Confirm and Close both pass
					// true.
					if(response == PopupResponse.Cancel && this.pauseButtonHandler != null){
						this.pauseButtonHandler(false);
					} else if(this.pauseButtonHandler != null){
						this.pauseButtonHandler(true);
					}
				}

			break;
		case PopupResponse.FinishShow:	
			this.showedPausePopup = false;
			break;
		}
	}

	void OnApplicationPause(bool pause){
		if(pause){
			// On going to the background, it pauses only when the level is running and no popup is
			// showing. Any exception from showing the popup or pausing is logged and swallowed.
			if(levelManager != null && !levelManager.isGamePaused ()){
				if(!Manager.PopupManager.IsShowing){
					
					try{
						Localization localization = Localization.instance;
						
						Manager.PopupManager.ShowPopup(PopupType.Pause, new BasicPopup.PopupHandler(this.PauseResponse), null);
						levelManager.PauseInGame ();
					} catch (System.Exception ex){
						Debug.Log (ex.Message);
					}
				}
			}
		}
	}

    public delegate void PauseButtonHandler(bool isPaused);


	
}
