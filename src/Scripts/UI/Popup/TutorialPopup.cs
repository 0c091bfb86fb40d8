/*
 * Runs one tutorial dialog step without show or hide animations. Show and Hide call the
 * animation-end handlers directly, FinishShow then enables the screen plane, and FinishHide
 * destroys the whole GameObject, so each instance is used once. LoadDialog reads the step's
 * definition attributes to set the character face, slide the character to the left or right show
 * point and place the dialog box, then fills the message through dialogBoxMoveEnd. The next button
 * appears only when the step names a label.
 */
using System;
using System.Collections;
using UnityEngine;

public class TutorialPopup : BasicPopup
{
    public const int CHAR_SHOW_LPOINTX = -124;

    public const int CHAR_HIDE_LPOINTX = -650;

    public const int CHAR_SHOW_RPOINTX = 124;

    public const int CHAR_HIDE_RPOINTX = 650;

    private const string RESOURCE_STAGE_VO_DIR = "Sound/VO/tutorial/";

    [SerializeField]
    private UIButton nextButton;

    [SerializeField]
    private UILabel nextButtonLabel;

    [SerializeField]
    private UISprite charSprite;

    [SerializeField]
    private TweenPosition dialogBox;

    [SerializeField]
    private TweenPosition charTween;

    private Definition def;

    private TutorialConfiguration config;

    private TutorialType tType;

    private ArrayList tutorialList;

    private int tutorialIndex;

    private AudioSource playingSfx;

    public TutorialPopup()
    {
    }

    public override PopupType GetPopupType()
    {
        return PopupType.Hints;
    }

    public override void Show()
    {
        // The screen plane is made active but stays disabled until FinishShow, and isReady stays
        // false here.
        GetComponent<UIPanel>().enabled = true;
        screenPlane.enabled = false;
        screenPlane.gameObject.active = true;
        isShowing = true;
        isReady = false;
        OnShowAnimationEnd();
    }

    public override void Hide()
    {
        screenPlane.enabled = false;
        isReady = false;
        OnHideAnimationEnd();
    }

    public override void FinishShow()
    {
        screenPlane.enabled = true;
        base.FinishShow();
    }

    public override void FinishHide()
    {
        GetComponent<UIPanel>().enabled = false;
        screenPlane.gameObject.active = false;
        base.FinishHide();
        // The popup object is destroyed after the base hide, so the next step needs a new one.
        UnityEngine.Object.Destroy(base.gameObject);
    }

    private void LoadDialog()
    {
        // The button and message start hidden, and dialogBoxMoveEnd turns them on when their
        // attributes exist.
        nextButton.gameObject.active = false;
        nextButtonLabel.text = string.Empty;
        message.enabled = false;
        if (def.AttributeMap["tutorFace"] != null)
        {
            charSprite.spriteName = def.GetAttributeValue("tutorFace");
            charSprite.MakePixelPerfect();
        }
        string charDirection = string.Empty;
        if (def.AttributeMap["charDirection"] != null)
        {
            charDirection = def.GetAttributeValue("charDirection");
        }
        // Any direction other than "RIGHT", including a missing one, uses the left side.
        if (charDirection == "RIGHT")
        {
            charSprite.transform.eulerAngles = new Vector3(0f, 0f, 0f);
            // The character tweens only when it isn't already at the show point, so steps on the
            // same side don't replay the slide.
            if (charSprite.cachedTransform.localPosition.x != CHAR_SHOW_RPOINTX)
            {
                charTween.from = charSprite.cachedTransform.localPosition;
                charTween.to = new Vector3(CHAR_SHOW_RPOINTX, charSprite.cachedTransform.localPosition.y, charSprite.cachedTransform.localPosition.z);
                charTween.Reset();
                charTween.enabled = true;
            }
        }
        else
        {
            // Rotating 180 degrees about Y mirrors the sprite horizontally for the left side.
            charSprite.transform.eulerAngles = new Vector3(0f, -180f, 0f);
            if (charSprite.cachedTransform.localPosition.x != CHAR_SHOW_LPOINTX)
            {
                charTween.from = charSprite.cachedTransform.localPosition;
                charTween.to = new Vector3(CHAR_SHOW_LPOINTX, charSprite.cachedTransform.localPosition.y, charSprite.cachedTransform.localPosition.z);
                charTween.Reset();
                charTween.enabled = true;
            }
        }
        if (def.AttributeMap["dialogPosition"] != null)
        {
            // A value such as "10,-200" places the box at (10, -200, 0), and any other count of
            // parts leaves it where it is. Every branch ends in dialogBoxMoveEnd.
            string[] dialogPosition = def.GetAttributeValue("dialogPosition").Split(',');
            if (dialogPosition.Length == 2)
            {
                dialogBox.cachedTransform.localPosition = new Vector3(float.Parse(dialogPosition[0]), float.Parse(dialogPosition[1]), 0f);
                dialogBoxMoveEnd();
            }
            else
            {
                dialogBoxMoveEnd();
            }
        }
        else
        {
            dialogBoxMoveEnd();
        }
    }

    private void dialogBoxMoveEnd()
    {
        if (def.AttributeMap["message"] != null)
        {
            // With messageTag set, the localized message serves as a format string, and {0}
            // receives the localized name for Hero1, Hero2 or Hero3.
            if (def.AttributeMap["messageTag"] != null)
            {
                string heroNameKey = string.Empty;
                string selectedHero = Manager.UserProfileManager.GetSelectedHero();
                if (selectedHero == "Hero1")
                {
                    heroNameKey = "txt_Hero01Name";
                }
                if (selectedHero == "Hero2")
                {
                    heroNameKey = "txt_Hero02Name";
                }
                if (selectedHero == "Hero3")
                {
                    heroNameKey = "txt_Hero03Name";
                }
                message.text = string.Format(Localization.instance.Get(def.GetAttributeValue("message")), Localization.instance.Get(heroNameKey));
            }
            else
            {
                message.text = Localization.instance.Get(def.GetAttributeValue("message"));
            }

            message.enabled = true;
        }
        if (def.AttributeMap["nextButtonLabel"] != null)
        {
            nextButtonLabel.text = def.GetAttributeValue("nextButtonLabel");
            // The sound attribute only stops a clip that is already playing; any error from that
            // is logged, not thrown.
            if (def.AttributeMap["sound"] != null)
            {
                try
                {
                    if (playingSfx != null)
                    {
                        playingSfx.Stop();
                    }
                }
                catch (Exception ex)
                {
                    Debug.LogError("** EXCEPTION " + ex.Message);
                    Debug.Log("Fail to play SFX");
                }
            }
            // The next button is shown only for steps that define nextButtonLabel.
            nextButton.gameObject.active = true;
        }
    }

    /// <summary>
    /// When run as a coroutine, shows the next button after the given number of seconds.
    /// </summary>
    private IEnumerator WaitToActivateButton(float length)
    {
        yield return new WaitForSeconds(length);
        nextButton.gameObject.active = true;
    }

    private void NextPressed()
    {
        // With nextSection set, the handler gets Close and the popup is hidden; otherwise the
        // handler gets Confirm and the popup stays open.
        if (def.AttributeMap["nextSection"] != null)
        {
            if (responseHandler != null)
            {
                responseHandler(PopupResponse.Close);
            }
            Manager.PopupManager.HidePopup(showTicket);
        }
        else if (responseHandler != null)
        {
            responseHandler(PopupResponse.Confirm);
        }
    }
}
