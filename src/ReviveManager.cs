/*
 * Runs the revive offer when a character reports its death outside PVP and FakePVP modes.
 * StartReviveProcess works out the gem price and potion count, builds the text hashtable for a
 * Revive popup and pauses play. The popup answers through PurchaseResponse when no potion is held,
 * or through ReviveResponse when one is. A successful purchase falls through to ReviveResponse's
 * confirm path, whose AddInvincibleBuff restores health, adds timed buffs and revives the target.
 * isReviving blocks overlapping offers, and isSkipRevive makes later deaths fail without asking.
 * Start must run first, since it fills the cached references.
 */
using System.Collections;

using UnityEngine;

using Muneris.AppEvent;

/// <summary>
/// To be add, when ready.
/// 
/// Handle Revive action ingame
/// </summary>
public class ReviveManager : MonoBehaviour {
	
	private LevelManager levelManager;
	private UnitManager unitManager;
	private DropItemsManager dropItemManager;
	private UserProfile userProfile;
	private MPGenerator mpGenerator;
	
	private bool isReviving = false; // 是否正在復活狀態
	private bool isSkipRevive = false; //在此場遊戲中不再跳出 是否要復活
	/// <summary>
	/// Set by StartReviveProcess and read by both popup callbacks and AddInvincibleBuff to decide
	/// who gets revived.
	/// </summary>
	public Character targetUnit; // 目前選定復活角色
	/// <summary>
	/// One key serves the price lookup, the potion count in InGameItemQty, the purchase and the
	/// decrement on use.
	/// </summary>
	private string reviveItemKey = "RI01";
	
	// Use this for initialization
	void Start () {
		levelManager = GetComponent<LevelManager>();
		mpGenerator = GetComponent<MPGenerator>();
		unitManager = GetComponent<UnitManager>();
		dropItemManager = GetComponent<DropItemsManager>();
		// The profile is cached once here, so gems and potion counts are later read from this
		// object, while GameMode is looked up fresh each time.
		userProfile = Manager.UserProfileManager.GetSelectedProfile();
	}
	
	public void StartReviveProcess(object sender) {
		Debug.Log("StartReviveProcess");
		
		// A second death while a popup is still open is ignored, and PVP modes never offer
		// revival.
		if (isReviving || Manager.UserProfileManager.GetSelectedProfile().GameMode == 
		                  GamePlayMode.PVP || Manager.UserProfileManager.GetSelectedProfile().GameMode == GamePlayMode.FakePVP) {
			return;
		}
		
		// Only a Character sender is accepted; anything else returns without touching state.
		if (!(sender is Character) || sender == null) {
			return;
		}
		
		targetUnit = (Character)sender;
		
		// After any decline, later deaths fail at once with no popup and no pause.
		if (isSkipRevive) {
			targetUnit.ProcessRevive(false);
			return;
		}
		
		isReviving = true;
		
		// The price defaults to 5 gems and is replaced by the item definition's upgradePrice,
		// parsed as an integer, when that attribute exists.
		int diamondPrice = 5;
		
		Definition def = Manager.ItemConfig.GetDefinitionByInternalKey (reviveItemKey);
		if (def.AttributeMap["upgradePrice"] != null) {
			diamondPrice = int.Parse (def.GetAttributeValue ("upgradePrice"));
		}
		
		// Revival is refused only when gems are short and no potion is held. Example: price 5,
		// Gems 3, no potion means the target fails; Gems 3 with one potion still opens the popup.
		if ( userProfile.Gems < diamondPrice && !(userProfile.InGameItemQty.ContainsKey(reviveItemKey) && userProfile.InGameItemQty[reviveItemKey] > 0) ){
			//報脆，錢不夠就當不復生囉
			targetUnit.ProcessRevive(false);
			isReviving = false;
			return;
		}
		
		int potionQty = 0;
		if( userProfile.InGameItemQty.ContainsKey( reviveItemKey ) ){
			potionQty = userProfile.InGameItemQty[reviveItemKey];
		}
		
		Hashtable hash = new Hashtable();
		Localization localization = Localization.instance;
		hash.Add ("PopupIcon", "icon_caution");
		
		// The summoned hero gets a title with its localized name; any other target gets the portal
		// texts.
		if (targetUnit == unitManager.SummonedHero) {
			Definition def2 = Manager.ArmyUnitConfig.GetDefinitionByInternalKey (unitManager.SummonedHero.HeroKey);
			
			hash.Add ("Title", string.Format (localization.Get("txt_ReviveHero"), localization.Get (def2.GetAttributeValue ("name"))));
			hash.Add ("SubTitle", localization.Get ("txt_ReviveHero2"));
		} else {
			hash.Add ("Title", localization.Get ("txt_RevivePortal"));
			hash.Add ("SubTitle", localization.Get ("txt_RevivePortal2"));
		}
		
		hash.Add("revivePotionQty", potionQty.ToString());
		
		if( potionQty > 0 ){
			hash.Add ("Message",
					string.Format (localization.Get ("txt_ReviveMsg"), potionQty));
		}else{
			hash.Add ("Message",
					string.Format (localization.Get ("txt_ReviveNoItemMsg"), diamondPrice));
		}
		
		// Coins are passed only when above zero, while gems are passed whenever they are not
		// negative, so a zero gem count is still shown.
		int pickedCoins = dropItemManager.CollectedCoins;
		if ( pickedCoins > 0 ){
			hash.Add("PickedCoinNum", pickedCoins.ToString());
		}
		
		int pickedGems = dropItemManager.CollectedGems;
		if ( pickedGems >= 0 ){
			hash.Add("PickedGemNum", pickedGems.ToString());
		}

		// With a potion, confirming spends it directly; without one, confirming first goes through
		// PurchaseResponse to buy it.
		if( potionQty > 0 ){
			Manager.PopupManager.ShowPopup(PopupType.Revive, ReviveResponse, hash);
		}else{
			Manager.PopupManager.ShowPopup(PopupType.Revive, PurchaseResponse, hash);
		}

		Manager.Audio.SoundControl.PlayCommonSFX(SoundControl.CommonSFX.Warning);
		
		// Play is paused only if not already paused; every callback path calls PauseInGame again
		// when the game reports paused.
		if (!levelManager.isGamePaused()) {
			levelManager.PauseInGame();
		}
	}
	
	private void PurchaseResponse(PopupResponse response) {
		Debug.Log("PurchaseResponse");
		Hashtable hash = new Hashtable();
		switch (response) {
		case PopupResponse.Confirm:

			// On a successful purchase this continues as the potion confirm, which decrements the
			// stored count and revives. On failure the target stays dead but isSkipRevive stays
			// false, so the next death offers again.
			if( Manager.UpgradeManager.PurchaseItem(reviveItemKey) ){
				ReviveResponse(PopupResponse.Confirm);
			}else{
				if (targetUnit != null) {
					targetUnit.ProcessRevive (false);
				}
				hash.Clear();
				hash.Add("Choice", "Yes");
				
				AppEvents.report("[PVE] Purchase Revive Potion", hash);
				
				isReviving = false;
				
				if (levelManager.isGamePaused()) {
					levelManager.PauseInGame();
				}
			}
			
			break;
		// Cancel and Close are handled identically: the target fails and revival is declined for
		// the rest of this game.
		case PopupResponse.Cancel:
			isSkipRevive = true;
			if (targetUnit != null) {
				targetUnit.ProcessRevive (false);
			}
			
			hash.Clear();
			hash.Add("Choice", "NO");
			
			AppEvents.report("[PVE] Purchase Revive Potion", hash);

			isReviving = false;
			
			if (levelManager.isGamePaused()) {
				levelManager.PauseInGame();
			}
			break;
		case PopupResponse.Close:
			isSkipRevive = true;
			if (targetUnit != null) {
				targetUnit.ProcessRevive (false);
			}
			
			hash.Clear();
			hash.Add("Choice", "NO");
			
			AppEvents.report("[PVE] Purchase Revive Potion", hash);
			
			isReviving = false;
			
			if (levelManager.isGamePaused()) {
				levelManager.PauseInGame();
			}
			break;
		}
	}
	
	private void ReviveResponse(PopupResponse response) {
		Debug.Log("ReviveResponse");
		Hashtable hash = new Hashtable();
		switch (response) {
		case PopupResponse.Confirm:
			// isReviving is cleared first, so even the early return for a missing target leaves
			// the manager ready for the next offer.
			isReviving = false;
			
			if (targetUnit == null) {
				if (levelManager.isGamePaused()) {
					levelManager.PauseInGame();
				}
				return;
			}
			
			// The potion is taken and saved before the buffs; this branch does not unpause itself
			// because AddInvincibleBuff does so at its end.
			userProfile.InGameItemQty[reviveItemKey]--;
			userProfile.SaveInGameQty();
			
			AddInvincibleBuff ();

			hash.Clear();
			hash.Add("Choice", "YES");
			hash.Add("ReviveInStage", Manager.UserProfileManager.GetSelectedProfile().LevelProgress);
			
			AppEvents.report("[PVE] Use Revive Potion", hash);
			break;
		case PopupResponse.Cancel:

			isReviving = false;
			
			if (targetUnit == null) {
				if (levelManager.isGamePaused()) {
					levelManager.PauseInGame();
				}
				return;
			}

			isSkipRevive = true;
			if (targetUnit != null) {
				targetUnit.ProcessRevive (false);
			}
			
			hash.Clear();
			hash.Add("Choice", "NO");
			
			AppEvents.report("[PVE] Use Revive Potion", hash);
			
			
			if (levelManager.isGamePaused()) {
				levelManager.PauseInGame();
			}
			break;
		case PopupResponse.Close:
			isReviving = false;
			
			if (targetUnit == null) {
				if (levelManager.isGamePaused()) {
					levelManager.PauseInGame();
				}
				return;
			}
			
			isSkipRevive = true;
			if (targetUnit != null) {
				targetUnit.ProcessRevive (false);
			}
			
			hash.Clear();
			hash.Add("Choice", "NO");
			
			AppEvents.report("[PVE] Use Revive Potion", hash);
			
			if (levelManager.isGamePaused()) {
				levelManager.PauseInGame();
			}
			break;
		}
	}
	
	private void AddInvincibleBuff () {
		// The duration comes from the CI03 definition's affectedDuration, and this one BuffData
		// instance is shared by the hero and the portal.
		float revivingLength = float.Parse (Manager.ItemConfig.GetDefinitionByInternalKey ("CI03").GetAttributeValue ("affectedDuration"));
		BuffData invincibileBuff = new BuffData();
		invincibileBuff.id = "Armor";
		invincibileBuff.value = 100000f;
		invincibileBuff.visualEffectName = "Invulnerable";
		invincibileBuff.visualEffectAnchor = "Top";
		invincibileBuff.length = revivingLength;
		
		// The revived target is restored to full HP whether it is the hero or the portal.
		targetUnit.Hp = targetUnit.MaxHp;
		
		Hero summonedHero = unitManager.SummonedHero;
		// Buff components are added only when absent, so a buff already running keeps its own
		// timing and is not duplicated.
		if (summonedHero != null && summonedHero.GetComponent<InvincibleBuff>() == null) {
			InvincibleBuff invincibility = summonedHero.gameObject.AddComponent<InvincibleBuff>();
			invincibility.AddBuff(invincibileBuff);
			
			summonedHero.Hp = summonedHero.MaxHp;
		}
		
		Character homePortal = unitManager.HomePortal;
		if (homePortal != null && homePortal.GetComponent<InvincibleBuff>() == null) {
			InvincibleBuff invincibility = homePortal.gameObject.AddComponent<InvincibleBuff>();
			invincibility.AddBuff(invincibileBuff);
			homePortal.Hp = homePortal.MaxHp;
		}
		
		// ReduceCD
		revivingLength = 3f;
		// A second buff with value and length 3 goes to the hero only.
		invincibileBuff = new BuffData();
		invincibileBuff.id = "SKillCD";
		invincibileBuff.value = 3f;
		invincibileBuff.visualEffectName = string.Empty;
		invincibileBuff.length = revivingLength;
		
		if (summonedHero != null && summonedHero.GetComponent<SkillCoolDownBuff>() == null) {
			SkillCoolDownBuff skillCoolDown = summonedHero.gameObject.AddComponent<SkillCoolDownBuff>();
			skillCoolDown.AddBuff(invincibileBuff);
		}
		
		// Every living enemy that is not a hero is pushed back.
		foreach (Character enemy in unitManager.UnitCounter.EnemySpawnList.Values) {
			if (!enemy.IsDead && enemy.UnitType != UnitType.Hero)
				enemy.DoRepulse (0f, 150f);
		}
		
		mpGenerator.MaxCurrentMP();
		
		// ProcessRevive(true) runs only after health, buffs and MP have been restored.
		if (targetUnit != null) {
			targetUnit.ProcessRevive (true);
		}
		
		if (levelManager.isGamePaused()) {
			levelManager.PauseInGame();
		}
	}
}
