/*
 * Moves the game between scenes by mapping Scene values to the level names built in Awake.
 * LoadScene loads a level at once or, when async, through LoadingScene, which reports a timed
 * progress value. LoadSceneWithLoadingScreen stores nextScene, sets isLoading and fades in;
 * EndFadeIn, named in that fade call, loads the Loading level, and LoadNextScene then loads the
 * stored scene once. Each arrival fades out through OnLevelWasLoaded and EndFadeOut.
 * OnClickContinue and OnClickBack hold the menu navigation order.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class SceneManager : MonoBehaviour {

	/// <summary>
	/// parameter
	/// </summary>
	public bool forceLoading = true;
	/// <summary>
	/// Every name lookup uses this map, filled in Awake; a Scene without an entry is ignored by
	/// LoadScene and LoadSceneWithLoadingScreen.
	/// </summary>
	Dictionary<Scene, string> sceneName;
	Scene currentScene, nextScene, lastScene;
	
	bool isLoading;
	bool isAsync;
	public float loadStart, loadEnd;
	float loadProgress;	

	/// <summary>
	/// Property
	/// </summary>
	public bool IsAsync { get { return isAsync; } set { isAsync = value; } }
	public float LoadProgress { get { return loadProgress; } set { loadProgress = value; } }
	/// <summary>
	/// Returns the Scene whose name equals the loaded level, or the last cached value when none
	/// matches. Example: level "Upgrade" yields UpgradeMenu.
	/// </summary>
	public Scene CurrentScene {
		get { 
			foreach(KeyValuePair<Scene, string> pair in sceneName) {
				if ( pair.Value.Equals(Application.loadedLevelName) ) {
					currentScene = pair.Key;
				}
			}	
			return currentScene; 
		}
	}
	public Scene LastScene{
		get{
			foreach( KeyValuePair<Scene,string> pair in sceneName ){
				if( pair.Value.Equals(lastScene) ){
					return pair.Key;
				}
			}
			
			return lastScene;
		}
	}

	
	public void Awake() {
		sceneName = new Dictionary<Scene, string>();
		// title
		sceneName.Add(Scene.Title, "Title");
		// map selection
		sceneName.Add(Scene.MapSelection, "Map");
		// user profile
		sceneName.Add(Scene.UserProfile, "Profile");
		// upgrade shop
		sceneName.Add(Scene.UpgradeMenu, "Upgrade");
		// unit selection
		sceneName.Add(Scene.SelectionMenu, "SelectMenu");
		// in-game
		sceneName.Add(Scene.PlayGame, "InGame");
		// loading screen
		sceneName.Add(Scene.Loading, "Loading");
		// Tutorial screen
		sceneName.Add(Scene.Tutorial, "Tutorial");
		
		//tutorial android
		sceneName.Add(Scene.OP_Hero1, "Opening");
		sceneName.Add(Scene.OP_Hero2, "OP_odie");
		sceneName.Add(Scene.OP_Hero3, "OP_nermal");
		
		
		//Lobby
		sceneName.Add(Scene.Lobby, "Lobby");
		
		//Ending
		sceneName.Add(Scene.Ending, "Ending");
		
		//Options
		sceneName.Add(Scene.Option, "Options");
	}
	
	public void LoadScene(Scene scene) {
		LoadScene(scene, false);
	}
	
	public void LoadScene(Scene scene, bool isAsync) {
		if (sceneName.ContainsKey(scene)) {
			// Leaving the Loading scene does not overwrite lastScene, so it still names the scene
			// shown before the loading screen.
			if (CurrentScene != Scene.Loading) {
				lastScene =  CurrentScene;
			}
			
			Debug.Log("LastScene :" + Enum.GetName(typeof(Scene), lastScene));
			isLoading = false;
			
			Manager.PanelManager.ResetPanelManager();
			
			if (isAsync) StartCoroutine( this.LoadingScene( scene ));
			else Application.LoadLevel(sceneName[scene]);
		}
	}

	public IEnumerator LoadingScene( Scene scene ){
		AsyncOperation async = null;
		if (isLoading) {
			Application.LoadLevel(sceneName[Scene.Loading]);
			yield break;
		}
		
		// Progress follows elapsed time, not the operation: it rises linearly over 9 seconds and
		// is capped at 0.9 until done. Example: 4.5 s in gives 0.5; still loading at 12 s gives
		// 0.9; done gives 1.
		async = Application.LoadLevelAsync(sceneName[scene]);
		loadStart = Time.time;
		loadEnd = loadStart + 9;
		LoadProgress = 0;
		
		while (!async.isDone) {
			LoadProgress = Mathf.InverseLerp(loadStart, loadEnd, Time.time);
			LoadProgress = Mathf.Clamp(LoadProgress, 0f, 0.9f);
			yield return new WaitForEndOfFrame();
		}
		LoadProgress = 1;
		// Assets no longer referenced are released once the new level has finished loading.
		Resources.UnloadUnusedAssets();
		yield return async;
		Debug.Log(Mathf.RoundToInt(loadProgress * 100));
	}
	
	public void OnLevelWasLoaded(int level) {
		Manager.PanelManager.FadeOut(this.gameObject, "EndFadeOut");
	}

	public void LoadSceneWithLoadingScreen(Scene scene) {
		// With forceLoading off, the fade and loading screen are skipped for a direct synchronous
		// load.
		if (!forceLoading) {
			LoadScene(scene);
			return;
		}
		nextScene = scene;
		if (sceneName.ContainsKey(scene)) {
			Manager.M3Wrapper.LoadAdsWithScene(scene);
			// is use loading screen to transit
			if (sceneName.ContainsKey(Scene.Loading)) {
				// isLoading is the gate LoadNextScene checks; it stays false when no Loading entry
				// exists.
				isLoading = true;
			}
			if (CurrentScene != Scene.Loading) {
				lastScene =  CurrentScene;
			}
			
			Manager.PanelManager.ResetPanelManager();
			Manager.PanelManager.FadeIn(this.gameObject, "EndFadeIn");
			Debug.Log("LoadSceneWithLoadingScreen - LastScene :" + Enum.GetName(typeof(Scene), lastScene));
		}
	}
	
	public void LoadNextScene() {
		// Clearing isLoading first makes repeated calls no-ops, so each transition loads nextScene
		// once, using the IsAsync setting.
		if (!isLoading) return;
		isLoading = false;
		LoadScene(nextScene, isAsync);
	}
	
	public void EndFadeIn() {
		Application.LoadLevel(sceneName[Scene.Loading]);
	}
	
	public void EndFadeOut() {
		Manager.PanelManager.ScreenPlaneClone.SetActive(false);
	}
	
	public void OnClickContinue() {
		// A profile that has not passed the tutorial goes straight into play.
		if (CurrentScene == Scene.UserProfile) {
			if (!Manager.UserProfileManager.isPassedTutorial) {
				LoadSceneWithLoadingScreen(Scene.PlayGame);
			} else {
				LoadSceneWithLoadingScreen(Scene.MapSelection);
			}
		} else if (CurrentScene == Scene.MapSelection) {
			// goto upgrade menu
			int totalLevel = Manager.LevelConfig.GetTotalLevel();

			// Entering upgrades from the map always switches the profile to PVE mode.
			Manager.UserProfileManager.GetSelectedProfile().GameMode = GamePlayMode.PVE;
			LoadSceneWithLoadingScreen(Scene.UpgradeMenu);
		} else if (CurrentScene == Scene.UpgradeMenu) {
			LoadSceneWithLoadingScreen(Scene.SelectionMenu);
		} else if (CurrentScene == Scene.SelectionMenu) {
			// check mode
			if (Manager.UserProfileManager.GetSelectedProfile().GameMode == GamePlayMode.PVE) {
				LoadSceneWithLoadingScreen(Scene.PlayGame);
			} else {
				LoadSceneWithLoadingScreen(Scene.Lobby);
			}
		} else if (CurrentScene == Scene.Ending) {
			LoadSceneWithLoadingScreen(Scene.MapSelection);
		}
	}
	
	public void OnClickBack() {
		// Scenes not listed here make the back button do nothing.
		if (CurrentScene == Scene.UserProfile) {
			LoadSceneWithLoadingScreen(Scene.Title);
		} else if (CurrentScene == Scene.MapSelection) {
			LoadSceneWithLoadingScreen(Scene.Title);
		} else if (CurrentScene == Scene.Lobby) {
			LoadSceneWithLoadingScreen(Scene.MapSelection);
		} else if (CurrentScene == Scene.UpgradeMenu) {
			if (Manager.UserProfileManager.GetSelectedProfile().GameMode == GamePlayMode.PVE) {
				LoadSceneWithLoadingScreen(Scene.MapSelection);
			} else {
				LoadSceneWithLoadingScreen(Scene.Lobby);
			}
		} else if (CurrentScene == Scene.SelectionMenu) {
			LoadSceneWithLoadingScreen(Scene.UpgradeMenu);
		} else if (CurrentScene == Scene.Option) {
			LoadSceneWithLoadingScreen(Scene.Title);
		}
	}
}
