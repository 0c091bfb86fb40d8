/*
 * Configures a message popup from string attributes: an optional image with its background, scale,
 * positions and caption, plus a banner. Each part changes only if its field is assigned and its
 * key is present. Coordinate strings must be "x,y"; any other part count is ignored. The
 * BasicPopup setup runs first, and InfoPopup builds on this one.
 */
using UnityEngine;
using System.Collections;


public class MessagePopup : BasicPopup
{
    public const string ATTKEY_POPUP_IMAGE = "Image";
    public const string ATTKEY_POPUP_IMAGE_SCALE = "ImageScale";
    public const string ATTKEY_POPUP_IMAGE_POS = "ImagePosition";
    public const string ATTKEY_POPUP_IMAGEBG_POS = "ImageBGPosition";
    public const string ATTKEY_POPUP_IMAGE_TEXT = "ImageText";
    public const string ATTKEY_POPUP_IMAGE_TEXT_POS = "ImageTextPosition";
    public const string ATTKEY_POPUP_BANNER_VISIBLE = "BannerVisible";
    public const string ATTKEY_POPUP_BANNER = "Banner";
    public const string ATTKEY_POPUP_BANNER_TEXT = "BannerText";
	
    [SerializeField]
    protected UISprite image;
    [SerializeField]
    protected UISprite imageBG;
    [SerializeField]
    protected UILabel imageText;
    [SerializeField]
    protected UISprite banner;
    [SerializeField]
    protected UILabel bannerText;
	
	#region implemented abstract members of BasicPopup
	public override void SetupUI (Hashtable pAttributeHash){
		base.SetupUI(pAttributeHash);
        if (image)
        {
            // Without the Image key, the image and background keep their current enabled state,
            // but the background-position and text keys below still apply.
            if (pAttributeHash.ContainsKey(ATTKEY_POPUP_IMAGE))
            {
                image.spriteName = ((string)pAttributeHash[ATTKEY_POPUP_IMAGE]);
                image.MakePixelPerfect();
                image.enabled = true;

                if (imageBG)
                {
                    imageBG.enabled = true;
                }

                if (pAttributeHash.ContainsKey(ATTKEY_POPUP_IMAGE_SCALE))
                {
                    string[] schemaSrc = ((string)pAttributeHash[ATTKEY_POPUP_IMAGE_SCALE]).Split(',');
                    if(schemaSrc.Length == 2){
                        // Scale "2,0.5" gives (2,0.5,1); z stays 1.
                        image.cachedTransform.localScale = new Vector3(float.Parse(schemaSrc[0]), float.Parse(schemaSrc[1]), 1);
                    }
                }

                if (pAttributeHash.ContainsKey(ATTKEY_POPUP_IMAGE_POS))
                {
                    string[] schemaSrc = ((string)pAttributeHash[ATTKEY_POPUP_IMAGE_POS]).Split(',');
					if(schemaSrc.Length == 2){
						// The image goes to z -3 and its background to the same x,y at z -2, so
						// the two move together.
						image.cachedTransform.localPosition = new Vector3(float.Parse(schemaSrc[0]), float.Parse(schemaSrc[1]), -3);
                        if (imageBG)
                        {
                            imageBG.cachedTransform.localPosition = new Vector3(float.Parse(schemaSrc[0]), float.Parse(schemaSrc[1]), -2);
                        }
					}
                }

            }
            // This runs after ImagePosition, so it overrides the background position set there.
            if (imageBG && pAttributeHash.ContainsKey(ATTKEY_POPUP_IMAGEBG_POS))
            {
                string[] schemaSrc = ((string)pAttributeHash[ATTKEY_POPUP_IMAGEBG_POS]).Split(',');
                if (schemaSrc.Length == 2)
                {
                    imageBG.cachedTransform.localPosition = new Vector3(float.Parse(schemaSrc[0]), float.Parse(schemaSrc[1]), -2);
                }
            }

            if (imageText)
            {
                // The caption text and its position are handled even when no Image key was given.
                if (pAttributeHash.ContainsKey(ATTKEY_POPUP_IMAGE_TEXT))
                {
                    imageText.text = (string)pAttributeHash[ATTKEY_POPUP_IMAGE_TEXT];
                    imageText.enabled = true;
                }

                if (pAttributeHash.ContainsKey(ATTKEY_POPUP_IMAGE_TEXT_POS))
                {
                    string[] schemaSrc = ((string)pAttributeHash[ATTKEY_POPUP_IMAGE_TEXT_POS]).Split(',');
                    if (schemaSrc.Length == 2)
                    {
                        imageText.cachedTransform.localPosition = new Vector3(float.Parse(schemaSrc[0]), float.Parse(schemaSrc[1]), -3);
                    }
                }
            }
        }
        if (banner)
        {
            // bool.Parse accepts "true" or "false" in any case and throws FormatException on other
            // text; a missing key or false disables both the banner and its text.
            if (pAttributeHash.ContainsKey(ATTKEY_POPUP_BANNER_VISIBLE) && bool.Parse((string)pAttributeHash[ATTKEY_POPUP_BANNER_VISIBLE]))
            {
                // When visible but without a Banner key, the banner keeps its current sprite and
                // enabled state.
                if (pAttributeHash.ContainsKey(ATTKEY_POPUP_BANNER))
                {
                    banner.spriteName = (string)pAttributeHash[ATTKEY_POPUP_BANNER];
                    banner.MakePixelPerfect();
                    banner.enabled = true;
				}
				
                if (pAttributeHash.ContainsKey(ATTKEY_POPUP_BANNER_TEXT))
                {
                    bannerText.text = (string)pAttributeHash[ATTKEY_POPUP_BANNER_TEXT];
                    bannerText.enabled = true;
                }
            }
            else
            {
                banner.enabled = false;
                // Both branches use bannerText, so it has to be assigned whenever banner is.
                bannerText.enabled = false;
            }
        }
    }
	
	#endregion

}
