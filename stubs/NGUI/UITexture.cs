// Replacement for NGUI 2.x UITexture: a widget drawing a whole texture through its material.
using UnityEngine;

public class UITexture : UIWidget
{
	[SerializeField] Material mMat;
	[SerializeField] Rect mRect = new Rect(0f, 0f, 1f, 1f);

	public Material material { get { return mMat; } set { if (mMat != value) { mMat = value; mChanged = true; } } }

	public Texture mainTexture { get { return mMat != null ? mMat.mainTexture : null; } }

	public override void MakePixelPerfect()
	{
		Texture tex = mainTexture;
		if (tex != null) cachedTransform.localScale = new Vector3(tex.width * mRect.width, tex.height * mRect.height, 1f);
		base.MakePixelPerfect();
	}

	public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
	{
		verts.Add(new Vector3(1f, 0f, 0f));
		verts.Add(new Vector3(1f, -1f, 0f));
		verts.Add(new Vector3(0f, -1f, 0f));
		verts.Add(new Vector3(0f, 0f, 0f));
		uvs.Add(new Vector2(mRect.xMax, mRect.yMax));
		uvs.Add(new Vector2(mRect.xMax, mRect.yMin));
		uvs.Add(new Vector2(mRect.xMin, mRect.yMin));
		uvs.Add(new Vector2(mRect.xMin, mRect.yMax));
		for (int i = 0; i < 4; ++i) cols.Add(color);
	}
}
