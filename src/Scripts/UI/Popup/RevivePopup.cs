/*
 * Fills the revive prompt from its attribute Hashtable with button labels, the picked coin count,
 * the revive potion quantity, a subtitle and a centred row of picked item icons, then marks the
 * popup ready for input.
 */
using RandomUtils;
using System.Collections;
using UnityEngine;

public class RevivePopup : BasicPopup
{
	[SerializeField]
	private UILabel coinNum;

	[SerializeField]
	private UILabel gemNum;

	[SerializeField]
	private Transform itemPanel;

	[SerializeField]
	private UISprite iconPrefab;

	[SerializeField]
	private UILabel subTitle;

	private Definition def;

	private Configuration config;

	private int iconScale = 56;

	public RevivePopup()
	{
	}

	public override void SetupUI(Hashtable pAttributeHash)
	{
		base.SetupUI(pAttributeHash);
		// A yes label also turns on the cancel button with a blank label, which a no label below
		// then replaces. The close button is hidden in every case.
		if (pAttributeHash.ContainsKey(ATTKEY_POPUP_YES_BTN_LABLE))
		{
			confirmButtonLabel.text = (string)pAttributeHash[ATTKEY_POPUP_YES_BTN_LABLE];
			cancelBtnGO.gameObject.active = true;
			cancelButtonLabel.text = " ";
		}
		closeBtnGO.gameObject.SetActiveRecursively(false);
		if (pAttributeHash.ContainsKey(ATTKEY_POPUP_NO_BTN_LABLE))
		{
			cancelBtnGO.gameObject.active = true;
			cancelButtonLabel.text = (string)pAttributeHash[ATTKEY_POPUP_NO_BTN_LABLE];
		}
		if (pAttributeHash.ContainsKey("PickedCoinNum"))
		{
			// The coin value is cast to string, so it has to be stored as a string.
			coinNum.text = " x " + (string)pAttributeHash["PickedCoinNum"];
		}
		if (pAttributeHash.ContainsKey(ATTKEY_POPUP_SUBTITLE))
		{
			subTitle.text = (string)pAttributeHash[ATTKEY_POPUP_SUBTITLE];
		}
		if (pAttributeHash.ContainsKey("revivePotionQty"))
		{
			gemNum.text = " x " + pAttributeHash["revivePotionQty"];
		}
		if (pAttributeHash.ContainsKey("PickedItemIcons"))
		{
			string[] itemIcons = ((string)pAttributeHash["PickedItemIcons"]).Split(',');
			// Icons sit 64 units apart, centred on zero, so three icons land at -64, 0 and 64.
			int iconX = -32 * (itemIcons.Length - 1);
			for (int i = 0; i < itemIcons.Length; i++)
			{
				UISprite icon = (UISprite)UnityEngine.Object.Instantiate(iconPrefab);
				icon.spriteName = itemIcons[i];
				icon.MakePixelPerfect();
				Transform iconTransform = icon.transform;
				iconTransform.parent = itemPanel;
				// The width is forced to 56 and the height is scaled by the same factor, which
				// keeps the pixel-perfect aspect ratio: 112 by 80 becomes 56 by 40.
				iconTransform.localScale = new Vector3(iconScale, iconTransform.localScale.y * ((float)iconScale / iconTransform.localScale.x), 1f);
				iconTransform.localPosition = new Vector3(iconX, 0f, 1f);
				iconX += 64;
			}
		}
		isReady = true;
	}
}
