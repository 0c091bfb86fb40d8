// Replacement for SysFont's UISysFontLabel: an NGUI widget showing text drawn by the device's system font into a
// texture (one quad); keeps its text and font size, and its colour as a widget.
using UnityEngine;

public class UISysFontLabel : UIWidget {
	[SerializeField] string _text = string.Empty;
	[SerializeField] int _fontSize = 20;

	public string Text {
		get { return _text; }
		set { if (value == null) value = string.Empty; if (_text != value) { _text = value; mChanged = true; } }
	}

	public int FontSize {
		get { return _fontSize; }
		set { if (_fontSize != value) { _fontSize = value; mChanged = true; } }
	}

	public override void OnFill(BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols) {
		verts.Add(new Vector3(1f, 0f, 0f));
		verts.Add(new Vector3(1f, -1f, 0f));
		verts.Add(new Vector3(0f, -1f, 0f));
		verts.Add(new Vector3(0f, 0f, 0f));
		uvs.Add(new Vector2(1f, 1f));
		uvs.Add(new Vector2(1f, 0f));
		uvs.Add(new Vector2(0f, 0f));
		uvs.Add(new Vector2(0f, 1f));
		for (int i = 0; i < 4; ++i) cols.Add(color);
	}
}
