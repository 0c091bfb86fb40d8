/*
 * Speech-bubble popup that steps through a list of localized messages with a typewriter effect.
 * SetupUI replaces the base setup: it styles the bubble and arrow and stores the message list.
 * FinishShow then types message 1. Each confirm press first completes a running message, then
 * advances, and closes with Confirm after the last one. The back button is never consumed.
 */
using UnityEngine;
using System.Collections;

public class DialogPopup : BasicPopup {	
	#region Implemetation
	#region Const
	public const string				ATTKEY_POPUP_MSG_LIST	 	= 		"MessageList";
	public const string				ATTKEY_POPUP_ARROW_POINT 	= 		"ArrowPoint";
	public const string				ATTKEY_POPUP_ARROW_DIRECTION =		"ArrowDirection";
	public const string				ATTKEY_POPUP_BOSS_DIALOG 	= 		"BossDialog";
	#endregion
	
	#region Private Variables
	private Hashtable				messageHash;
	/// <summary>
	/// 1-based key into messageHash. SetupUI sets it to 1 when a message list is given.
	/// </summary>
	private uint					currentMsgIndex				 = 0;
	#endregion
	
	#region ReferenceVariables
	[SerializeField] private TypewriterEffectAdv			typeEffect;
	[SerializeField] private UISprite						arrowPoint;
	[SerializeField] private UISprite						baseSprite;
	[SerializeField] private GameObject						pauseBut;
	#endregion
	#endregion
	
	#region Methods
	public override PopupType GetPopupType(){
		return PopupType.Dialog;
	}
	
	public override void SetupUI(Hashtable pAttributeHash){
		if(pAttributeHash.ContainsKey(ATTKEY_POPUP_POS))
		{
			string[] poslist = ((string)(pAttributeHash[ATTKEY_POPUP_POS])).Split(',');
			if(poslist.Length == 2)
			{
				popupTweenerObject.transform.localPosition = new Vector3(float.Parse(poslist[0]), float.Parse(poslist[1]), -1);	
			}
		}
		if(pAttributeHash.ContainsKey(ATTKEY_POPUP_BOSS_DIALOG))
		{
			if(arrowPoint && baseSprite && message)
			{
				arrowPoint.spriteName = "gra_bubbleBOSS_arrow";
				baseSprite.spriteName = "gra_bubbleBOSS_base";
				message.color = Color.white;
			}
		}
		
		if(arrowPoint && pAttributeHash.ContainsKey(ATTKEY_POPUP_ARROW_POINT))
		{
			// The string "DISABLE" hides the arrow. Any other value is read by StringToVector3 as
			// a position.
			if((string)pAttributeHash[ATTKEY_POPUP_ARROW_POINT] == "DISABLE")
			{
				arrowPoint.enabled = false;
			}
			else
			{
				arrowPoint.enabled = true;
				arrowPoint.transform.localPosition = StringToVector3((string)pAttributeHash[ATTKEY_POPUP_ARROW_POINT], ',');
				if(pAttributeHash.ContainsKey(ATTKEY_POPUP_ARROW_DIRECTION))
				{
					arrowPoint.cachedTransform.eulerAngles = StringToVector3((string)pAttributeHash[ATTKEY_POPUP_ARROW_DIRECTION], ',');
				}
				
			}
		}
		
		// An icon forces the arrow on at a fixed spot, turned 180 degrees about Y, overriding any
		// arrow attributes applied above.
		if(icon && pAttributeHash.ContainsKey(ATTKEY_POPUP_ICON))
		{
			icon.enabled = true;
			arrowPoint.enabled = true;
			arrowPoint.cachedTransform.localPosition = new Vector3(-316, 0.5f, 0);
			arrowPoint.cachedTransform.eulerAngles = new Vector3(0, 180, 0);
		}
		// parse messages
		if(pAttributeHash.ContainsKey(ATTKEY_POPUP_MSG_LIST))
		{
			// Message keys are the decimal strings "1", "2" and so on, matching the index. The
			// values are localization keys.
			messageHash = (Hashtable)pAttributeHash[ATTKEY_POPUP_MSG_LIST];
			currentMsgIndex = 1;
		}

		typeEffect = message.gameObject.GetComponent<TypewriterEffectAdv>();
		if(typeEffect == null)
		{
			typeEffect = message.gameObject.AddComponent<TypewriterEffectAdv>();
		}
		typeEffect.enabled = false;
	}
	
	public override void FinishShow()
	{
		base.FinishShow();
		LoadMessage(currentMsgIndex);
	}
	
	/// <summary>
	/// Advances while the index is below the message count. With three messages, a press at index 3
	/// returns false and the caller closes the popup.
	/// </summary>
	public bool LoadNextMessage()
	{
		if( currentMsgIndex < messageHash.Count)
		{
			currentMsgIndex ++;
			LoadMessage(currentMsgIndex);
			return true;
		}
		return false;
	}
	
	public bool LoadPrevMessage()
	{
		if( currentMsgIndex - 1 > 0)
		{
			currentMsgIndex --;
			LoadMessage(currentMsgIndex);
			return true;
		}
		return false;
	}
	
	public void LoadMessage(uint index)
	{
		if(message && message.enabled && messageHash.ContainsKey(index.ToString()))
		{
			// Literal backslash-n sequences in the localized text become real line breaks.
			typeEffect.StartTyping(message, Localization.instance.Get((string)messageHash[index.ToString()]).Replace("\\n", "\n"));
		}
	}	
	
	public override void OnClickConfirm(GameObject go)
	{
		if(!confirmBtnGO.active || !confirmBtnGO.collider.enabled)
		{
			return;
		}
		
		if(isReady && isShowing)
		{
			
			// While the typewriter component is enabled, a press only calls ShowAll; the next
			// press advances.
			if(typeEffect.enabled)
			{
				typeEffect.ShowAll();
			}
			else if(!LoadNextMessage())
			{
				if(responseHandler != null)
				{
					responseHandler(PopupResponse.Confirm);
				}
				Manager.PopupManager.HidePopup(showTicket);	
			}
		}
	}

	public override bool HandleBackButtonDown()
	{
		return false;
	}
	
	/// <summary>
	/// Reads "x,y" as (x, y, 0) and "x,y,z" as given, so "10,20" gives (10, 20, 0). Any other count
	/// of parts yields Vector3.zero.
	/// </summary>
	private Vector3 StringToVector3(string src, char sepChar)
	{
		string[] sArray = src.Split(sepChar);
		Vector3 result = Vector3.zero;
		if(sArray.Length == 2)
		{
			result.x = float.Parse(sArray[0]);
			result.y = float.Parse(sArray[1]);
			result.z = 0;
		}
		if(sArray.Length == 3)
		{
			result.x = float.Parse(sArray[0]);
			result.y = float.Parse(sArray[1]);
			result.z = float.Parse(sArray[2]);
		}
		
		return result;
	}
	#endregion
}
