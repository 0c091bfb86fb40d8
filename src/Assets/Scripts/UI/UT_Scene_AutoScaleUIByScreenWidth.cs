/*
 * Stretches the attached UISprite's x scale to follow the screen's aspect ratio: x = screenHight ×
 * width / height × percentage / 100. It recomputes when the screen size changes. Example: 720×1280
 * with 1280 and 100 gives 720. Without a UISprite the component disables itself.
 */
using UnityEngine;

public class AutoScaleToScreenWidth : MonoBehaviour {

    private UISprite mSprite;

    private int previousHeight = 0;
    private int previousWidth = 0;
	
    public float screenHight = 1280;
    public float percentage = 100;
	
    void Start() {
        mSprite = this.GetComponent<UISprite>();
        if (mSprite == null) {
            this.enabled = false;
            return;
        }

        RescaleSprite();

    }
	
    void Update() {
        // Rescales only when the screen size differs from the last one recorded, not on every
        // frame.
        if (Screen.height != previousHeight || Screen.width != previousWidth) {
            RescaleSprite();
        }
    }
	
    private void RescaleSprite() {
        previousHeight = Screen.height;
        previousWidth = Screen.width;

        float h = screenHight * (float)Screen.width / (float)Screen.height;
        Vector3 s = mSprite.cachedTransform.localScale;

        s.x = h * percentage / 100;

        mSprite.cachedTransform.localScale = s;

    }
}
