// Replacement for NGUI 2.x UITexture: a widget drawing a whole texture through its material.
using UnityEngine;

public class UITexture : UIWidget
{
	[SerializeField] Material mMat;
	[SerializeField] Rect mRect = new Rect(0f, 0f, 1f, 1f);

	public Material material { get { return mMat; } set { if (mMat != value) { mMat = value; } } }

	public Texture mainTexture { get { return mMat != null ? mMat.mainTexture : null; } }

	public override void MakePixelPerfect()
	{
		Texture tex = mainTexture;
		if (tex != null) cachedTransform.localScale = new Vector3(tex.width * mRect.width, tex.height * mRect.height, 1f);
		base.MakePixelPerfect();
	}
}
