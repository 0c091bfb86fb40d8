/*
 * One entry in a selection list. SetupButton stores the Definition and uses its icon for every
 * image-button state, OnClick forwards to pressHandler, and LockButton dims the background and
 * icon to 30% alpha.
 */
using UnityEngine;
using ex2D;

public class SelectButton : MonoBehaviour
{
	public delegate void PressHandler(SelectButton selectButton);
	/// <summary>
	/// OnClick invokes this directly, so it must be set before the button can be clicked.
	/// </summary>
	public PressHandler pressHandler;

	private Definition def;

	[SerializeField]
	private UILabel selectName;

	[SerializeField]
	private UILabel[] labels;

	[SerializeField]
	private UISprite attributeIcon;

	[SerializeField]
	private UISprite background;
	
	private UIImageButton imageButton;

    /// <summary>
    /// Set by SelectAlly when the unit enters a slot; Refresh reads it to choose the dimming.
    /// </summary>
    public bool inSlot;

	public UILabel[] Labels
	{
		get
		{
			return labels;
		}
	}

	public Definition Def
	{
		get
		{
			return def;
		}
		set
		{
			def = value;
		}
	}

	public UISprite AttributeIcon
	{
		get
		{
			return attributeIcon;
		}
		set{
			attributeIcon = value;
		}
	}

	public void SetupButton(Definition def)
	{
		this.def = def;
		selectName.text = def.GetAttributeValue("name");
		// imageButton is fetched only here, so LockButton works only after SetupButton has run.
		imageButton = GetComponent<UIImageButton>();
		imageButton.normalSprite = (def.GetAttributeValue("icon"));
		imageButton.hoverSprite = (imageButton.normalSprite);
		imageButton.pressedSprite = (imageButton.normalSprite);
		imageButton.target.spriteName = imageButton.normalSprite;
		imageButton.target.MakePixelPerfect();
	}

	public void OnClick()
	{
		pressHandler( this);
	}

	public void LockButton(bool isLock)
	{
		if (isLock)
		{
			background.color = new Color(1, 1, 1, 0.3f);
			imageButton.target.color = new Color(1, 1, 1, 0.3f);
		}
		else
		{
			background.color = Color.white;
			imageButton.target.color = Color.white;
		}
	}
}
