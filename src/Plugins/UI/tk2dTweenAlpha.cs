/*
 * A UITweener that fades the attached tk2d sprite's alpha between from and to, keeping its RGB.
 */
using UnityEngine;

[RequireComponent(typeof(tk2dBaseSprite))]
public class tk2dTweenAlpha : UITweener {
	public float from;
	public float to = 1.0f;
	
	tk2dBaseSprite _sprite;
	/// <summary>
	/// The sprite is fetched on first use and cached.
	/// </summary>
	tk2dBaseSprite Sprite { get { if (_sprite == null) _sprite = GetComponent<tk2dBaseSprite>(); return _sprite; } }
	
	float alpha { 
		get {
			return Sprite.color.a;
		}
		set {
			Sprite.color = new Color(Sprite.color.r, Sprite.color.g, Sprite.color.b, value);
		}
	}
	
	protected override void OnUpdate(float factor, bool isFinished) { alpha = Mathf.Lerp(from, to, factor); }
	
        /// <summary>
        /// Tween the value.
        /// </summary>

        static public tk2dTweenAlpha Begin (GameObject go, float duration, float alpha)
        {
		tk2dTweenAlpha comp = UITweener.Begin<tk2dTweenAlpha>(go, duration);
		// The tween starts from the sprite's current alpha; for example, at 0.4 with a target of
		// 1, factor 0.5 gives 0.7.
		comp.from = comp.alpha;
		comp.to = alpha;
		return comp;
        }
}
