/*
 * Switches the user profile panel to the hero at summonIndex when clicked; the index is
 * zero-based, since SetupUserProfile turns 0 into "Hero1".
 */
using UnityEngine;

public class SelectHeroButton : MonoBehaviour
{
    public int summonIndex;
    public UserProfilePanel userProfilePanel;

    [SerializeField]
    UISprite glow;

    public UISprite GlowImage { get { return glow; } set { glow = value; } }

    // Use this for initialization
    public void Start()
    {


    }

    public void OnClick()
    {
        userProfilePanel.SetupUserProfile(summonIndex);
    }
}
