/*
 * Fills a scrollable table with SelectTableCell instances for one selection tab. AddCells clears
 * the old cells, picks the prefab for the tab, sets each cell up with its index and a controller
 * callback, then sizes the columns; a cell click is forwarded to the caller's delegate and the
 * cell is then locked. The arrow buttons move the drag panel while the controller is enabled.
 * cellList is created in Start, which AddCells depends on.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

public class SelectTableController : MonoBehaviour 
{	
	public SelectTableCell.ClickCellHandler clickHandler;	
	
	[SerializeField]
	private UIDraggablePanel itemDragPanel;
	
	[SerializeField]
	private UIButtonEventDispatcher leftArrowButton;
	
	[SerializeField]
	private UIButtonEventDispatcher rightArrowButton;
	
	[SerializeField]
	private UITable itemTable;
	
	[SerializeField]
	private GameObject allyCellPrefab;
	
	[SerializeField]
	private GameObject skillCellPrefab;
	
	[SerializeField]
	private GameObject itemCellPrefab;
	
	private GameObject targetCellPrefab;
	
	public List<SelectTableCell> cellList;
	
	public List<Int32> cellQtyList;
	
	private Transform itemTableTrans;
	
	#region Unity Callback
	private void Start() 
	{
		cellList = new List<SelectTableCell>();
		itemTableTrans = itemTable.transform;		
	}
	#endregion
	
	#region Implementation
	public void OnEnable() 
	{
		if (leftArrowButton != null) {
			leftArrowButton.ClickHandler += HandleLeftClicked;	
		}
		
		if (rightArrowButton != null) {
			rightArrowButton.ClickHandler += HandleRightClicked;	
		}
	}
	
	public void OnDisable() 
	{
		if (leftArrowButton != null) {
			leftArrowButton.ClickHandler -= HandleLeftClicked;	
		}
		
		if (rightArrowButton != null) {
			rightArrowButton.ClickHandler -= HandleRightClicked;	
		}
	}
					
	public void AddCells(SelectionTab currentTab, List<Definition> defList, SelectTableCell.ClickCellHandler clickDelegate) 
	{		
		this.clickHandler = clickDelegate;
		
		RemoveAllCells();
		
		switch(currentTab) 
		{
		case SelectionTab.Ally:
			itemTable.padding = new Vector2(5, 5);
			targetCellPrefab = allyCellPrefab;
			break;
		case SelectionTab.Skill:
			itemTable.padding = new Vector2(5, 5);
			targetCellPrefab = skillCellPrefab;
			break;
		case SelectionTab.Item:
		case SelectionTab.PVPItem:
			itemTable.padding = new Vector2(5, 5);
			targetCellPrefab = itemCellPrefab;
			break;
		default:
			// An unknown tab returns after the old cells are removed, leaving the table empty.
			return;
		}
					
		for(int i = 0; i < defList.Count; i++) 
		{
			GameObject cellInstance = (GameObject) Instantiate(targetCellPrefab);
			
			Transform cellTransform = cellInstance.gameObject.transform;
			
			cellTransform.parent = itemTableTrans;
			cellTransform.localScale = Vector3.one;
			cellTransform.localPosition = Vector3.zero;
			
			SelectTableCell tableCell = cellInstance.GetComponentInChildren<SelectTableCell>();
			// Cells call HandlerCellClicked rather than clickDelegate, so the controller can lock
			// each cell after forwarding the click.
			tableCell.SetupCell(defList[i], i, HandlerCellClicked);
			cellList.Add(tableCell);
		}
	    
		// Columns are ceil(n/2) with a minimum of 2, keeping the cells in at most two rows: 7
		// definitions give 4 columns, 3 give 2.
		itemTable.columns = (int) Mathf.Max(2f, (float) System.Math.Ceiling(defList.Count / 2f));
		itemTable.repositionNow = true;
		
	}
	
	public void RemoveAllCells() 
	{
		foreach (SelectTableCell cell in cellList) 
		{
			// Destroy takes effect at frame end, but the list is emptied at once.
			Destroy(cell.gameObject);
		}

	    cellList.Clear();
	}
	
	public SelectTableCell FindCellWithDef(Definition def) 
	{
		foreach (SelectTableCell cell in cellList) 
		{
			if (cell.Def == def) 
				return cell;
		}
		
		return null;
	}
	
	public void LockAllCells() 
	{
	    foreach (SelectTableCell cell in cellList) 
			cell.LockCell(true);
	}
	
	public void UnlockAllUnselectedCells() {
	    // Relies on LockCell refusing to unlock selected and zero-quantity cells.
	    foreach (SelectTableCell cell in cellList)
			cell.LockCell(false);
	}
	
	private void HandlerCellClicked(SelectTableCell sender) 
	{
		if (clickHandler != null) {
			clickHandler.Invoke(sender);
		}
		
		sender.LockCell(true);
	}
	#endregion	

	private void HandleLeftClicked(GameObject sender) 
	{
		// The left arrow shifts the panel 0.1 along +x and the right arrow the same along -x.
		itemDragPanel.MoveAbsolute(new Vector3(0.1F, 0, 0));
	}
	                    
	private void HandleRightClicked(GameObject sender) 
	{
		itemDragPanel.MoveAbsolute(new Vector3(-0.1F, 0, 0));
	}
}
