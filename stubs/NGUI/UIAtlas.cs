// Replacement for NGUI 2.x UIAtlas: the list of named sprites (rectangles) of a texture atlas.
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	[System.Serializable]
	public class Sprite
	{
		public string name = "Unity Bug";
		public Rect outer = new Rect(0f, 0f, 1f, 1f);
	}

	[SerializeField] List<Sprite> sprites = new List<Sprite>();

	public List<Sprite> spriteList { get { return sprites; } set { sprites = value; } }

	public Sprite GetSprite(string name)
	{
		if (string.IsNullOrEmpty(name)) return null;
		foreach (Sprite s in sprites) if (s.name == name) return s;
		return null;
	}
}
