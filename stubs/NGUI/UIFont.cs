// Replacement for NGUI 2.x UIFont: a bitmap font's line height and the word wrapping of text.
using System.Text;
using UnityEngine;

public class UIFont : MonoBehaviour
{
	public enum SymbolStyle { None, Uncolored }

	[SerializeField] int mSize = 16;
	[SerializeField] int mSpacingX = 0;

	public int size { get { return mSize; } set { mSize = value; } }

	// Advance of one character in font pixels: wide (CJK) characters take the full line height.
	public int GetCharWidth(char c) { return (c >= 0x2E80 ? mSize : (mSize + 1) / 2) + mSpacingX; }

	// Breaks text into lines no wider than maxWidth (0 = unlimited), at spaces when possible,
	// keeping at most maxLineCount lines (0 = all).
	public string WrapText(string text, float maxWidth, int maxLineCount, bool encoding, SymbolStyle symbolStyle)
	{
		if (string.IsNullOrEmpty(text)) return "";
		StringBuilder sb = new StringBuilder();
		int lines = 1, width = 0, lineStart = 0, lastSpace = -1;
		foreach (char c in text)
		{
			if (c == '\n')
			{
				if (maxLineCount > 0 && lines == maxLineCount) break;
				sb.Append(c); ++lines; width = 0; lineStart = sb.Length; lastSpace = -1;
				continue;
			}
			int cw = GetCharWidth(c);
			if (maxWidth > 0f && width + cw > maxWidth && sb.Length > lineStart)
			{
				if (maxLineCount > 0 && lines == maxLineCount)
				{
					if (lastSpace > lineStart) sb.Length = lastSpace;
					break;
				}
				if (lastSpace > lineStart)
				{
					sb[lastSpace] = '\n';
					lineStart = lastSpace + 1;
				}
				else
				{
					sb.Append('\n');
					lineStart = sb.Length;
				}
				++lines; lastSpace = -1;
				width = 0;
				for (int i = lineStart; i < sb.Length; ++i) width += GetCharWidth(sb[i]);
				if (c == ' ' && sb.Length == lineStart) continue;
			}
			if (c == ' ') lastSpace = sb.Length;
			sb.Append(c);
			width += cw;
		}
		return sb.ToString();
	}
}
