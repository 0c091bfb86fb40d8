/*
 * Chooses the next scene from the current one when clicked, always loading it through the loading
 * screen; any scene not listed here does nothing.
 */
using UnityEngine;

public class ContinueButton : MonoBehaviour {
    public virtual void OnClick()
    {

        if (Manager.SceneManager.CurrentScene == Scene.UserProfile)
        {
            // A player past the tutorial goes straight to the upgrade menu; otherwise the opening
            // scene for the selected hero key loads, and a key other than Hero1, Hero2 or Hero3
            // loads nothing.
            if (Manager.UserProfileManager.isPassedTutorial)
            {
                Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.UpgradeMenu);
            }
            else
            {
                string heroKey = Manager.UserProfileManager.GetSelectedHero();
                if (heroKey == "Hero1") Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.OP_Hero1);
                else if (heroKey == "Hero2") Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.OP_Hero2);
                else if (heroKey == "Hero3") Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.OP_Hero3);
            }
                
        }
        else if (Manager.SceneManager.CurrentScene == Scene.MapSelection)
        {
            // Marks the selected profile as PVE before leaving map selection.
            Manager.UserProfileManager.GetSelectedProfile().GameMode = GamePlayMode.PVE;
            Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.UpgradeMenu);
        }
        else if (Manager.SceneManager.CurrentScene == Scene.UpgradeMenu)
            Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.SelectionMenu);
        else if (Manager.SceneManager.CurrentScene == Scene.Ending)
            Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.UpgradeMenu);
    }
}
