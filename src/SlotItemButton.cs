/*
 * Represents one consumable item slot. SetupButton reads the item key and its count from the
 * selected profile's in-game stock, shows the count and icon, and greys the icon at zero. A click
 * asks ItemControl to use the item. On success the count is read again from the profile, the icon
 * greys out once the count reaches zero, and slotItemHandler receives the key. The profile is
 * cached in Awake, so a selected profile must exist before this object wakes.
 */
using UnityEngine;
using System;
using HutongGames.PlayMaker.Actions;

public class SlotItemButton : MonoBehaviour, IComparable<SlotItemButton>
{
    public SlotItemHandler slotItemHandler;
    /// <summary>
    /// Callback raised with the item key after each successful use.
    /// </summary>
    public delegate void SlotItemHandler(string itemKey);

    private string itemKey;
    private int itemKeyQty;

    private ItemControl itemControl;

    public string ItemKey
    {
        get
        {
            return itemKey;
        }

        set
        {
            itemKey = value;
        }
    }

    public float MaxCDTime
    {
        get
        {
            return maxCDTime;
        }

        set
        {
            maxCDTime = value;
        }
    }

    public UILabel ItemLabel
    {
        get
        {
            return itemLabel;
        }

        set
        {
            itemLabel = value;
        }
    }

    public ItemControl ItemControl
    {
        get
        {
            return itemControl;
        }

        set
        {
            itemControl = value;
        }
    }

    public int buttonIndex;

    [SerializeField]
    protected UISprite coolDownLayer;

    [SerializeField]
    protected UILabel itemLabel;

    [SerializeField]
    protected UISprite itemIcon;

    private UserProfile userProfile;
    private string buttonOnImageName;

    protected string originalText;

    /// <summary>
    /// Zero until set through MaxCDTime; UpdateCoolDownLayer divides by it.
    /// </summary>
    private float maxCDTime;

    public void Awake()
    {
        this.userProfile = Manager.UserProfileManager.GetSelectedProfile();
        originalText = itemLabel.text;
    }
	
    public void UpdateCoolDownLayer(float timerValue)
    {
        this.coolDownLayer.fillAmount = timerValue / this.maxCDTime;
    }
	
    public void LockButton()
    {
        this.itemIcon.spriteName = buttonOnImageName;
		this.itemIcon.color = new Color(0.7f, 0.7f, 0.7f);
		// Locked slots show a zero count and deactivate their object.
		this.itemLabel.text = "0";
        this.gameObject.active = false;
    }

    public void SetupButton(Definition itemDef)
    {
        this.itemKey = itemDef.Key;
        itemKeyQty = userProfile.InGameItemQty[itemKey];
        this.itemLabel.text = itemKeyQty.ToString();

        if (itemDef.GetAttributeValue("icon") != null)
        {
            // Without an icon attribute, the previous sprite name is kept.
            buttonOnImageName = itemDef.GetAttributeValue("icon");
        }

        if (itemKeyQty == 0)
        {
            this.itemIcon.color = new Color(0.7f, 0.7f, 0.7f);
        }
        else
        {
            this.itemIcon.color = new Color(1f, 1f, 1f);
        }

        this.itemIcon.spriteName = buttonOnImageName;

        this.itemIcon.MakePixelPerfect();
        // The pixel-perfect size is cut to 60%; for example, a 100-pixel icon becomes 60.
        this.itemIcon.transform.localScale = this.itemIcon.transform.localScale * 0.6f;
    }

    public void OnClick()
    {
        // enabled is this component's own flag; DisableButton only changes the tint, so a greyed
        // button still reaches PressedItemButton.
        if (this.enabled && this.itemControl != null)
        {
            bool isActive = this.itemControl.PressedItemButton(itemKey);
            if (isActive)
            {
                // The count is read again rather than decremented here, so the label follows
                // whatever the profile now holds.
                itemKeyQty = userProfile.InGameItemQty[itemKey];
                itemLabel.text = itemKeyQty.ToString();

                if(itemKeyQty <=0)
                    DisableButton(true);	

                if (this.slotItemHandler != null)
                {
                    slotItemHandler(itemKey);
                }
            }
        }
    }

    public void DisableButton(bool disable)
    {
        if (disable)
        {
			this.itemIcon.color = new Color(0.7f, 0.7f, 0.7f);
        }
        else
        {
			this.itemIcon.color = new Color(1f, 1f, 1f);
        }
        this.itemIcon.spriteName = buttonOnImageName;
    }
	
	public int CompareTo(SlotItemButton other)
	{
    	return buttonIndex.CompareTo(other.buttonIndex);
	}
}
