/*
 * Forwards NGUI click and press events either to delegate fields or, in message mode, as a
 * SendMessage call on a chosen GameObject. In delegate mode each event has its own delegate. In
 * message mode only the event equal to trigger is sent, under the name msgCall, with this
 * component as the argument.
 */
using UnityEngine;

public class ButtonTransponder : MonoBehaviour
{
    public delegate void ButtonReceiver();

    public enum ButtonMode
    {
        byDelegate = 0,
        byMessage,
    }

    public enum ButtonAction
    {
        onClick = 0,
        onPress,
        onRelease,
    }

    public ButtonMode mode;
    public ButtonAction trigger;

    public GameObject msgReceiver;
    public string msgCall = string.Empty;

    public ButtonReceiver onClickButton;
    public ButtonReceiver onPressButton;
    public ButtonReceiver onRelessButton;

    public void OnClick()
    {
        if (mode == ButtonMode.byDelegate)
        {
            if (onClickButton != null)
                onClickButton();
        }
        else
        {
            if (mode == ButtonMode.byMessage)
                sendMsg(ButtonAction.onClick);
        }
    }

    /// <summary>
    /// Press and release share one callback: isPressed true runs the press path and false runs the
    /// release path.
    /// </summary>
    public void OnPress(bool isPressed)
    {
        if (isPressed == false)
        {
            if (mode == ButtonMode.byDelegate)
            {
                if (onRelessButton != null)
                    onRelessButton();
            }
            else
            {
                if (mode == ButtonMode.byMessage)
                    sendMsg(ButtonAction.onRelease);
            }
        }
        else
        {
            if (mode == ButtonMode.byDelegate)
            {
                if (onPressButton != null)
                    onPressButton();
            }
            else
            {
                if (mode == ButtonMode.byMessage)
                    sendMsg(ButtonAction.onPress);
            }
        }
    }

    /// <summary>
    /// Drops the event unless it matches trigger, a receiver is set and msgCall is not empty;
    /// DontRequireReceiver means a receiver with no such method is skipped rather than logged as an
    /// error.
    /// </summary>
    void sendMsg(ButtonAction action)
    {
        if (trigger == action)
        {
            if (msgReceiver != null)
            {
                if (msgCall != string.Empty)
                    msgReceiver.SendMessage(msgCall, this, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
