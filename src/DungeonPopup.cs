/*
 * Confirmation popup for unlocking a dungeon. SetupUI reads the currency, price and dungeon id
 * after the base setup. A confirm press tries the purchase and records the unlock in the user
 * profile, then reports Confirm and hides the popup.
 */
using UnityEngine;
using System.Collections;

public class DungeonPopup : BasicPopup {

	#region Implementation
	private const string			KEY_BUY_UNIT			=	"buyUnit";
	private const string			KEY_UPGRADE_PRICE		=	"unlockPrice";	
	private const string			KEY_DUNGEON_ID			=	"dungeonID";
	#endregion
	
	#region Public variables
	#endregion
	
	#region Reference variables
	[SerializeField] private TweenScale			animationObject;
	[SerializeField] private UISprite			dungeonIcon;
	[SerializeField] private UISprite			unitIcon;
	[SerializeField] private UILabel			nameLabel;
	[SerializeField] private UILabel			descriptionLabel;
	
	[SerializeField] private UILabel			priceLabel;
	[SerializeField] private UILabel			messageLabel;
	
	[SerializeField] private UIEnhancedImageButton			buyButton;
	[SerializeField] private UILabel			buyButtonLabel;
	#endregion
	
	#region Private variables
	private Definition			def;
	private Configuration		config;
	private int					unlockPrice					= 0;
	private int					dungeonID					= 0;
	private bool				isLocked					= false;
	private UserProfileManager 	userProfileMgr;
	
	private BuyUnit				buyUnit						= BuyUnit.Gems;
	#endregion	
	#region Methods
	public override PopupType GetPopupType(){
		return PopupType.Dungeon;
	}
	
	/// <summary>
	/// The buyUnit, unlockPrice and dungeonID entries are required. buyUnit must name a BuyUnit
	/// member with matching case, the price must be a numeric string, and the id must be a boxed
	/// int.
	/// </summary>
	public override void SetupUI(Hashtable pAttributeHash){
		base.SetupUI(pAttributeHash);
		buyUnit = (BuyUnit)System.Enum.Parse(typeof(BuyUnit), (string)pAttributeHash[KEY_BUY_UNIT]);
		unlockPrice = int.Parse((string)pAttributeHash[KEY_UPGRADE_PRICE]);
		dungeonID = (int)pAttributeHash[KEY_DUNGEON_ID];
	}
	
	
	public override void OnClickConfirm(GameObject go)
	{
		if(!confirmBtnGO.active || !confirmBtnGO.collider.enabled)
		{
			return;
		}
		
		if(isReady && isShowing)
		{		
			// The unlock is attempted before the handler hears Confirm, so the handler sees the
			// updated profile.
			UnlockDungeon();
			
			if(responseHandler != null)
			{
				responseHandler(PopupResponse.Confirm);
			}
			Manager.PopupManager.HidePopup(showTicket);	
		}
	}
	
	public void UnlockDungeon(){
		if(isLocked == true)
			return;
			
		int result = Manager.UpgradeManager.Purchase(buyUnit, unlockPrice) ;
	 	
		// A negative result is undone by purchasing with the negated price, and the unlock string
		// stays unchanged.
		if(result < 0){
			// rollback
			Manager.UpgradeManager.Purchase(buyUnit, -unlockPrice);
		}
		else {
			// The character at position dungeonID - 1 becomes "1", so dungeon 3 turns "1100" into
			// "1110".
			string unlock = Manager.UserProfileManager.GetKeyPairConfig(UserProfileManager.KEY_DUNGEON_UNLOCK);
			Manager.UserProfileManager.AddKeyPairConfig(UserProfileManager.KEY_DUNGEON_UNLOCK, unlock.Remove(dungeonID - 1, 1).Insert(dungeonID - 1, "1"));
		}
	}

	#endregion
}
