/*
 * Swaps a UISprite's image to follow NGUI button events. Hover and press pick the hover or pressed
 * sprite and go back to the normal sprite when they end. Disabling the component shows the
 * disabled sprite and enabling it shows the normal one. Each swap resizes the sprite to its new
 * image's pixel size.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Enhanced Image Button")]
public class UIEnhancedImageButton : MonoBehaviour {

    public UISprite target;
    public string normalSprite;
    public string hoverSprite;
    public string pressedSprite;
    public string disabledSprite;
    public UILabel lable;


    void Start() {
        // An inspector-assigned sprite wins; otherwise the first UISprite on this object or its
        // children is used.
        if (target == null)
            target = GetComponentInChildren<UISprite>();

    }

    void OnHover(bool isOver) {
        if (target != null && enabled) {
            target.spriteName = isOver ? hoverSprite : normalSprite;
            target.MakePixelPerfect();
        }
    }

    void OnPress(bool pressed) {
        if (target != null && enabled) {
            target.spriteName = pressed ? pressedSprite : normalSprite;
            target.MakePixelPerfect();
        }
    }

    void OnDisable() {
        if (target != null) {
            target.spriteName = disabledSprite;
            target.MakePixelPerfect();
        }
    }

    /// <summary>
    /// On first activation OnEnable runs before Start, so a target that Start has to find isn't set
    /// yet and nothing changes here.
    /// </summary>
    void OnEnable() {
        if (target != null) {
            target.spriteName = normalSprite;
            target.MakePixelPerfect();
        }
    }
}
