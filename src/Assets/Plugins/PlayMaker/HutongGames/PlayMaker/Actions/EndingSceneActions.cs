/*
 * Two actions for the ending screen. HandleEndingButtons hooks HandleButtonClick to every
 * dispatcher on enter and unhooks it on exit; a click from the first dispatcher's object, or an
 * Escape press the popup manager does not consume, calls SceneManager.OnClickContinue.
 * UpdateEndingScene enables one hero renderer picked from the selected profile's hero key, fills
 * the message label from localization, and clears the profile's IsGameEnded flag.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.ScriptControl)]
	[Tooltip("Control a character.")]
	public class HandleEndingButtons : FsmStateAction
	{
		public UIButtonEventDispatcher[] buttonEventDispatchers;

		private bool canUseBackButton = true;

		public override void Reset()
		{
			buttonEventDispatchers = null;
		}
	
		public override void OnEnter()
		{
            foreach (UIButtonEventDispatcher buttonEventDispatcher in buttonEventDispatchers)
            {
                // Handlers are added on enter and removed on exit; a delegate built from the same
                // method and target compares equal, so the removal detaches exactly the one added
                // here.
                buttonEventDispatcher.ClickHandler += new UIButtonEventDispatcher.EventHandler(HandleButtonClick);
            }
		}

		public override void OnExit()
		{
            foreach (UIButtonEventDispatcher buttonEventDispatcher in buttonEventDispatchers)
            {
                buttonEventDispatcher.ClickHandler -= new UIButtonEventDispatcher.EventHandler(HandleButtonClick);
            }
		}

		private void HandleButtonClick(GameObject sender)
		{
            // Only the first dispatcher continues the game; clicks reported by any other
            // dispatcher are ignored.
            if (sender == buttonEventDispatchers[0].gameObject)
            {
                Manager.SceneManager.OnClickContinue();
            }
		}

		public override void OnUpdate()
		{
			// 返回键
			if (Input.GetKeyDown(KeyCode.Escape) && canUseBackButton)
			{
				// The popup manager gets the back key first; the scene continues only when it
				// reports the key was not handled.
				if(!Manager.PopupManager.HandleBackButtonDown())
				{
					Manager.SceneManager.OnClickContinue();
				}
			}
		}
	}

    [ActionCategory(ActionCategory.ScriptControl)]
    [Tooltip("Control a character.")]
    public class UpdateEndingScene : FsmStateAction
    {
        public Renderer[] heroRenderers;
        public UILabel messageLabel;

        public override void Reset()
        {
            heroRenderers = null;
            messageLabel = null;
        }

        public override void OnEnter()
        {
            int index = 0;
            // The fifth character of HeroKey is read as a single digit: "2" gives index 1, the
            // second renderer. A non-digit leaves every renderer unchanged; a key shorter than
            // five characters makes Substring throw.
            if(int.TryParse(Manager.UserProfileManager.GetSelectedProfile().HeroKey.Substring(4, 1), out index))
            {
                // The digit is one-based and the array is zero-based.
                index--;
                if(heroRenderers.Length>index)
                {
                    heroRenderers[index].enabled = true;
                }
            }

            if (messageLabel != null)
            {
                Localization l10n = Localization.instance;
                messageLabel.text = (l10n.Get("txt_EndGameMsg"));
            }

            // Runs whether or not a renderer or label was set.
            Manager.UserProfileManager.GetSelectedProfile().IsGameEnded = false;
        }
    }
}
