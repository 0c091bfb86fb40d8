/*
 * Declares the reward popup's attribute key and index constants, and reports its inherited
 * popupType instead of a fixed type.
 */
using UnityEngine;

public class RewardPopup : BasicPopup
{
	public const string KEY_REWARDED_ITEM = "RewardedItem";

	public const int INDEX_REWARD_ICON = 0;

	public const int INDEX_REWARD_QTY = 1;

	[SerializeField]
	private UILabel bottomMessage;

	[SerializeField]
	private Transform itemPanel;

	[SerializeField]
	private GameObject itemPrefab;

	private Definition def;

	private Configuration config;

	public RewardPopup()
	{
	}

	public override PopupType GetPopupType()
	{
		return popupType;
	}
}
