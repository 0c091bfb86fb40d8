/*
 * Turns press and release on a left or right on-screen button into hero movement. Pressing sets
 * the controller's direction, releasing sets it to None, and each change is applied with Move.
 * Input is ignored until a controller has been assigned and while DisableControl is set.
 */
using UnityEngine;
using HutongGames.PlayMaker.Actions;

public class HeroControlButton : MonoBehaviour
{
    public bool isLeftButton = true;

    HeroControl heroControl;
    bool isReady = false;

    bool disableControl;
    public bool DisableControl
    {
        get { return disableControl; }
        set
        {
            // Turning control off also stops the hero at once, so a button held down when controls
            // are disabled does not keep the hero moving.
            if (value)
            {
                if (heroControl != null)
                {
                    heroControl.HeroMoveDirection = Character.Direction.None;
                    heroControl.Move();
                }
            }
            disableControl = value;
        }
    }

    // Use this for initialization
    void Start()
    {
    }

    #region Interface

    public HeroControl HeroController { get { return heroControl; } set { heroControl = value; if (heroControl != null) { isReady = true; } } }

    #endregion

    void OnPress(bool isPressed)
    {
        if (isReady == false)
            return;

        if (DisableControl == true)
            return;

        if (isPressed)
        {
            if (isLeftButton)
                heroControl.HeroMoveDirection = Character.Direction.Left;
            else
                heroControl.HeroMoveDirection = Character.Direction.Right;
        }
        else
        {
            heroControl.HeroMoveDirection = Character.Direction.None;
        }
        heroControl.Move();
    }
    void OnDrag(Vector2 delta) { }


}
