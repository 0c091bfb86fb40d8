/*
 * Base popup that is configured from a Hashtable of string keys, animated in and out with a scale
 * tween, and answers button presses through a PopupHandler callback. The expected order is
 * SetupPopUp, which runs SetupUI, and then Show. When the tween ends, OnShowAnimationEnd reports
 * to Manager.PopupManager, and FinishShow makes the popup clickable. A confirm, cancel, close or
 * back press sends its response to the handler and asks PopupManager to hide the popup by its
 * showTicket. Hide runs the shrink tween and reports its end the same way, and FinishHide notifies
 * the handler and destroys the object. In this class, isReady and isShowing together gate every
 * input handler.
 */
using UnityEngine;
using System;
using System.Collections;

public class BasicPopup : MonoBehaviour
{	
	#region Implementation

	#region Const
	/// <summary>
	/// Keys read from the attribute Hashtable. Position and scale values are strings of the form
	/// "x,y", and visibility values are strings that bool.Parse accepts. The handler entry is a
	/// PopupHandler and the ticket entry is a boxed int.
	/// </summary>
	public const string			ATTKEY_POPUP_TYPE			= 		"PopupType";
	public const string			ATTKEY_POPUP_SHOW_TICKET 	= 		"PopupShowTicket";
	public const string			ATTKEY_POPUP_HANDLER		=		"PopupHandler";
	
	public const string			ATTKEY_POPUP_POS			= 		"PopupPosition";
	public const string			ATTKEY_POPUP_ICON			= 		"PopupIcon";
	public const string			ATTKEY_POPUP_ICON_POS		=		"PopupIconPosition";
	
	public const string			ATTKEY_POPUP_TITLE			= 		"Title";
	public const string			ATTKEY_POPUP_SUBTITLE		= 		"SubTitle";
	public const string			ATTKEY_POPUP_TITLE_POS		= 		"TitlePosition";
	public const string			ATTKEY_POPUP_TITLE_SCALE	= 		"TitleScale";
	public const string			ATTKEY_POPUP_TITLE_VISIBLE	=		"TitleVisible";
	
	public const string			ATTKEY_POPUP_MSG			= 		"Message";
	public const string			ATTKEY_POPUP_MSG_VISIBLE	=		"MessageVisible";
	public const string			ATTKEY_POPUP_MSG_POS		=  		"MessagePosition";
	public const string			ATTKEY_POPUP_MSG_SCALE		=  		"MessageScale";
	public const string			ATTKEY_POPUP_MSG_WIDTH		=		"MessageLineWidth";
	public const string			ATTKEY_POPUP_MSG_PIVOT		=		"MessagePivot";
	
	public const string			ATTKEY_POPUP_YES_BTN_LABLE	= 		"ConfirmButtonLabel";
	public const string			ATTKEY_POPUP_YES_BTN_VISIBLE =		"ConfirmButtonVisible";
	public const string			ATTKEY_POPUP_YES_BTN_POS	=		"ConfirmButtonPosition";
	public const string			ATTKEY_POPUP_NO_BTN_LABLE	= 		"CancelButtonLabel";
	public const string			ATTKEY_POPUP_NO_BTN_VISIBLE	=		"CancelButtonVisible";
	public const string			ATTKEY_POPUP_NO_BTN_POS		=		"CancelButtonPosition";
	
	public const string			ATTKEY_POPUP_CLOSE_BTN_VISIBLE =		"CloseButtonVisible";
	public const string			ATTKEY_POPUP_CLOSE_BTN_POS	=		"CloseButtonPosition";
	#endregion
	
	/// <summary>
	/// Receives Confirm, Cancel and Close from button presses, Cancel from the back button, and
	/// FinishShow and FinishHide when the animations complete.
	/// </summary>
	public delegate void PopupHandler(PopupResponse response);
	#endregion	
	
	#region Editor Attributes
	/// <summary>
	/// Set in the inspector. Subclasses may return a fixed type from GetPopupType instead.
	/// </summary>
	[SerializeField] protected	PopupType				popupType;
	#endregion
	
	#region Public Variables
	/// <summary>
	/// Identifies this popup to Manager.PopupManager.HidePopup. SetupPopUp takes it from the
	/// attribute hash.
	/// </summary>
	public						int						showTicket;
	public 						PopupHandler			responseHandler				 = null;
	#endregion	
	
	#region Protected Variables
	protected					bool					skipAnimation				 = false;
	/// <summary>
	/// True only while the popup accepts input. SetupPopUp and FinishShow set it, and the start of
	/// Show and Hide clears it, so presses during either tween are ignored.
	/// </summary>
	protected 					bool					isReady						 = false;
	/// <summary>
	/// Set when Show starts and cleared only in FinishHide, so it stays true through the hide
	/// tween. During that tween, isReady is what blocks input.
	/// </summary>
	protected 					bool					isShowing					 = false;
	
	/// <summary>
	/// Root that the popup position attribute moves and that the show and hide scale tweens are
	/// added to. When it is null, Show and Hide skip animation and report their end at once.
	/// </summary>
	[SerializeField] protected	GameObject				popupTweenerObject;	
	[SerializeField] protected	UISprite				screenPlane;
	[SerializeField] protected	UISprite				icon		    			 = null;
	[SerializeField] protected	UILabel					title						 = null;
	[SerializeField] protected	UILabel					message 					 = null;
	[SerializeField] protected	UILabel					confirmButtonLabel			 = null;	
	[SerializeField] protected	UILabel					cancelButtonLabel			 = null;
	
	[SerializeField] protected	GameObject				confirmBtnGO;
	[SerializeField] protected	GameObject				cancelBtnGO;	
	[SerializeField] protected	GameObject				closeBtnGO;
	
	#endregion		
	
	#region	Properties	
	public bool SkipAnimation
	{
		set 
		{
			skipAnimation = value;			
		}
		get 
		{
			return skipAnimation;
		}
	}
	
	public bool IsReady
	{
		set 
		{
			isReady = value;			
		}
		get 
		{
			return isReady;
		}
	}
	
	#endregion
	
	#region Methods
	//-----------------------------------------------//
	//						API						 //
	//-----------------------------------------------//	
	public virtual PopupType GetPopupType()
	{
		return popupType;
	}
	
	/// <summary>
	/// Subscribes the click callbacks to whichever button objects are assigned. OnDisable removes
	/// the same subscriptions, so enabling the popup repeatedly does not stack handlers.
	/// </summary>
	protected virtual void OnEnable()
	{
		if(confirmBtnGO)
		{
			UIEventListener.Get(confirmBtnGO).onClick += OnClickConfirm;
		}
		
		if(cancelBtnGO)
		{
			UIEventListener.Get(cancelBtnGO).onClick += OnClickCancel;
		}
		
		if(closeBtnGO)
		{
			UIEventListener.Get(closeBtnGO).onClick += OnClickClose;	
		}	
	}
	
	protected virtual void OnDisable()
	{
		if(confirmBtnGO)
		{
			UIEventListener.Get(confirmBtnGO).onClick -= OnClickConfirm;
		}
		
		if(cancelBtnGO)
		{
			UIEventListener.Get(cancelBtnGO).onClick -= OnClickCancel;
		}
		
		if(closeBtnGO)
		{
			UIEventListener.Get(closeBtnGO).onClick -= OnClickClose;
		}
	}	
	
	/// <summary>
	/// A null hash leaves the popup unconfigured and not ready. Otherwise the hash must hold an int
	/// under the ticket key, because unboxing a missing entry throws. The handler entry is
	/// optional, and when it is absent responseHandler is left unchanged.
	/// </summary>
	public virtual void SetupPopUp(Hashtable pAttributeHash)
	{
		if(pAttributeHash != null)
		{
			if(pAttributeHash.ContainsKey(ATTKEY_POPUP_HANDLER))
			{
				responseHandler = (PopupHandler)pAttributeHash[ATTKEY_POPUP_HANDLER];	
			}
			
			showTicket = (int)pAttributeHash[ATTKEY_POPUP_SHOW_TICKET];	
			SetupUI(pAttributeHash);
			// Marked ready only after SetupUI returns, so an exception while parsing attributes
			// leaves the popup not ready.
			isReady = true;
		}	
	}	
	
	/// <summary>
	/// Applies each optional attribute to the widgets that are assigned, and a widget left null in
	/// the inspector skips its block. Coordinate pairs that do not split into exactly two parts are
	/// ignored, while non-numeric parts make float.Parse throw. For example, "120,-40" under
	/// PopupPosition moves the tweener object to (120, -40, -1).
	/// </summary>
	public virtual void SetupUI(Hashtable pAttributeHash)
	{
		if(pAttributeHash.ContainsKey(ATTKEY_POPUP_POS))
		{
			string[] poslist = ((string)(pAttributeHash[ATTKEY_POPUP_POS])).Split(',');
			if(poslist.Length == 2)
			{
				popupTweenerObject.transform.localPosition = new Vector3(float.Parse(poslist[0]), float.Parse(poslist[1]), -1);	
			}
		}		
		
		// The icon is shown only when a sprite name is given, and otherwise it is disabled. The
		// icon position is read only together with a sprite name.
		if(icon)
		{
			if(pAttributeHash.ContainsKey(ATTKEY_POPUP_ICON))
			{
				icon.spriteName = (string)pAttributeHash[ATTKEY_POPUP_ICON];
				icon.MakePixelPerfect();
				
				if(pAttributeHash.ContainsKey(ATTKEY_POPUP_ICON_POS))
				{
					string[] poslist = ((string)(pAttributeHash[ATTKEY_POPUP_ICON_POS])).Split(',');
					if(poslist.Length == 2)
					{
						icon.cachedTransform.localPosition = new Vector3(float.Parse(poslist[0]), float.Parse(poslist[1]), -1);	
					}
				}
			}
			else
			{
				icon.enabled = false;
			}
		}
		
		// parse messages
		if(title)
		{
			// The title is visible unless the hash says otherwise. Its text, position and scale
			// are applied only when it is visible and a title string is supplied; otherwise the
			// prefab's existing text stays.
			if(pAttributeHash.ContainsKey(ATTKEY_POPUP_TITLE_VISIBLE))
			{
				title.enabled = bool.Parse((string)pAttributeHash[ATTKEY_POPUP_TITLE_VISIBLE]);				
			}
			else
			{
				title.enabled = true;	
			}
		
			if(title.enabled && pAttributeHash.ContainsKey(ATTKEY_POPUP_TITLE))
			{
				title.text = (string)pAttributeHash[ATTKEY_POPUP_TITLE];				
			
				if(pAttributeHash.ContainsKey(ATTKEY_POPUP_TITLE_POS))
				{
					string[] poslist = ((string)(pAttributeHash[ATTKEY_POPUP_TITLE_POS])).Split(',');
					if(poslist.Length == 2)
					{
						title.cachedTransform.localPosition = new Vector3(float.Parse(poslist[0]), float.Parse(poslist[1]), -1);	
					}
				}
				
				if(pAttributeHash.ContainsKey(ATTKEY_POPUP_TITLE_SCALE))
				{
					string[] scalelist = ((string)(pAttributeHash[ATTKEY_POPUP_TITLE_SCALE])).Split(',');
					if(scalelist.Length == 2)
					{
						title.cachedTransform.localScale = new Vector3(float.Parse(scalelist[0]), float.Parse(scalelist[1]), -1);	
					}				
				}
			}			
		}
		
		if(message)
		{
			// Same visibility rule as the title. The message also accepts a line width parsed with
			// int.Parse, and a pivot name matched to UIWidget.Pivot without regard to case, such
			// as "left" for Left.
			if(pAttributeHash.ContainsKey(ATTKEY_POPUP_MSG_VISIBLE))
			{
				message.enabled = bool.Parse((string)pAttributeHash[ATTKEY_POPUP_MSG_VISIBLE]);				
			}
			else
			{
				message.enabled = true;
			}
			
			if(message.enabled && pAttributeHash.ContainsKey(ATTKEY_POPUP_MSG))
			{
				message.text = (string)pAttributeHash[ATTKEY_POPUP_MSG];				
			
				if(pAttributeHash.ContainsKey(ATTKEY_POPUP_MSG_POS))
				{
					string[] poslist = ((string)(pAttributeHash[ATTKEY_POPUP_MSG_POS])).Split(',');
					if(poslist.Length == 2)
					{
						message.cachedTransform.localPosition = new Vector3(float.Parse(poslist[0]), float.Parse(poslist[1]), -1);
					}
				}
				
				if(pAttributeHash.ContainsKey(ATTKEY_POPUP_MSG_SCALE))
				{
					string[] scalelist = ((string)(pAttributeHash[ATTKEY_POPUP_MSG_SCALE])).Split(',');
					if(scalelist.Length == 2)
					{
						message.cachedTransform.localScale = new Vector3(float.Parse(scalelist[0]), float.Parse(scalelist[1]), -1);
					}
				}
				
				if(pAttributeHash.ContainsKey(ATTKEY_POPUP_MSG_WIDTH))
				{
					int lineWidth = int.Parse((string)pAttributeHash[ATTKEY_POPUP_MSG_WIDTH]);
					message.lineWidth = lineWidth;					
				}
				
				if(pAttributeHash.ContainsKey(ATTKEY_POPUP_MSG_PIVOT))
				{
					UIWidget.Pivot pivot = (UIWidget.Pivot)Enum.Parse(typeof(UIWidget.Pivot), (string)pAttributeHash[ATTKEY_POPUP_MSG_PIVOT], true);
					message.pivot = pivot;					
				}
			}
		}
		
		// parse buttons
		if(confirmBtnGO)
		{
			// Each button is active unless its visibility attribute parses to false. Its label and
			// position are applied only while it is active.
			if(pAttributeHash.ContainsKey(ATTKEY_POPUP_YES_BTN_VISIBLE))
			{

				confirmBtnGO.SetActive(bool.Parse((string)pAttributeHash[ATTKEY_POPUP_YES_BTN_VISIBLE]));
			}
			else
			{

				confirmBtnGO.SetActive(true);
			}
				
			if(confirmBtnGO.gameObject.active)
			{
				// A supplied label string is written both as the UIEnhancedLocalize text key and
				// as the displayed text, so the label needs that component; GetComponent returns
				// null otherwise and the assignment throws. Without a label attribute, the text
				// falls back to the localized "txt_Yes" entry.
				if(confirmButtonLabel && pAttributeHash.ContainsKey(ATTKEY_POPUP_YES_BTN_LABLE))
				{
					confirmButtonLabel.GetComponent<UIEnhancedLocalize>().textKey = (string)pAttributeHash[ATTKEY_POPUP_YES_BTN_LABLE];
					confirmButtonLabel.text = (string)pAttributeHash[ATTKEY_POPUP_YES_BTN_LABLE];
				}
				else if(confirmButtonLabel)
				{
					confirmButtonLabel.text = Localization.instance.Get("txt_Yes");
				}
				
				if(pAttributeHash.ContainsKey(ATTKEY_POPUP_YES_BTN_POS))
				{
					string[] poslist = ((string)(pAttributeHash[ATTKEY_POPUP_YES_BTN_POS])).Split(',');
					if(poslist.Length == 2)
					{
						confirmBtnGO.transform.localPosition = new Vector3(float.Parse(poslist[0]), float.Parse(poslist[1]), -1);	
					}
				}
			}	
		}
		
		if(cancelBtnGO)
		{
			if(pAttributeHash.ContainsKey(ATTKEY_POPUP_NO_BTN_VISIBLE))
			{
				cancelBtnGO.SetActive(bool.Parse((string)pAttributeHash[ATTKEY_POPUP_NO_BTN_VISIBLE]));
			}
			else
			{
				cancelBtnGO.SetActive(true);
			}
				
			if(cancelBtnGO.gameObject.active)
			{
				// Mirrors the confirm button, with "txt_No" as the default text.
				if(cancelButtonLabel && pAttributeHash.ContainsKey(ATTKEY_POPUP_NO_BTN_LABLE))
				{
					cancelButtonLabel.GetComponent<UIEnhancedLocalize>().textKey = (string)pAttributeHash[ATTKEY_POPUP_NO_BTN_LABLE];
					cancelButtonLabel.text = (string)pAttributeHash[ATTKEY_POPUP_NO_BTN_LABLE];
				}
				else if(cancelButtonLabel)
				{
					cancelButtonLabel.text = Localization.instance.Get("txt_No");
				}
				
				if(pAttributeHash.ContainsKey(ATTKEY_POPUP_NO_BTN_POS))
				{
					string[] poslist = ((string)(pAttributeHash[ATTKEY_POPUP_NO_BTN_POS])).Split(',');
					if(poslist.Length == 2)
					{
						cancelBtnGO.transform.localPosition = new Vector3(float.Parse(poslist[0]), float.Parse(poslist[1]), -1);	
					}
				}
			}
		}
		
		// The close button has no label, only visibility and position.
		if(closeBtnGO)
		{
			if(pAttributeHash.ContainsKey(ATTKEY_POPUP_CLOSE_BTN_VISIBLE))
			{
				closeBtnGO.SetActive(bool.Parse((string)pAttributeHash[ATTKEY_POPUP_CLOSE_BTN_VISIBLE]));
			}
			else
			{
				closeBtnGO.SetActive(true);
			}
				
			if(closeBtnGO.gameObject.active)
			{
				if(pAttributeHash.ContainsKey(ATTKEY_POPUP_CLOSE_BTN_POS))
				{
					string[] poslist = ((string)(pAttributeHash[ATTKEY_POPUP_CLOSE_BTN_POS])).Split(',');
					if(poslist.Length == 2)
					{
						closeBtnGO.transform.localPosition = new Vector3(float.Parse(poslist[0]), float.Parse(poslist[1]), -1);	
					}
				}
			}
		}
	}
		
	/// <summary>
	/// Makes the panel and background plane visible, then clears isReady so no press is handled
	/// until FinishShow. The tween is built disabled and only starts here, after Reset.
	/// </summary>
	public virtual void Show()
	{
		GetComponent<UIPanel>().enabled = true;
		if(screenPlane)
		{
			screenPlane.enabled = true;
			screenPlane.gameObject.active = true;
		}
		
		isShowing = true;
		isReady = false;
			
		UITweener anim = null;
		if(popupTweenerObject)
		{
			anim = GetShowAnimation(popupTweenerObject);
			anim.eventReceiver = this.gameObject;
			// The callback is named by string and sent to this game object, so renaming
			// OnShowAnimationEnd silently stops the show sequence from completing.
			anim.callWhenFinished = "OnShowAnimationEnd";
			anim.Reset();
			anim.enabled = true;
		}
		else
		{
			OnShowAnimationEnd();
		}
	}
	
	/// <summary>
	/// Disables the plane's sprite immediately but leaves the plane's game object and the panel
	/// active until FinishHide, so the popup stays drawn while it shrinks.
	/// </summary>
	public virtual void Hide()
	{
		if(screenPlane)
		{
			screenPlane.enabled = false;
		}
		isReady = false;
		
		UITweener anim = null;
		if(popupTweenerObject)
		{
			anim = GetHideAnimation(popupTweenerObject);
			anim.eventReceiver = this.gameObject;
			anim.callWhenFinished = "OnHideAnimationEnd";
			anim.Reset();
			anim.enabled = true;
		}
		else
		{
			OnHideAnimationEnd();
		}
	}
	
	/// <summary>
	/// Reports the finished show tween to PopupManager. FinishShow is the step that sets isReady
	/// and makes the popup interactive.
	/// </summary>
	public virtual void OnShowAnimationEnd()
	{
		Manager.PopupManager.OnPopupShowFinished(this);
	}
	
	public virtual void OnHideAnimationEnd()
	{
		Manager.PopupManager.OnPopupHideFinished(this);
	}
	
	public virtual void FinishShow()
	{
		if(screenPlane)
		{
			screenPlane.enabled = true;
		}
		isReady = true;
			
		if(responseHandler != null)
		{
			responseHandler(PopupResponse.FinishShow);
		}
	}
	
	/// <summary>
	/// Final teardown: hides the panel and plane, and notifies the handler with FinishHide while
	/// the object still exists. It then destroys the popup's game object, so the instance must not
	/// be used afterwards.
	/// </summary>
	public virtual void FinishHide()
	{
		if(GetComponent<UIPanel>() != null)
		{
			GetComponent<UIPanel>().enabled = false;
		}
		
		if(screenPlane)
		{
			screenPlane.gameObject.active = false;
		}
		
		isShowing = false;
		
		if(responseHandler != null)
		{
			responseHandler(PopupResponse.FinishHide);
		}
		
		Destroy(this.gameObject);
	}
	
	/// <summary>
	/// Ignores presses when the confirm button is inactive or its collider is disabled, and when
	/// the popup is not both ready and showing. The handler hears Confirm before HidePopup is
	/// requested.
	/// </summary>
	public virtual void OnClickConfirm(GameObject go)
	{
		if(!confirmBtnGO.active || !confirmBtnGO.collider.enabled)
		{
			return;
		}
		
		if(isReady && isShowing)
		{
			if(responseHandler != null)
			{
				responseHandler(PopupResponse.Confirm);
			}
			Manager.PopupManager.HidePopup(showTicket);	
		}
	}
	
	/// <summary>
	/// Same guards as OnClickConfirm, reporting Cancel.
	/// </summary>
	public virtual void OnClickCancel(GameObject go)
	{
		if(!cancelBtnGO.active || !cancelBtnGO.collider.enabled)
		{
			return;
		}
		
		if(isReady && isShowing)
		{
			if(responseHandler != null)
			{
				responseHandler(PopupResponse.Cancel);
			}
			Manager.PopupManager.HidePopup(showTicket);	
		}
	}
	
	/// <summary>
	/// Same guards as OnClickConfirm, reporting Close.
	/// </summary>
	public virtual void OnClickClose(GameObject go)
	{
		if(!closeBtnGO.active || !closeBtnGO.collider.enabled)
		{
			return;
		}
		
		if(isReady && isShowing)
		{
			if(responseHandler != null)
			{
				responseHandler(PopupResponse.Close);
			}
			Manager.PopupManager.HidePopup(showTicket);	
		}
	}
	
	/// <summary>
	/// Passes any UITweener already on the object to Radical.RemoveComponent, then adds a fresh
	/// TweenScale that grows from 0.01 to 1 in 0.3 s. With the tween's linear curve from 0 to 1,
	/// the extra key lifts the curve to 1.1 at 80 percent of the time. So at about 0.24 s the scale
	/// is 0.01 + 1.1 × 0.99 ≈ 1.1 before settling at 1.
	/// </summary>
	public virtual UITweener GetShowAnimation(GameObject pGameObject)
	{
		if(pGameObject.GetComponent<UITweener>() != null)
		{
			Radical.RemoveComponent(pGameObject, typeof(UITweener));
		}
			
		TweenScale anim =  popupTweenerObject.AddComponent<TweenScale>();
		// Disabled so it does not run before Show or Hide calls Reset and enables it.
		anim.enabled = false;
		
		anim.method = UITweener.Method.Linear;
		anim.style = UITweener.Style.Once;
		anim.animationCurve.AddKey(new Keyframe(0.8f, 1.1f));
		anim.from = Vector3.one * 0.01f;
		anim.to = Vector3.one;
		anim.duration = 0.3f;
		return anim;
	}
	
	/// <summary>
	/// The reverse tween, from 1 down to 0.01 in 0.3 s. The key at 20 percent with value -0.1 makes
	/// the scale swell first: at about 0.06 s it is 1 + 0.1 × 0.99 ≈ 1.1, and then it shrinks.
	/// </summary>
	public virtual UITweener GetHideAnimation(GameObject pGameObject)
	{
		if(pGameObject.GetComponent<UITweener>() != null)
		{
			Radical.RemoveComponent(pGameObject, typeof(UITweener));
		}
			
		TweenScale anim =  popupTweenerObject.AddComponent<TweenScale>();
		anim.enabled = false;
		
		anim.method = UITweener.Method.Linear;
		anim.style = UITweener.Style.Once;
		anim.animationCurve.AddKey(new Keyframe(0.2f, -0.1f));
		anim.from = Vector3.one;
		anim.to = Vector3.one * 0.01f;
		anim.duration = 0.3f;
		return anim;
	}
	
	/// <summary>
	/// Treats the back button as Cancel without checking the cancel button's state. Returns true
	/// when the press was handled, and false when the popup is not both ready and showing.
	/// </summary>
	public virtual bool HandleBackButtonDown()
	{
		if(isReady && isShowing)
		{
			if(responseHandler != null)
			{
				responseHandler(PopupResponse.Cancel);
			}
			Manager.PopupManager.HidePopup(showTicket);	
			
			return true;
		}
		
		return false;
	}
	#endregion
}
