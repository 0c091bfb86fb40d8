using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

/// <summary>
/// Singleton utility
/// 
/// ============================
/// 
/// For all-kind of basic popup dialog
/// 
/// </summary>
public class PopupManager : MonoBehaviour{


	/// <summary>
	/// The value is either a PopupType or its name as a string.
	/// </summary>
	public const string KEY_POPUP_TYPE = "PopupType";
	public const string POPUP_RESOURCE_PATH = "Popup/";

	// record all cached popup
	Dictionary<int, BasicPopup> popupPrefabs;
	
	// record all open popup
	Dictionary<int, BasicPopup> popupSequence;
	
	// record open popup in open sequence
	List<int> popupListSequence;
	
	// reference to camera game object
	private GameObject popupRoot;
	private PopupRoot popupMono;
	private Camera popupCam;
	private InGameObjectCollector uiCollector;
	
	// is popping action still not finished
	bool isPopping;
	
	// get reference to UIRoot component
	public UIRoot uiRoot {
		get {
			if (popupRoot) {
				return popupRoot.GetComponent<UIRoot>();
			}
			return null;
		}
	}
	
	public Camera PopupCamera{ 
		get{ return popupCam; } 
	}
	
	public InGameObjectCollector UICollector {
		get{ return uiCollector; }
	}
		
	public bool IsShowing {
		get {return popupListSequence.Count > 0;}
	}
	
	public bool IsPopping {
		get{return isPopping;}
	}
	
	public int NumOfPopupOnTop() {
		return popupSequence.Count;
	}
	
	/// <summary>
	/// Without a scene object named "PopupRoot" the manager disables itself, and show and hide
	/// calls return early. A duplicate type in the preload list makes Dictionary.Add throw.
	/// </summary>
	public void Awake() { 
		popupPrefabs = new Dictionary<int, BasicPopup>();
		popupSequence = new Dictionary<int, BasicPopup>();
		popupListSequence = new List<int>();
		popupRoot = GameObject.Find("PopupRoot");
		if ( popupRoot == null ){
			enabled = false;
			return;
		}
		
		enabled = true;
		popupMono = popupRoot.GetComponent<PopupRoot>();
		
		// cache popup prefab
		for( int i=0 ; i < popupMono.preloadPopupList.Length ; i++ ){
			popupPrefabs.Add((int)popupMono.preloadPopupList[i].GetPopupType(),
			                 popupMono.preloadPopupList[i]);
		}
		
		uiCollector = popupRoot.GetComponent<InGameObjectCollector>();
		
		// camera used by ngui
		popupCam = popupRoot.GetComponentInChildren<Camera>();
	}

	/// <summary>
	/// Unity calls this after a scene load. The old scene's popups are gone, so tickets are cleared
	/// and the prefab cache is rebuilt from the new root. isPopping is reset so an interrupted show
	/// does not block later ones. If no root is found, it returns before clearing.
	/// </summary>
	public void OnLevelWasLoaded(int level) {
		popupRoot = GameObject.Find("PopupRoot");
		if ( popupRoot == null ){
			enabled = false;
			return;
		}
		
		enabled = true;
		popupMono = popupRoot.GetComponent<PopupRoot>();		
		uiCollector = popupRoot.GetComponent<InGameObjectCollector>();	
		popupCam = popupRoot.GetComponentInChildren<Camera>();	

		try {
			//popup window in last scene will be destroy when leave the scene, so i need to clear list
			popupSequence.Clear();
		} catch (Exception e) {
			Debug.Log("Exception on clear popupSequence " + e.Message);
		}
		
		try {
			popupListSequence.Clear();
		} catch (Exception e) {
			Debug.Log("Exception on clear popupSequence " + e.Message);
		}
		
		
		// cache popup prefab
		if (popupPrefabs != null)
			popupPrefabs.Clear();
		else
			popupPrefabs = new Dictionary<int, BasicPopup>();
		
		for( int i=0 ; i < popupMono.preloadPopupList.Length ; i++ ){
			popupPrefabs.Add((int)popupMono.preloadPopupList[i].GetPopupType(),
			                 popupMono.preloadPopupList[i]);
		}
		
		// consider popping is finished
		isPopping = false;
	}
	
	// use to preload popup prefab from scene
	public void AddPopController(BasicPopup pc) {
		if (popupPrefabs == null)
			popupPrefabs = new Dictionary<int, BasicPopup>();
		// The first controller registered for a type wins; later ones are ignored.
		if (!popupPrefabs.ContainsKey((int)pc.GetPopupType()) ){
			popupPrefabs.Add( (int)pc.GetPopupType(), pc );
		}
	}
	
	// show a popup with specific type
	public BasicPopup ShowPopup(PopupType pType) {
		return ShowPopup(pType, null);
	}
	
	public BasicPopup ShowPopup(PopupType pType, BasicPopup.PopupHandler pReceiver) {
		return ShowPopup(pType, pReceiver, null);
	}
	
	public BasicPopup ShowPopup(PopupType pType, BasicPopup.PopupHandler pReceiver, Hashtable pAttributeHash) {
		if ( pAttributeHash == null ){
			pAttributeHash = new Hashtable();
		}
		
		// A type already in the hash takes precedence over pType. The caller's hash is modified,
		// not copied.
		if (!pAttributeHash.ContainsKey(KEY_POPUP_TYPE)){
			pAttributeHash.Add (KEY_POPUP_TYPE, pType);
		}
		
		return ShowPopup(pReceiver, pAttributeHash);
	}
	
	// show a popup with popup receiver
	public BasicPopup ShowPopup(BasicPopup.PopupHandler pReceiver, Hashtable pAttributeHash) {
		if ( pAttributeHash == null ){
			pAttributeHash = new Hashtable();
		}
		
		if ( pReceiver != null ){
			pAttributeHash.Add("PopupHandler", pReceiver);
		}
		
		return ShowPopup(pAttributeHash);
	}
	
	// show a popup with Hashtable contains popup type
	public BasicPopup ShowPopup(Hashtable pAttributeHash) {
		// Only one show can be in flight. isPopping is cleared by OnPopupShowFinished or
		// OnPopupHideFinished, or by a scene load.
		if ( !enabled || isPopping ){
			return null;
		}
		
		if ( pAttributeHash == null ){
			return null;
		}
		
		if (!pAttributeHash.ContainsKey(KEY_POPUP_TYPE)){
			return null;
		}
		
		PopupType pType;
		if( pAttributeHash[KEY_POPUP_TYPE].GetType() ==
			typeof(PopupType) ){
			pType = (PopupType)pAttributeHash[KEY_POPUP_TYPE];
		}
		else {
			// String types are parsed case-insensitively. An unknown name throws.
			pType = (PopupType)Enum.Parse(typeof(PopupType),
					(string)pAttributeHash[KEY_POPUP_TYPE], true);	
		}
		int newTicket = GetNewTicket(pType);
		
		if (popupPrefabs.ContainsKey((int)pType) ){
			isPopping = true;
			pAttributeHash.Add("PopupShowTicket", newTicket);
			BasicPopup newPop = (BasicPopup)GameObject.Instantiate(popupPrefabs[(int)pType]);
			
			// parent will be reset during show process
			newPop.gameObject.SetParent(popupCam.gameObject);
			newPop.transform.localScale = Vector3.one;
			
			// Setup runs before the z position is set and before Show. The ticket is recorded only
			// after Show.
			newPop.SetupPopUp(pAttributeHash);
			// Each level of depth moves the popup 10 units towards the camera. Depth 2 gives z =
			// -20.
			newPop.transform.localPosition = new Vector3(0, 0, 0-GetLastPopupZ()*10);
			
			newPop.Show();
			
			popupSequence.Add(newTicket, newPop);
			popupListSequence.Add(newTicket);
			return newPop;
		}
		
		return null;
	}
	
	// Get a ticket of new popup window
	public int GetNewTicket(PopupType pType) {
		// Ticket = type * 100 + depth. Type 3 opened over a popup whose ticket ends in 04 gives
		// 305. Depth comes from the last ticket rather than the count, and at 100 levels it spills
		// into the type digits.
		return ((int)pType*100 + GetLastPopupZ());
	}
	
	public int GetLastPopupZ() {
		if (popupListSequence.Count < 1) {
			return 0;
		} else {
			int lastTicket = popupListSequence[popupListSequence.Count - 1];
			return (lastTicket%100 + 1);
		}
	}
	
	// Hide popup by popup ticket got from ShowPopup
	public void HidePopup(int ticket) {
		if (!enabled)
			return;
			
		if (popupSequence.ContainsKey(ticket)) {
			BasicPopup popup = popupSequence[ticket];
			popup.Hide();
			popupSequence.Remove(ticket);
			
			for( int i=0 ; i < popupListSequence.Count ; i++){
				if ( popupListSequence[i] == ticket ){
					popupListSequence.Remove(popupListSequence[i]);
				}
			}
		}
		
		// Runs on every hide while enabled, including for an unknown ticket.
		Manager.M3Wrapper.GetCreditsAndMessages();
	}
	
	// Get popup with ticket
	public BasicPopup GetPopupByTicket(int ticket) {
		if (popupSequence.ContainsKey(ticket)) {
			return popupSequence[ticket];
		}
		return null;
	}
	
	// Hide the last open popup window
	public bool HideLastPopup() {
		if (!enabled)
			return false;
			
		if ( popupSequence.Count < 1 ){
			return false;
		}
		
		if( popupListSequence.Count < 1 ) {
			return false;
		}
		
		int lastTicket = popupListSequence[popupListSequence.Count-1];
		if (popupSequence.ContainsKey(lastTicket) ) {
			HidePopup(lastTicket);
			return true;
		}
		return false;
	}
	
	// get popup by type
	public BasicPopup GetPopupByType(PopupType pType) {
		if (!enabled) {
			return null;
		}
	
		if ( popupSequence.Count < 1 ){
			return null;
		}
		
		if( popupListSequence.Count < 1 ) {
			return null;
		}
		
		// If several popups of one type are open, which one is returned follows Dictionary order,
		// which is unspecified.
		foreach( BasicPopup pPopup in popupSequence.Values ){
			if (pPopup.GetPopupType() == pType)
				return pPopup;
		}
		
		return null;
	}
	
	// Hide popup by popup type
	public bool ForceHidePopup(PopupType pType) {
		BasicPopup pPopup;
		
		pPopup = GetPopupByType(pType);
		
		if (pPopup == null)
			return false;
			
		HidePopup(pPopup.showTicket);
		
		return true;
	}
	
	// call after the pop animation have finished
	public void OnPopupShowFinished(BasicPopup sender) {
		// Clearing this allows the next ShowPopup call through.
		isPopping = false;
		sender.FinishShow();
	}
	
	// call after the pop animation have finished
	public void OnPopupHideFinished(BasicPopup sender) {
		isPopping = false;
		sender.FinishHide();
	}
	
	public bool HandleBackButtonDown() {
		if (!enabled) {
			return false;
		}
		
		if ( popupSequence.Count < 1 ){
			return false;
		}
		
		if( popupListSequence.Count < 1 ) {
			return false;
		}
	
		// The back button goes only to the most recently shown popup. Its return value tells
		// whether the popup handled it.
		int lastTicket = popupListSequence[popupListSequence.Count-1];
		if( popupSequence.ContainsKey(lastTicket) ) {
			BasicPopup pPopup = popupSequence[lastTicket];
			return pPopup.HandleBackButtonDown();
		}
		
		return false;
	}
}
