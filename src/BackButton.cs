/*
 * Sends the scene manager's back action when the button is clicked, or on Android when Escape is
 * released with no popup on top. Visible hides the button by disabling both this component, which
 * also stops Update, and its child sprite.
 */
using UnityEngine;



public class BackButton : MonoBehaviour
{
    UISprite backgoundImage;       // Alpha value is 0, but enabled = false when button invisible

    bool isVisible;
    public bool Visible
    {
        get { return isVisible; }
        set
        {
            // Unity objects compare equal to null once destroyed, so this skips setting enabled on
            // a component that is already gone.
            if (this != null)
                enabled = value;
            if (backgoundImage != null)
                backgoundImage.enabled = value;
            isVisible = value;
        }
    }

    public void Start()
    {
        backgoundImage = GetComponentInChildren<UISprite>();
    }

    public virtual void OnClick()
    {
        Manager.SceneManager.OnClickBack();
    }

    void Update()
    {
        if (Application.platform == RuntimePlatform.Android && Input.GetKeyUp(KeyCode.Escape))
        {
            if (Manager.PopupManager.NumOfPopupOnTop() == 0)
            {
                Manager.SceneManager.OnClickBack();
            }
        }
    }
}
