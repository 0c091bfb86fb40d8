/*
 * Re-localizes the UIWidget on the same object whenever the current language differs from the one
 * last applied. Labels get translated text and a per-language font, and sprites get a per-language
 * atlas and sprite name, all through Localization lookups. OnLocalize runs from Start and from
 * OnEnable once Start has run. mLanguage records the language last applied, so repeat calls for
 * the same language do nothing. lblSize holds one size per language, used as a label's scale or a
 * system-font label's font size.
 */
using System;
using UnityEngine;

[AddComponentMenu("NGUI/UI/EnchancedLocalize"), RequireComponent(typeof(UIWidget))]
public class UIEnhancedLocalize : MonoBehaviour {

    public string atlasKey;
    public string imageKey;
    public string textKey;
    public bool makePixelPerfect = true;

    /// <summary>
    /// Indexed in step with Localization.instance.languages: entry i applies when language i is
    /// current.
    /// </summary>
    public int[] lblSize;

    /// <summary>
    /// Language last applied; empty until the first OnLocalize, which lets that first pass capture
    /// the widget's text as the key.
    /// </summary>
    private string mLanguage;
    private bool mStarted;

    /// <summary>
    /// The setter adds the "ats_" prefix only when it is missing, e.g. "menu" becomes "ats_menu"
    /// and "ats_menu" is kept as is.
    /// </summary>
    public string AtlasKey {
        get {
            return this.atlasKey;
        }
        set {
            if (value.StartsWith("ats_")) {
                atlasKey = value;
            } else {
                this.atlasKey = "ats_" + value;
            }
        }
    }

    public string ImageKey {
        get {
            return this.imageKey;
        }
        set {
            if (value.StartsWith("img_")) {
                imageKey = value;
            } else {
                this.imageKey = "img_" + value;
            }
        }
    }

    /// <summary>
    /// Same prefix rule with "txt_"; OnLocalize translates only text keys that carry this prefix.
    /// </summary>
    public string TextKey {
        get {
            return this.textKey;
        }
        set {
            if (value.StartsWith("txt_")) {
                this.textKey = value;
            } else {
                this.textKey = "txt_" + value;
            }
        }
    }

    void OnLocalize(Localization loc) {
        // If the language changed, update the label
        if (mLanguage != loc.currentLanguage) {
            UIWidget widget = GetComponent<UIWidget>();

            UISysFontLabel sysFontLabel = widget as UISysFontLabel;
            UILabel lbl = widget as UILabel;
            UISprite sp = widget as UISprite;

            if (sysFontLabel != null) {
                // On the first pass with no key set, the label's current text becomes the key.
                // Text such as "txt_title" is then translated, while plain text is shown
                // unchanged.
                if ((string.IsNullOrEmpty(mLanguage) && string.IsNullOrEmpty(this.textKey))) {
                    this.textKey = sysFontLabel.Text;
                }
                string newText = this.textKey;
                if (!string.IsNullOrEmpty(this.textKey) && this.textKey.StartsWith("txt_")) {
                    newText = loc.Get(this.textKey);
                }
                sysFontLabel.Text = newText;
                AdjustLangStyle(sysFontLabel);
            }

            // Separate from the system-font branch above; the sprite branch below runs only when
            // the widget isn't a UILabel.
            if (lbl != null) {
                if ((string.IsNullOrEmpty(mLanguage) && string.IsNullOrEmpty(this.textKey))) {
                    this.textKey = lbl.text;
                }
                if (lbl.font != null) {
                    // The font is replaced by the prefab that Localization names for the current
                    // font's name. On failure the font is left as it was.
                    lbl.font = GetFontTextrure(loc, lbl.font);
                }
                string newText = this.textKey;

                if (!string.IsNullOrEmpty(this.textKey) && this.textKey.StartsWith("txt_")) {
                    newText = loc.Get(this.textKey);
                }
                lbl.text = newText;
                AdjustLangStyle(lbl);
            } else if (sp != null) {
                // The atlas changes only when atlasKey is set; otherwise the sprite keeps its
                // current atlas.
                sp.atlas = GetAltasTextrure(loc, sp.atlas);
                // Without an imageKey the sprite keeps its name, so only the atlas swap above
                // takes effect.
                sp.spriteName = string.IsNullOrEmpty(this.imageKey) ? sp.spriteName : loc.Get(this.imageKey);
                //因為轉換語系後，圖形會有大小不一致的情形
                //因此在這邊做圖片初始大小，適應於每個語系
                if (this.makePixelPerfect) {
                    sp.MakePixelPerfect();
                }
            }

            // Set only after the widget is updated, so a later call for the same language is
            // skipped.
            mLanguage = loc.currentLanguage;
        }
    }

    /// <summary>
    /// Loads the GameObject at the Resources path that Localization gives for the font's name and
    /// returns its UIFont. If the load or the lookup throws, it logs the key, the value and the
    /// object's hierarchy and returns the original font.
    /// </summary>
    private UIFont GetFontTextrure(Localization loc,UIFont originalAtlas) {
        try {
            //When language was changed, atltas name will be replaced.
            GameObject go = (GameObject)Resources.Load(loc.Get(originalAtlas.name));
            return go.GetComponent<UIFont>();
        }
        catch (Exception e) {
            Debug.Log(name);
            Debug.Log("** Exception : fail to load Font, key: " + originalAtlas.name + 
                ", value: " + loc.Get(originalAtlas.name) + "\n" + 
                NGUITools.GetHierarchy(gameObject) + ", " + e.Message);
        }

        return originalAtlas;
    }

    /// <summary>
    /// Like GetFontTextrure, but the Resources path comes from atlasKey. An empty atlasKey or a
    /// thrown exception returns the original atlas.
    /// </summary>
    private UIAtlas GetAltasTextrure(Localization loc, UIAtlas originalAtlas) {
        try {
            //When language was changed, atltas name will be replaced.						
            if (!string.IsNullOrEmpty(this.atlasKey)) {
                GameObject go = (GameObject)Resources.Load(loc.Get(this.atlasKey));

                return go.GetComponent<UIAtlas>();
            }
        }
        catch (Exception) {
            Debug.Log("** Exception : fail to load Altas, key: " + this.atlasKey + ", value: " + loc.Get(this.atlasKey));
        }

        return originalAtlas;
    }
    /// <summary>
    /// The mStarted guard leaves the first localize to Start, after Manager.LoadManager has run.
    /// </summary>
    void OnEnable() {
        if (mStarted && Localization.instance != null) {
            OnLocalize(Localization.instance);
        }
    }

    void Start() {
        Manager.LoadManager();
        mStarted = true;
        if (Localization.instance != null) {
            OnLocalize(Localization.instance);
        }
    }
    /// <summary>
    /// Example: lblSize {1, 2} with languages[1] current sets the transform scale to (2, 2, 2). The
    /// sizes are whole numbers, so labels scale only in integer steps.
    /// </summary>
    void AdjustLangStyle(UILabel lbl) {
        for (int i=0;i<lblSize.Length;i++ ) {
            if(Localization.instance.currentLanguage == Localization.instance.languages[i].name ) {
                transform.localScale = new Vector3(lblSize[i], lblSize[i], lblSize[i]);
            }
        }
    }

    /// <summary>
    /// Same matching by language index as the UILabel overload, but the value becomes the font size
    /// instead of a scale.
    /// </summary>
    void AdjustLangStyle(UISysFontLabel sysFontLabel) {
        for (int i = 0; i < lblSize.Length; i++) {
            if (Localization.instance.currentLanguage == Localization.instance.languages[i].name) {
                sysFontLabel.FontSize = lblSize[i];
            }
        }
    }
}
