/*
 * Holds the current upgrade tab and the index of the grid cell that UpgradeUICenterController last
 * centered.
 */
using UnityEngine;

public class UpgradePanel : MonoBehaviour
{
	public UpgradeTab currentTab;

	private int currentGrid;
	public int CurrentGrid {
		get {
			return this.currentGrid;
		}
		set {
			this.currentGrid = value;
		}
	}
}
