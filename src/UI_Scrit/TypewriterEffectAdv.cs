/*
 * Shows a label's text one character at a time. StartTyping sets up everything Update reads: it
 * turns off encoding and symbols and wraps the text ahead of time to the label's width and line
 * limit. Because the text is already wrapped, partial text doesn't reflow while typing. Update
 * shows the next character once Time.time reaches the scheduled time and disables the component at
 * the end; ShowAll jumps straight to the full text.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
public class TypewriterEffectAdv : MonoBehaviour {

	private UILabel	 mLabel;
	private string	 mText;
	private int		 mOffset = 0;

	private float	 mLastCharDelta = 0f;

	public int charsPerSecond = 40;

	void Start() {	}
	
    public void StartTyping(UILabel pLabel, string pText) {
        mLabel = pLabel;
        mOffset = 0;
		mLastCharDelta = 0f;

		mLabel.supportEncoding = false;
		mLabel.symbolStyle	 = UIFont.SymbolStyle.None;

		// The line width is divided by the x scale because WrapText works in unscaled font units.
		mText = mLabel.font.WrapText(pText, mLabel.lineWidth / mLabel.cachedTransform.localScale.x, mLabel.maxLineCount, false, UIFont.SymbolStyle.None);
        
		enabled = true;
	}
    public void ShowAll() {
		mOffset = mText.Length;
		mLabel.text = mText;
		enabled = false;
	}

	void Update() {
		if (!enabled)
			return;

		if (mOffset < mText.Length) {
			if (mLastCharDelta <= Time.time) {
				// The clamp keeps the rate at 1 or more, so the division below can't divide by
				// zero.
				charsPerSecond = Mathf.Max(1, charsPerSecond);

				// Remaining time until next character gets shown
				float delay = 1f / charsPerSecond;

				// Automatically delay after these characters
				char c = mText[mOffset];

				// Example: at 40 characters per second the delay is 0.025 s, or 0.1 s after '.',
				// '\n', '!' or '?'. The longer delay comes after the punctuation is shown.
				if (c == '.' || c == '\n' || c == '!' || c == '?')
					delay *= 4f;

				mLastCharDelta = Time.time + delay;
				mLabel.text = mText.Substring(0, ++mOffset);
			}
		} else {
			enabled = false;
		}
	}
}
