/*
 * Shows an item's icon, the sprite named by the item key, until EndBuff destroys the object.
 */
using UnityEngine;

public class ItemEffect : MonoBehaviour {

	[SerializeField]
	private UISprite icon;

	//============================================
	public void SetupEffect(string itemKey) {

		icon.spriteName = itemKey;
	}

	//============================================
	public void EndBuff() {

		Destroy(gameObject);
	}
}
