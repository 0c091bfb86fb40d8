// Replacement for NGUI 2.x UISprite (with its UISlicedSprite/UIFilledSprite variants): a named sprite
// of an atlas with colour, type and fill amount.
using UnityEngine;

public class UISprite : UIWidget
{
	public enum Type { Simple, Sliced, Tiled, Filled }

	[SerializeField] UIAtlas mAtlas;
	[SerializeField] string mSpriteName;
	[SerializeField] Type mType = Type.Simple;
	[SerializeField] float mFillAmount = 1f;
	protected Rect mOuterUV = new Rect(0f, 0f, 1f, 1f);

	public virtual Type type { get { return mType; } set { if (mType != value) { mType = value; } } }
	public UIAtlas atlas { get { return mAtlas; } set { if (mAtlas != value) { mAtlas = value; UpdateUVs(); } } }

	public string spriteName
	{
		get { return mSpriteName; }
		set
		{
			if (string.IsNullOrEmpty(value)) value = "";
			if (mSpriteName != value) { mSpriteName = value; UpdateUVs(); }
		}
	}

	public float fillAmount
	{
		get { return mFillAmount; }
		set { float v = Mathf.Clamp01(value); if (mFillAmount != v) { mFillAmount = v; } }
	}

	public UIAtlas.Sprite GetAtlasSprite() { return mAtlas != null ? mAtlas.GetSprite(mSpriteName) : null; }

	protected void UpdateUVs()
	{
		UIAtlas.Sprite sp = GetAtlasSprite();
		mOuterUV = sp != null ? sp.outer : new Rect(0f, 0f, 1f, 1f);
	}

	protected virtual void Start() { UpdateUVs(); }

	// Sliced and tiled sprites keep their size; the others take the sprite's pixel size.
	public override void MakePixelPerfect()
	{
		UIAtlas.Sprite sp = GetAtlasSprite();
		if (sp != null && type != Type.Sliced && type != Type.Tiled)
			cachedTransform.localScale = new Vector3(Mathf.Abs(sp.outer.width), Mathf.Abs(sp.outer.height), 1f);
		base.MakePixelPerfect();
	}

	/// <summary>
	/// Builds a single quad: a Filled sprite is cut from its left edge by fillAmount, and Sliced or
	/// Tiled ones are stretched whole, whereas NGUI builds nine slices, tiles and the other fill
	/// directions.
	/// </summary>
	public virtual void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
	{
		float w = type == Type.Filled ? mFillAmount : 1f;
		verts.Add(new Vector3(w, 0f, 0f));
		verts.Add(new Vector3(w, -1f, 0f));
		verts.Add(new Vector3(0f, -1f, 0f));
		verts.Add(new Vector3(0f, 0f, 0f));
		float u = Mathf.Lerp(mOuterUV.xMin, mOuterUV.xMax, w);
		uvs.Add(new Vector2(u, mOuterUV.yMax));
		uvs.Add(new Vector2(u, mOuterUV.yMin));
		uvs.Add(new Vector2(mOuterUV.xMin, mOuterUV.yMin));
		uvs.Add(new Vector2(mOuterUV.xMin, mOuterUV.yMax));
		for (int i = 0; i < 4; ++i) cols.Add(color);
	}
}

public class UISlicedSprite : UISprite
{
	public override Type type { get { return Type.Sliced; } }
}

public class UIFilledSprite : UISprite
{
	public override Type type { get { return Type.Filled; } }
}
