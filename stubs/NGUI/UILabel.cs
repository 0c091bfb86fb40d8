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
		set { if (value == null) value = ""; if (mText != value) { mText = value; } }
	}

	/// <summary>
	/// NGUI's label also marks itself changed to rebuild; this only stores the text.
	/// </summary>
	public UIFont font { get { return mFont; } set { if (mFont != value) { mFont = value; } } }
	public int lineWidth { get { return mMaxLineWidth; } set { mMaxLineWidth = value; } }
	public int maxLineCount { get { return mMaxLineCount; } set { mMaxLineCount = Mathf.Max(value, 0); } }
	public bool supportEncoding { get { return mEncoding; } set { mEncoding = value; } }
	public UIFont.SymbolStyle symbolStyle { get { return mSymbols; } set { mSymbols = value; } }
	public Color effectColor { get { return mEffectColor; } set { mEffectColor = value; } }

	// A label's scale is its font size; the font's line height makes it pixel-perfect.
	public override void MakePixelPerfect()
	{
		if (mFont != null) cachedTransform.localScale = new Vector3(mFont.size, mFont.size, 1f);
		base.MakePixelPerfect();
	}
}
