/*
 * Builds and tracks a row of Slot instances for SelectionController. AddSlots replaces the row
 * from a definition list, AddToEmptySlot and ClearSlot fill and empty slots, and
 * GetSelectedSlotKeyList reads the filled keys back. emptySlotCount is kept in step with these
 * calls so the caller can lock or unlock its table, and slot clicks are forwarded to the stored
 * clickHandler.
 */
using UnityEngine;
using System.Collections.Generic;

public class SlotController : MonoBehaviour {

	private const float PANEL_WIDTH = 670f;
	
	// Innner delegate
	public Slot.ClickSlotHandler clickHandler;
	
    [SerializeField]
	private Transform slotGroup;
	[SerializeField]
	private Slot slotPrefab;
	public List<Slot> slotList;
	/// <summary>
	/// Number of slots with no definition. AddSlots sets it, and only AddToEmptySlot and ClearSlot
	/// adjust it.
	/// </summary>
	public int emptySlotCount = 0;

	// Use this for initialization
	void Start () 
	{
		slotList = new List<Slot>();

	}
	
	
	public void AddSlots(SelectionTab currentTab, List<Definition> defList, Slot.ClickSlotHandler clickDelegate) {

		this.clickHandler = clickDelegate;
		
		RemoveAllSlots();
		
		emptySlotCount = defList.Count;
		float widthNum = (float)defList.Count;
		// Padding grows by 30 for each slot below five, and the slots share the rest of the 670
		// panel, centered. For 3 slots, padding is 90, each width is (670 - 180) / 3 ≈ 163.3, and
		// the x positions are about -163.3, 0 and 163.3.
		float padding = 30f + (5f - widthNum) * 30f;
		float singleWidth = (PANEL_WIDTH - (padding * 2f)) / widthNum;
		for(int i = 0; i < widthNum; i ++) {
			Slot slot = Instantiate(slotPrefab) as Slot;

			// mark this first, because data list is full, but def maybe is null
			// clear Def instead of slotId
			slot.SetupSlot (currentTab, defList[i], i, HandlerSlotClicked);
			if (slot.Def != null) {
				emptySlotCount --;
			}
			
			Transform slotTransform = slot.gameObject.transform;
			slotTransform.parent = slotGroup;
			slotTransform.localScale = Vector3.one;
			slotTransform.localPosition = new Vector3(singleWidth * (i + 0.5f) - (320f + 15f) + padding, 0, 0);
			slotList.Add (slot);
		}
	}
	
	public void RemoveAllSlots() {
		foreach(Slot slot in slotList) {
			Destroy (slot.gameObject);
		}
		slotList.Clear ();
	}
	
	public void RemoveSlotsWithAnimation() {
	}
	
	private void RemoveSlotsAnimationEnd() {
		
	}
	
	public int FindEmptySlot() {
		foreach(Slot slot in slotList) {
			if(slot.Def == null) {
				return slot.slotId;
			}
		}
		return -1;
	}

	// animation is not use here, so must be detected if slot id is different
	public void ClearSlot(Slot target) {
		// The count rises only when the slot actually held a definition.
		if (target.ClearSlot ()) {
			emptySlotCount ++;
		}
		
	}
	
	public bool AddToEmptySlot(Definition def) {
		int id = -1;
		foreach(Slot slot in slotList) {
			// Returns false if the same definition object is already slotted, so no definition
			// appears twice. Otherwise the first empty slot is filled; slotList[id] relies on
			// slotId equalling the list index, as AddSlots assigns it.
			if(slot.Def == def) {
				return false;
			}
			if(slot.Def == null && id == -1) {
				id = slot.slotId;
			}
		}
		if(id != -1) {
			slotList[id].SetupSlot(def);
			emptySlotCount --;
			return true;
		}
		return false;
	}
	
	public List<string> GetSelectedSlotKeyList() {
		List<string> selectedKeyList = new List<string> ();
		
		for (int i = 0; i < slotList.Count; i ++) {
			if(slotList[i].Def != null) {
				selectedKeyList.Add(slotList[i].Def.Key);
			}
		}

		return selectedKeyList;
	}

	// invoke from slot
	private void HandlerSlotClicked(Slot sender) {
		if (clickHandler != null) {
			clickHandler(sender);
		}
	}
}
