/*
 * Turns a row of buttons into a language picker. On enable, each button within the localization's
 * language count gets a label and a click handler, and buttons beyond that count are hidden. The
 * current language gets the marker bar and the colored label. Clicking another language stores it
 * in the profile and in Localization, then reloads the Option scene.
 */
using UnityEngine;

public class LanguageButtonControl : MonoBehaviour {
	[SerializeField]
	private UIButtonEventDispatcher[] langButtonDispatchers;
	[SerializeField]
	private UISprite currentLangBar;
	private Color red = new Color(0.94140625f,0.20703125f,0.90625f);
	
	void OnEnable(){
		// Removing the handler before adding it keeps one subscription per button across repeated
		// enables.
		foreach(UIButtonEventDispatcher button in langButtonDispatchers){
			button.ClickHandler -= HandleLanguageButtonClick; 
		}
		for(int j = 0; j < langButtonDispatchers.Length; j++){
			// The index j is used both as a Localization language index and as a GameLanguage
			// value, so button order has to match both.
			if(j < Localization.instance.languages.Length){
				langButtonDispatchers[j].ClickHandler += HandleLanguageButtonClick; 
				UISysFontLabel langLabel =langButtonDispatchers[j].GetComponentInChildren<UISysFontLabel>(); 
				if(langLabel != null)
					langLabel.Text = Localization.instance.Get("txt_Eng",j);
				
				if((int)Manager.UserProfileManager.CurrentLanguage == j){
					// The marker bar moves to the current language's button and that label takes
					// the highlight color.
					currentLangBar.cachedTransform.localPosition = langButtonDispatchers[j].transform.localPosition;
					langLabel.color = red;
				}
				
			}else{
				langButtonDispatchers[j].gameObject.SetActiveRecursively(false);
			}
		}
	}
	private void HandleLanguageButtonClick (GameObject sender)
	{
		for(int j = 0; j < langButtonDispatchers.Length; j++){
			if(sender == langButtonDispatchers[j].gameObject){
				// Clicking the language already selected does nothing.
				if((int)Manager.UserProfileManager.CurrentLanguage != j)
					OnSelectedLanguage(j);
				return;
			}
		}
	}
	private void OnSelectedLanguage(int langIndex){
		Manager.UserProfileManager.CurrentLanguage = (GameLanguage)langIndex;
		// Localization's current language is set to the GameLanguage member's name as a string.
		Localization.instance.currentLanguage = System.Enum.GetName(typeof(GameLanguage),Manager.UserProfileManager.CurrentLanguage);
		Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.Option);
	}
}
