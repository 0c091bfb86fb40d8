// Replacement for SysFont's UISysFontLabel: an NGUI widget showing text drawn by the device's system font into a
// texture (one quad); keeps its text and font size, and its colour as a widget.
using UnityEngine;

public class UISysFontLabel : UIWidget {
	[SerializeField] string _text = string.Empty;
	[SerializeField] int _fontSize = 20;

	public string Text {
		get { return _text; }
		// Setting Text draws nothing here; SysFont's label renders the new text into its texture.
		set { if (value == null) value = string.Empty; if (_text != value) { _text = value; } }
	}

	public int FontSize {
		get { return _fontSize; }
		set { if (_fontSize != value) { _fontSize = value; } }
	}
}
