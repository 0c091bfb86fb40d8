/*
 * One selectable slot. SlotController creates it with the full SetupSlot, which stores the tab,
 * index, definition and click callback, then fills it through the one-argument SetupSlot or
 * empties it with ClearSlot. An Ally slot shows a frozen, idling 3D model, while other tabs show
 * the definition's icon sprite. Clicking a filled, clickable slot passes it to the callback.
 */
using UnityEngine;

public class Slot : MonoBehaviour {
	
	// Delegate which will receive click pressed slot
	public delegate void ClickSlotHandler(Slot sender);
	// Innner delegate
	public ClickSlotHandler clickHandler;
	// Click acation enable
	public bool clickable;

	// Animation
	public Animation slotAnimation;
	
	// Cancel icon to indicate the slot can be clicked
	[SerializeField]
	private UISprite cancel;

	public readonly Color[] BG_COLOR = new Color[] {new Color (193f/255f, 24f/255f, 54f/255f), new Color (41f/255f, 162f/255f , 154f/255f), new Color (41f/255f, 97f/255f, 162f/255f)};

	[SerializeField]
	private Transform slotButton;
	[SerializeField]
	private UISprite slotIcon;
	[SerializeField]
	private UISprite slotBG;
	public int slotId = -1;
	private GameObject unit;
	private SelectionTab currentTab;
	
	private Definition def;
	public Definition Def {
		get { return def; }
		set { def = value; }
	}
	
	// Use this for initialization
	void Start () {

		UIButtonEventDispatcher slotButtonDispatcher = slotButton.GetComponent<UIButtonEventDispatcher>();
		if(slotButtonDispatcher != null) {
			slotButtonDispatcher.ClickHandler += HandleSlotButtonClick;
		}
	}
	
	/// <summary>
	/// Refills the slot with a new definition, reusing the tab, id and callback from the last full
	/// setup; it does nothing until a callback has been set.
	/// </summary>
	public void SetupSlot(Definition def) {
		if (clickHandler != null) {
			SetupSlot(currentTab, def, slotId, clickHandler);
		}
	}
	
	public void SetupSlot(SelectionTab currentTab, Definition def, int slotId, ClickSlotHandler clickDelegate) {
		this.slotId = slotId;
		this.def = def;
		this.clickHandler = clickDelegate;
		this.currentTab = currentTab;
		if (def == null) {
			slotIcon.enabled = false;
			cancel.enabled= false;
		} else {
			if(currentTab == SelectionTab.Ally ) {
				slotIcon.enabled = false;
				slotBG.enabled = false;
				// The model is parented under the slot button, centered and scaled to 0.9. If it
				// has a Character, that character is frozen on a looping "Idle" animation.
				unit = Manager.UpgradeManager.SetUpModel(def);
				unit.transform.parent = slotButton.transform;
				unit.transform.localPosition = Vector3.zero;
				unit.transform.localScale = Vector3.one * 0.9f;
				Character perso = unit.GetComponentInChildren<Character>();
				if(perso != null) {
					perso.TriggerFreezeUnit(true);
					perso.CharAnimation.animationName = "Idle";
					perso.CharAnimation.useAnimationName = true;
					perso.CharAnimation.loop = true;
					perso.CharAnimation.state.SetAnimation(perso.CharAnimation.animationName, true);
				}
			} else {
				slotIcon.spriteName = def.GetAttributeValue("icon");
				slotIcon.MakePixelPerfect();
				slotIcon.enabled = true;
			}
			cancel.enabled = true;

			ActiveAnimation.Play(slotAnimation, AnimationOrTween.Direction.Forward);
		}
		clickable = true;
	}
	
	/// <summary>
	/// Returns false for an already empty slot, so SlotController counts only real frees. Otherwise
	/// it restores the background, hides the icon and cancel mark, and destroys any model.
	/// </summary>
	public bool ClearSlot() {
		Debug.Log("ClearSlot:" + slotId);
		if (def == null)
			return false;

		slotBG.enabled = true;
		slotIcon.enabled = false;
		cancel.enabled = false;
		def = null;
		if(unit != null) {
			Destroy(unit);
		}
		return true;
	}
	
	// called when slot button is clicked
	private void HandleSlotButtonClick (GameObject sender) 
	{
		if (!clickable)
			return;

		// Clicks on an empty slot are ignored.
		if (clickHandler != null && def != null) {
			clickHandler (this);
		}
	}

}
