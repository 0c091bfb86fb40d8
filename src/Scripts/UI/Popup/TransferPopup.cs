/*
 * Converts gems to coins. SetupUI gives the TransferPackage default amounts of 1 gem for 100 coins
 * and TransferPressed as its callback. A transfer goes ahead only if the profile holds enough gems
 * and the amount is not zero; it then animates the coin display and plays the floating minus and
 * plus effects. Otherwise a message popup offers the shop. A gems request closes this popup first
 * and opens the shop only after the hide has finished.
 */
using System.Collections;
using UnityEngine;

public class TransferPopup : BasicPopup
{
	[SerializeField]
	private UILabel transferCoinEffect;

	[SerializeField]
	private UILabel transferGemEffect;

	[SerializeField]
	private CoinInfo coinInfo;

	[SerializeField]
	private TransferPackage transferPackage;

	[SerializeField]
	private Transform package;

	private Vector3 initCoinPos;

	private Vector3 initGemPos;

	private TweenPosition tweenTransferCoinPos;

	private TweenPosition tweenTransferGemPos;

	private TweenColor tweenTransferCoinColor;

	private TweenColor tweenTransferGemColor;

	private Definition def;

	private Configuration config;

	private bool moreGemsPressed;

	private int transferGemNum = 1;

	private int transferCoinsNum = 100;

	public TransferPopup()
	{
	}

	public override void SetupUI(Hashtable pAttributeHash)
	{
		// The tween components are cached here, so SetupUI has to run before TransferPressed or
		// EndCoinPosTransfer.
		tweenTransferCoinPos = transferCoinEffect.GetComponent<TweenPosition>();
		tweenTransferGemPos = transferGemEffect.GetComponent<TweenPosition>();
		tweenTransferCoinColor = transferCoinEffect.GetComponent<TweenColor>();
		tweenTransferGemColor = transferGemEffect.GetComponent<TweenColor>();
		transferPackage.SetupPackage(transferGemNum, transferCoinsNum, TransferPressed);
	}

	public override void FinishHide()
	{
		base.FinishHide();
		// The shop opens only after this popup has fully hidden, and the flag is cleared so later
		// hides don't open it again.
		if (moreGemsPressed)
		{
			Manager.PopupManager.ShowPopup(PopupType.Shop, null, null);
			moreGemsPressed = false;
		}
	}

	private void GetGemsPressed()
	{
		OnClickClose(base.gameObject);
		moreGemsPressed = true;
	}

	private void EndCoinPosTransfer()
	{
		// Starts the colour tweens, which TransferPressed resets and leaves disabled while the
		// effects move.
		tweenTransferCoinColor.Reset();
		tweenTransferCoinColor.enabled = true;
		tweenTransferGemColor.Reset();
		tweenTransferGemColor.enabled = true;
	}

	private void TransferPressed(int gemNum, int coinNum)
	{
		transferCoinsNum = coinNum;
		transferGemNum = gemNum;
		// A zero amount is refused the same way as a short balance. With 5 gems, a request for 5
		// transfers, while a request for 6 or for 0 opens the not-enough-gems message.
		if (Manager.UserProfileManager.GetSelectedProfile().Gems >= transferGemNum && transferGemNum != 0)
		{
			Manager.M3Wrapper.TransferGemToCoin(transferGemNum, transferCoinsNum);
			// The totals are read after the transfer call, so the animation targets the new
			// balances.
			coinInfo.SetupCoinAnimation(Manager.UserProfileManager.GetSelectedProfile().Gems, Manager.UserProfileManager.GetSelectedProfile().Coins);
			transferGemEffect.text = "- " + transferGemNum;
			transferCoinEffect.text = "+ " + transferCoinsNum;
			tweenTransferCoinPos.Reset();
			tweenTransferCoinPos.enabled = true;
			tweenTransferGemPos.Reset();
			tweenTransferGemPos.enabled = true;
			tweenTransferCoinColor.Reset();
			tweenTransferCoinColor.enabled = false;
			tweenTransferGemColor.Reset();
			tweenTransferGemColor.enabled = false;
			Manager.Audio.SoundControl.PlayCommonSFX(SoundControl.CommonSFX.Button02);
			return;
		}
		// The message has blank yes and no labels and a hidden close button, and only a Confirm
		// answer opens the shop in ShopPopupResponse.
		Localization localization = Localization.instance;
		Hashtable popupAttributes = new Hashtable();
		popupAttributes.Add(ATTKEY_POPUP_TITLE, localization.Get("txt_NotEnoughGemsTitle"));
		popupAttributes.Add(ATTKEY_POPUP_MSG, localization.Get("txt_NotEnoughGemsMsg"));
		popupAttributes.Add(ATTKEY_POPUP_ICON, "icon_caution");
		popupAttributes.Add(ATTKEY_POPUP_YES_BTN_LABLE, " ");
		popupAttributes.Add(ATTKEY_POPUP_NO_BTN_LABLE, " ");
		popupAttributes.Add(ATTKEY_POPUP_CLOSE_BTN_VISIBLE, "false");
		Manager.PopupManager.ShowPopup(PopupType.Message, ShopPopupResponse, popupAttributes);
	}

	private void ShopPopupResponse(PopupResponse response)
	{
		switch (response)
		{
		case PopupResponse.Confirm:
			Manager.PopupManager.ShowPopup(PopupType.Shop, null, null);
			break;
		case PopupResponse.Cancel:
			break;
		case PopupResponse.Close:
			break;
		}
	}
}
