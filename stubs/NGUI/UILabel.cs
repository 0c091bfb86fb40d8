// Replacement for NGUI 2.x UILabel: a text widget with font, line width/count and outline effect colour.
using UnityEngine;

public class UILabel : UIWidget
{
	[SerializeField] UIFont mFont;
	[SerializeField] string mText = "";
	[SerializeField] int mMaxLineWidth = 0;
	[SerializeField] int mMaxLineCount = 0;
	[SerializeField] bool mEncoding = true;
	[SerializeField] UIFont.SymbolStyle mSymbols = UIFont.SymbolStyle.Uncolored;
	[SerializeField] Color mEffectColor = Color.black;

	public string text
	{
		get { return mText; }
		set { if (value == null) value = ""; if (mText != value) { mText = value; mChanged = true; } }
	}

	public UIFont font { get { return mFont; } set { if (mFont != value) { mFont = value; mChanged = true; } } }
	public int lineWidth { get { return mMaxLineWidth; } set { mMaxLineWidth = value; mChanged = true; } }
	public int maxLineCount { get { return mMaxLineCount; } set { mMaxLineCount = Mathf.Max(value, 0); mChanged = true; } }
	public bool supportEncoding { get { return mEncoding; } set { mEncoding = value; mChanged = true; } }
	public UIFont.SymbolStyle symbolStyle { get { return mSymbols; } set { mSymbols = value; mChanged = true; } }
	public Color effectColor { get { return mEffectColor; } set { mEffectColor = value; mChanged = true; } }

	// The text as it is shown: wrapped to the line width (in font pixels) when there is a font.
	public string processedText
	{
		get
		{
			if (mFont == null) return mText;
			float scale = cachedTransform.localScale.x;
			return mFont.WrapText(mText, mMaxLineWidth > 0 && scale > 0f ? mMaxLineWidth / scale : 0f, mMaxLineCount, mEncoding, mSymbols);
		}
	}

	// A label's scale is its font size; the font's line height makes it pixel-perfect.
	public override void MakePixelPerfect()
	{
		if (mFont != null) cachedTransform.localScale = new Vector3(mFont.size, mFont.size, 1f);
		base.MakePixelPerfect();
	}

	public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
	{
		string[] lines = processedText.Split('\n');
		for (int l = 0; l < lines.Length; ++l)
		{
			float x = 0f;
			foreach (char c in lines[l])
			{
				float w = mFont != null ? mFont.GetCharWidth(c) / (float)mFont.size : 0.5f;
				verts.Add(new Vector3(x + w, -l, 0f));
				verts.Add(new Vector3(x + w, -l - 1f, 0f));
				verts.Add(new Vector3(x, -l - 1f, 0f));
				verts.Add(new Vector3(x, -l, 0f));
				for (int i = 0; i < 4; ++i) { uvs.Add(Vector2.zero); cols.Add(color); }
				x += w;
			}
		}
	}
}
