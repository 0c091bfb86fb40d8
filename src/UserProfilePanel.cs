/*
 * Runs the hero selection screen: it shows the selected hero's name, description, level and stats,
 * plays that hero's voice clip, and lets the player cycle through three heroes with arrow buttons
 * that slide the hero images into place. Hero keys "Hero1" to "Hero3" map to indices 0 to 2, and
 * SetupUserProfile writes each change back to the profile manager. Button handlers are attached in
 * OnEnable and removed in OnDisable. Escape goes to open popups first and then to the scene's back
 * action.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class UserProfilePanel : MonoBehaviour {
    [SerializeField]
    GameObject backButton;
    [SerializeField]
    GameObject continueButton;
    [SerializeField]
    GameObject leftButton;
    [SerializeField]
    GameObject rightButton;
    [SerializeField]
    GameObject resetButton;
    [SerializeField]
    GameObject[] heroImages;
    [SerializeField]
    UILabel heroDesc;
    [SerializeField]
    UILabel heroInfo;
    [SerializeField]
    UILabel heroNameLb;

    [SerializeField]
    UILabel[] statusText;

    /// <summary>
    /// Both lists run parallel to heroImages; heroPosition holds each image's starting local
    /// position, and these positions are the fixed slots the images rotate through.
    /// </summary>
    private List<TweenPosition> heroTweenPosition;
    private List<Vector3> heroPosition;
    private UserProfileManager userProfileMgr;

    /// <summary>
    /// Zero-based index of the hero on show, which the arrow handlers keep between 0 and 2.
    /// </summary>
    private int selectHeroIndex;

    /// <summary>
    /// Voice clip of the hero on show; SetupUserProfile destroys its GameObject before playing the
    /// next clip so two clips do not overlap.
    /// </summary>
    private AudioSource playingVO;

    /// <summary>
    /// Cleared for half a second after an Escape-triggered back action, so that Escape cannot fire
    /// it twice in a row.
    /// </summary>
    private bool canUseBackButton = true;

    public void Start()
    {

        userProfileMgr = Manager.UserProfileManager;

        // "Hero2" gives Substring(4) = "2", so the index is 1.
        selectHeroIndex = int.Parse(userProfileMgr.GetSelectedHero().Substring(4)) - 1;

        if (heroImages != null)
        {
            heroTweenPosition = new List<TweenPosition>();
            heroPosition = new List<Vector3>();

            for (int i = 0; i < heroImages.Length; i++)
            {

                // Tweens start disabled; enabling one later plays a slide, and the arrow handlers
                // read the enabled flag as a sign that an animation is running.
                heroTweenPosition.Add(heroImages[i].GetComponent<TweenPosition>());
                heroTweenPosition[i].enabled = false;
                heroPosition.Add(heroImages[i].transform.localPosition);
                heroImages[i].GetComponentInChildren<PlayMakerFSM>().enabled = (i == selectHeroIndex);

            }
        }

        for (int i = 0; i < heroImages.Length; i++)
        {
            // Rotates the images onto the slots so the selected hero sits in slot 0: with
            // selectHeroIndex 1, image 1 goes to slot 0, image 2 to slot 1 and image 0 to slot 2.
            int index = (i + 3 - selectHeroIndex) % 3;
            heroImages[i].transform.localPosition = heroPosition[index];

        }

        AddStatusValue(userProfileMgr.GetSelectedHero());

        SetupUserProfile(selectHeroIndex);


        // The flag is set first, so this block does not run again while the flag stays true.
        if (Manager.UserProfileManager.ReceivedWelcomeGift == false)
        {

            Manager.UserProfileManager.ReceivedWelcomeGift = true;
            Manager.Audio.SoundControl.PlayCommonSFX(SoundControl.CommonSFX.Message);
            Manager.UpgradeManager.Purchase(BuyUnit.Gems, -10);
            Manager.PopupManager.ShowPopup(Manager.PopupConfig.GetMessageSettingHash("wellcomeGift"));
        }

    }

    IEnumerator BlockBackButton(float second)
    {
        canUseBackButton = false;
        yield return new WaitForSeconds(second);
        canUseBackButton = true;
    }


    void Update()
    {
        // Popups get Escape first; only when HandleBackButtonDown returns false does the scene go
        // back, after which Escape is blocked for 0.5 seconds.
        if (Input.GetKeyDown(KeyCode.Escape) && canUseBackButton)
        {
            if (!Manager.PopupManager.HandleBackButtonDown())
            {
                Manager.SceneManager.OnClickBack();
                StartCoroutine(BlockBackButton(0.5f));
            }
        }

    }

    /// <summary>
    /// Each handler added here is removed in OnDisable, so disabling and re-enabling the panel
    /// leaves one subscription per button instead of stacking them.
    /// </summary>
    public void OnEnable()
    {
        UIButtonEventDispatcher backButtonEventDispatcher = backButton.GetComponent<UIButtonEventDispatcher>();
        if (backButtonEventDispatcher != null)
            backButtonEventDispatcher.ClickHandler += HandleBackButtonClick;

        UIButtonEventDispatcher continueButtonEventDispatcher = continueButton.GetComponent<UIButtonEventDispatcher>();
        if (continueButtonEventDispatcher != null)
            continueButtonEventDispatcher.ClickHandler += HandleContinueButtonClick;

        UIButtonEventDispatcher leftButtonEventDispatcher = leftButton.GetComponent<UIButtonEventDispatcher>();
        if (leftButtonEventDispatcher != null)
            leftButtonEventDispatcher.ClickHandler += OnClickArrowLeft;

        UIButtonEventDispatcher rightButtonEventDispatcher = rightButton.GetComponent<UIButtonEventDispatcher>();
        if (rightButtonEventDispatcher != null)
            rightButtonEventDispatcher.ClickHandler += OnClickArrowRight;

        UIButtonEventDispatcher resetButtonEventDispatcher = resetButton.GetComponent<UIButtonEventDispatcher>();
        if (resetButtonEventDispatcher != null)
            resetButtonEventDispatcher.ClickHandler += HandleResetButtonClick;
    }

    public void OnDisable()
    {
        UIButtonEventDispatcher backButtonEventDispatcher = backButton.GetComponent<UIButtonEventDispatcher>();
        if (backButtonEventDispatcher != null)
            backButtonEventDispatcher.ClickHandler -= HandleBackButtonClick;

        UIButtonEventDispatcher continueButtonEventDispatcher = continueButton.GetComponent<UIButtonEventDispatcher>();
        if (continueButtonEventDispatcher != null)
            continueButtonEventDispatcher.ClickHandler -= HandleContinueButtonClick;

        UIButtonEventDispatcher leftButtonEventDispatcher = leftButton.GetComponent<UIButtonEventDispatcher>();
        if (leftButtonEventDispatcher != null)
            leftButtonEventDispatcher.ClickHandler -= OnClickArrowLeft;

        UIButtonEventDispatcher rightButtonEventDispatcher = rightButton.GetComponent<UIButtonEventDispatcher>();
        if (rightButtonEventDispatcher != null)
            rightButtonEventDispatcher.ClickHandler -= OnClickArrowRight;

        UIButtonEventDispatcher resetButtonEventDispatcher = resetButton.GetComponent<UIButtonEventDispatcher>();
        if (resetButtonEventDispatcher != null)
            resetButtonEventDispatcher.ClickHandler -= HandleResetButtonClick;
    }

    /// <summary>
    /// Makes heroIndex the selected hero: it stores the index, tells the profile manager, then
    /// fills the stats, localized name, description key with "_long" appended, and level from the
    /// newly selected profile, and swaps the voice clip. Every path returns true.
    /// </summary>
    public bool SetupUserProfile(int heroIndex)
    {



        selectHeroIndex = heroIndex;
        string heroKey = ConvertIndexToHeroName(heroIndex);

        // Must come before GetSelectedProfile and AddStatusValue, because both read the selected
        // profile.
        userProfileMgr.SetSelectedHero(heroKey);

        UserProfile currentProfile = userProfileMgr.GetSelectedProfile();

        AddStatusValue(heroKey);

        Definition heroDefinition = Manager.ArmyUnitConfig.GetDefinitionByInternalKey(heroKey);
        heroNameLb.text = Localization.instance.Get(heroDefinition.GetAttributeValue("name"));
        heroDesc.text = Localization.instance.Get(heroDefinition.GetAttributeValue("Description") + "_long");



        Debug.Log("Hero Name:img_charName_" + heroKey);
        heroInfo.text = Localization.instance.Get("txt_Level") + " " + currentProfile.HeroLevel;

        if (playingVO != null)
        {
            GameObject.Destroy(playingVO.gameObject);
        }
        playingVO = Manager.Audio.SoundControl.PlaySFX(heroIndex);

        return true;
    }

    public void OnLocalize(Localization loc)
    {
        Debug.Log("OnLocalize called");
    }

    /// <summary>
    /// Reads stats from the level entry for the selected profile's hero level. LevelArray is
    /// zero-based, so level 1 reads entry 0. statusText needs at least three labels.
    /// </summary>
    void AddStatusValue(string heroKey)
    {
        ArmyUnitConfiguration definitions = Manager.ArmyUnitConfig;
        Definition heroDefinition = definitions.GetDefinitionByInternalKey(heroKey);

        int heroLevel = (userProfileMgr.GetSelectedProfile().HeroLevel);
        ObjectLevelDefinition levelDefinition = (ObjectLevelDefinition)heroDefinition.LevelArray[heroLevel - 1];


        statusText[0].text = levelDefinition.GetAttributeValue("maxLife");
        statusText[1].text = levelDefinition.GetAttributeValue("attackDamage");
        statusText[2].text = levelDefinition.GetAttributeValue("rangeAtkDamage");
    }

    /// <summary>
    /// Index 0 gives "Hero1", which is the reverse of the Substring(4) parse in Start.
    /// </summary>
    string ConvertIndexToHeroName(int index)
    {
        return "Hero" + (index + 1);
    }

    /// <summary>
    /// Starts a slide for every image from its current position to its new slot, using the same
    /// rotation as Start, and moves the enabled PlayMakerFSM to the selected hero. Reset rewinds
    /// each tween so it plays again from the start.
    /// </summary>
    void AnimateHeroSprite()
    {
        for (int i = 0; i < heroImages.Length; i++)
        {
            int index = (i + 3 - selectHeroIndex) % 3;
            heroTweenPosition[i].from = heroTweenPosition[i].transform.localPosition;
            heroTweenPosition[i].to = heroPosition[index];
            heroTweenPosition[i].Reset();
            heroTweenPosition[i].enabled = true;
            heroImages[i].GetComponentInChildren<PlayMakerFSM>().enabled = (i == selectHeroIndex);

        }
    }

    #region Event Handler
    public void HandleContinueButtonClick(object sender)
    {

        // Stores the hero on show once more before continuing, so the scene manager reads the hero
        // the player ended on.
        Manager.UserProfileManager.SetSelectedHero(ConvertIndexToHeroName(selectHeroIndex));
        Manager.SceneManager.OnClickContinue();
    }

    public void HandleBackButtonClick(object sender)
    {
        Manager.SceneManager.OnClickBack();
    }

    public void HandleResetButtonClick(object sender)
    {
        Manager.PopupManager.ShowPopup(new BasicPopup.PopupHandler(PressResetMessage), Manager.PopupConfig.GetMessageSettingHash("reset"));
    }

    public void PressResetMessage(PopupResponse response)
    {

        switch (response)
        {
            case PopupResponse.Confirm:
                // Confirm resets and reloads the profile of the hero on show, then redraws the
                // panel from it; Cancel and Close change nothing.
                userProfileMgr.RestoreDefaultProfile(ConvertIndexToHeroName(selectHeroIndex));
                userProfileMgr.GetSelectedProfile().ReloadUserProfile();
                SetupUserProfile(selectHeroIndex);

                break;
            case PopupResponse.Cancel: break;
            case PopupResponse.Close: break;
            default: break;
        }
    }
    #endregion



    #region Event Handler

    public void OnClickArrowLeft(GameObject sender) {

        // Clicks are ignored while the first image's tween is enabled, which the code treats as a
        // slide still playing.
        if (heroTweenPosition[0].enabled)
            return;
        selectHeroIndex--;
        // Stepping left from 0 wraps around to 2.
        selectHeroIndex = selectHeroIndex < 0 ? 2 : selectHeroIndex;
        SetupUserProfile(selectHeroIndex);
        AnimateHeroSprite();
    }

    public void OnClickArrowRight(GameObject sender) {
        if (heroTweenPosition[0].enabled)
            return;
        selectHeroIndex++;
        // Stepping right from 2 wraps around to 0.
        selectHeroIndex = selectHeroIndex > 2 ? 0 : selectHeroIndex;
        SetupUserProfile(selectHeroIndex);
        AnimateHeroSprite();
    }

    #endregion

   
}
