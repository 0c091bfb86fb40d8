/*
 * Positions tutorial hint widgets (a tap or slide marker, an arrow and an image) from string
 * attributes passed in a Hashtable, and destroys the popup object when it finishes hiding. SetupUI
 * checks each assigned widget in turn. If the widget's key is present, the widget is placed
 * through UIFollowTargetFromString and its child sprite or tween is adjusted. If the key is
 * absent, the widget is deactivated. Placement strings either attach the widget to a scene unit or
 * UI object through UIFollowTarget, or set a local position once.
 */
using System;
using System.Collections;
using UnityEngine;

public class HintsPopup : BasicPopup
{
	public const string ATTKEY_TAP_POINT = "tapPoint";
	public const string ATTKEY_SLIDE_POINT = "slidePoint";
	public const string ATTKEY_ARROW_POINT = "arrowPoint";
	public const string ATTKEY_IMAGE_POINT = "imagePoint";
	public const string ATTKEY_IMAGE = "image";
	public const string ATTKEY_DIRECTION = "direction";
	public const string ATTKEY_OFFSET = "offset";
	public const string ATTKEY_DISABLE_TOUCH = "disableTouch";
	
	public Collider touchCollider;
	public GameObject tapPoint;
	public GameObject arrowPoint;
	public GameObject image;
	
	
	#region implemented abstract members of BasicPopup
	public override void SetupUI (Hashtable pAttributeHash)
	{
		if(touchCollider){
			// The collider is enabled only when the disableTouch key is present, whatever its
			// value, and is turned off when the key is absent.
			if(pAttributeHash.ContainsKey(ATTKEY_DISABLE_TOUCH))
			{
				touchCollider.enabled = true;
			}
			else{
				touchCollider.enabled = false;
			}
		}
		if(tapPoint){
			// tapPoint is checked first, so when both keys are present the slidePoint key is
			// ignored.
			if(pAttributeHash.ContainsKey(ATTKEY_TAP_POINT)){
				UIFollowTargetFromString(tapPoint,(string)pAttributeHash[ATTKEY_TAP_POINT],',');
				TweenRotation tr = tapPoint.GetComponentInChildren<TweenRotation>();
				// The tween's transform has its rotation and offset reset before the tween is
				// enabled, so every setup starts from the same pose.
				tr.cachedTransform.eulerAngles = new Vector3(0,0,0);
				tr.cachedTransform.localPosition = new Vector3(-73,75,0);
				tr.enabled = true;
			}else if(pAttributeHash.ContainsKey(ATTKEY_SLIDE_POINT)){
				UIFollowTargetFromString(tapPoint,(string)pAttributeHash[ATTKEY_SLIDE_POINT],',');
				TweenPosition tp = tapPoint.GetComponentInChildren<TweenPosition>();
				// The slide variant turns the same marker 90 degrees about z before starting the
				// position tween.
				tp.cachedTransform.eulerAngles = new Vector3(0,0,90);
				tp.cachedTransform.localPosition = new Vector3(-73,75,0);
				tp.enabled = true;
			}else{
				tapPoint.SetActive(false);
			}
		}

		if(arrowPoint){
			if(pAttributeHash.ContainsKey(ATTKEY_ARROW_POINT)){
				UIFollowTargetFromString(arrowPoint,(string)pAttributeHash[ATTKEY_ARROW_POINT],',');
				UISprite arrow =arrowPoint.GetComponentInChildren<UISprite>();
				arrow.cachedTransform.localPosition = Vector3.zero;
				// The offset and direction keys are shared with the image below, so the arrow and
				// the image get the same offset and world z rotation, e.g. direction "90" gives
				// (0,0,90).
				if(pAttributeHash.ContainsKey(ATTKEY_OFFSET)){
					arrow.cachedTransform.localPosition = StringToVector3((string)pAttributeHash[ATTKEY_OFFSET],',');
				}
				if(pAttributeHash.ContainsKey(ATTKEY_DIRECTION)){
					float direction = float.Parse((string)pAttributeHash[ATTKEY_DIRECTION]);
					arrow.cachedTransform.eulerAngles = new Vector3(0,0,direction);
				}

			}else{
				arrowPoint.SetActive(false);
			}
		}

		if(image){
			if(pAttributeHash.ContainsKey(ATTKEY_IMAGE_POINT)){
				UIFollowTargetFromString(image,(string)pAttributeHash[ATTKEY_IMAGE_POINT],',');
				UISprite s = image.GetComponentInChildren<UISprite>();
				// Without the image key the sprite keeps whatever sprite name it already had.
				if(pAttributeHash.ContainsKey(ATTKEY_IMAGE)){
					s.spriteName =(string)pAttributeHash[ATTKEY_IMAGE];
					s.MakePixelPerfect();
				}
				s.cachedTransform.localPosition = Vector3.zero;
				if(pAttributeHash.ContainsKey(ATTKEY_OFFSET)){
					s.cachedTransform.localPosition = StringToVector3((string)pAttributeHash[ATTKEY_OFFSET],',');
				}
				if(pAttributeHash.ContainsKey(ATTKEY_DIRECTION)){
					float direction = float.Parse((string)pAttributeHash[ATTKEY_DIRECTION]);
					s.cachedTransform.eulerAngles = new Vector3(0,0,direction);
				}
				
			}else{
				image.SetActive(false);
			}
		}
	}
	#endregion
	/// <summary>
	/// Needs all three fields assigned; the image widget is left as it is.
	/// </summary>
	public void CleanHints(){
		touchCollider.enabled = false;
		tapPoint.SetActive (false);
		arrowPoint.SetActive (false);
	}
	#region implemented abstract members of BasicPopup
	/// <summary>
	/// Does not call the base; it clears isShowing, reports FinishHide and destroys the popup
	/// object, so an instance serves one showing.
	/// </summary>
	public override void FinishHide ()
	{
		isShowing = false;
		if(responseHandler != null) responseHandler.Invoke(PopupResponse.FinishHide);
		Destroy(gameObject);
	}
	#endregion
	public override void OnClickClose (GameObject go)
	{
		// Clicks do nothing unless the popup is ready and showing; the handler hears Close before
		// the hide is requested.
		if(isReady && isShowing){
			if(responseHandler != null) responseHandler.Invoke(PopupResponse.Close);
			Manager.PopupManager.HidePopup(showTicket);
		}
	}
	
	/// <summary>
	/// Split formats: "UNIT,name" follows a scene unit seen by the main camera; "UI,a,b" follows a
	/// UI object seen by the main UI camera; three numbers set the local position; four parts
	/// "L|R|HERO,x,y,z" place the object once. Only the two follow cases reach the UIFollowTarget
	/// setup at the end.
	/// </summary>
	private void UIFollowTargetFromString(GameObject uiObject, string src, char sepChar){
		string[] unitInfo = src.Split(sepChar);
		UIFollowTarget ft = uiObject.GetComponent<UIFollowTarget>();
		// An existing follower is reused, so repeated setups do not add more components.
		if(!ft){
			ft = uiObject.AddComponent<UIFollowTarget>();
		}
		ft.uiCamera = Manager.PopupManager.PopupCamera;
		Transform target = null;
		if(unitInfo.Length == 2 && unitInfo[0] == "UNIT"){
			target = Manager.DramaDirector.GetUnitGameObjectByNameString(unitInfo[1]).transform;
			ft.gameCamera = Camera.mainCamera;
		}else if(unitInfo.Length == 3){
			if(unitInfo[0]== "UI"){
				ft.gameCamera = Manager.PopupManager.UICollector.mainUICamera;
				target = Manager.PopupManager.UICollector.GetUIObjectByNameString(unitInfo[1],unitInfo[2]).transform;
			}else{
				// This branch returns before SetActive(true), so an object deactivated earlier
				// stays inactive.
				uiObject.transform.localPosition = new Vector3(int.Parse(unitInfo[0]),int.Parse(unitInfo[1]),int.Parse(unitInfo[2]));
				return;
			}
		}else if(unitInfo.Length == 4){
			// Integer arithmetic: a 2048x1536 screen gives 2048*720/1536 = 960, so "L,20,100,0"
			// puts x at -480+20 = -460.
			float width = ((Screen.width *720) / (Screen.height));
			if(unitInfo[0] == "L"){
				uiObject.transform.localPosition = new Vector3((-width /2) + int.Parse(unitInfo[1]),int.Parse(unitInfo[2]),int.Parse(unitInfo[3]));
			}else if(unitInfo[0] == "R"){
				uiObject.transform.localPosition = new Vector3((width/2) + int.Parse(unitInfo[1]),int.Parse(unitInfo[2]),int.Parse(unitInfo[3]));
			}else if(unitInfo[0] == "HERO"){
				// For HERO the offset is added in world space before projection into popup space.
				Vector3 offset = new Vector3(int.Parse(unitInfo[1]),int.Parse(unitInfo[2]),int.Parse(unitInfo[3]));
				uiObject.transform.localPosition = 
					GetUIObjPosByInGameTargetPos((Manager.DramaDirector.GetUnitGameObjectByNameString("HERO").transform.position + offset ),Camera.mainCamera);
			}
			// With four parts and any other first token, the object is only activated, not moved.
			uiObject.SetActive(true);
			return;
		}
		// Part counts other than 2, 3 or 4 also reach here, with target still null.
		ft.target = target;
		ft.enabled = true;
		ft.UpdatePosititon();
		uiObject.SetActive(true);
	}
	/// <summary>
	/// Maps a world point to this popup's local space: viewport of targetCam, then world of the
	/// popup camera, then local space of this transform. x and y are floored and z is zeroed, e.g.
	/// (12.7,-3.2,5) becomes (12,-4,0).
	/// </summary>
	public Vector3 GetUIObjPosByInGameTargetPos(Vector3 targetPos,Camera targetCam){
		// targetPos : World Coordiantes , targetCam : the culling camera
		Vector3 poi = targetCam.WorldToViewportPoint(targetPos); // first is Viewport Coordinates
		poi = Manager.PopupManager.PopupCamera.ViewportToWorldPoint(poi);
		poi = transform.InverseTransformPoint(poi);
		poi.x = Mathf.FloorToInt(poi.x); // PNGs are pixel sensitive
		poi.y = Mathf.FloorToInt(poi.y);
		poi.z = 0;
		return poi;
	}
	/// <summary>
	/// "10,-5" gives (10,-5,0) and "1,2,3" gives (1,2,3); any other part count returns zero, and
	/// non-numeric parts make float.Parse throw FormatException.
	/// </summary>
	private Vector3 StringToVector3(string src, char sepChar){
		string[] strs = src.Split(sepChar);
		Vector3 result = Vector3.zero;
		if(strs.Length == 2){
			result.x = float.Parse(strs[0]);
			result.y = float.Parse(strs[1]);
			result.z = 0;
		}
		if(strs.Length == 3){
			result.x = float.Parse(strs[0]);
			result.y = float.Parse(strs[1]);
			result.z = float.Parse(strs[2]);
		}
		return result;
	}
}
