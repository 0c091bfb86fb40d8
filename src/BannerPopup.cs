/*
 * Downloads a banner image from a URL and shows it on the UI texture, giving that widget a new
 * material of its own so that the downloaded texture replaces its image.
 */
using UnityEngine;
using System.Collections;
public class BannerPopup : BasicPopup
{
    [SerializeField] UITexture bannerImg;
    Definition def;
    Configuration config;
    Material mMat;
    Texture2D mTex;

	IEnumerator LoadTexture(string bannerUrl)
    {
        WWW www = new WWW(bannerUrl);
        yield return www;

        mTex = www.texture;
        if (string.IsNullOrEmpty(www.error) && mTex != null)
        {
            if (bannerImg.material == null)
                mMat = new Material(Shader.Find("Unlit/Transparent Colored"));
            else
                mMat = new Material(bannerImg.material);

			bannerImg.material = mMat;
			mMat.mainTexture = mTex;

			bannerImg.MakePixelPerfect();
        }

        // The request is disposed whether or not the download succeeded.
        www.Dispose();
    }
}
