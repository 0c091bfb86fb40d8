/*
 * Popup with an optional countdown. After showing, if countDownLimit is positive, iTween counts
 * from 0 to it over that many seconds, updating the label. At the end it hides the popup and, once
 * hidden, reports Timesup.
 */
using UnityEngine;

public class LobbyPopup : BasicPopup 
{
	private const float COUNT_DOWN_LIMIT = 60.0f;
	private Definition def;
	private Configuration config;
	[SerializeField]
	protected UILabel countDownMessage;
	private float countDownLimit;
	private bool isCompleteCountDown = false;
	
	public delegate void TimesUpHandler();
	public TimesUpHandler timesupHandler;
	
	public override void FinishShow ()
	{
		base.FinishShow ();
		if(countDownLimit > 0){
			iTween.ValueTo(gameObject,iTween.Hash("from",0,"to",countDownLimit,"time",countDownLimit,"easetype",iTween.EaseType.linear,"onupdate","UpdateCountDown","oncomplete","CompleteCountDown"));
		}
	}
	
	public override void FinishHide ()
	{
		base.FinishHide ();
		if(isCompleteCountDown){
			if(responseHandler != null) responseHandler.Invoke(PopupResponse.Timesup);
		}
	}
	
	private void UpdateCountDown(float value){
		// Shows COUNT_DOWN_LIMIT minus the elapsed value, clamped at 0 and rounded to a whole
		// number, e.g. 12.6 elapsed shows "47".
		countDownMessage.text = System.Math.Max(0f, COUNT_DOWN_LIMIT - value).ToString("0");
	}
	public void CompleteCountDown(){
		Hide();
		// FinishHide reads this flag, so Timesup is reported only for a hide caused by the
		// countdown.
		isCompleteCountDown = true;
	}
}
