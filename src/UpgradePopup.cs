/*
 * Fills the upgrade or purchase popup for one Definition and its Configuration, both passed in the
 * attribute hashtable. SetupUI reads the profile's level for that key. At a real level it shows
 * current and next level values; at -1 it shows the unlock price, then either the owned quantity
 * for items or level 1 stats. SetupAttackText supplies attack values when no upgradeAttribute is
 * shown and raises noneAtt when it finds none. With noneHP and isItem, these flags choose whether
 * the description shows and which rows HideUselessInfo hides. Last, the price is compared with the
 * profile's coins or gems to flag a shortfall.
 */
using System;
using System.Collections;
using UnityEngine;

public class UpgradePopup : BasicPopup
{
    #region Constants

    /// <summary>
    /// SetupUI casts the values stored under these keys directly, so both must be present with the
    /// right types.
    /// </summary>
    public const string ATTKEY_POPUP_CONFIG = "Configuration";
    public const string ATTKEY_POPUP_DEFINITION = "Definition";

    /// <summary>
    /// Optional hashtable key for the currency. SetupUI falls back to "0" and, at a real level,
    /// takes the value from the level entry instead.
    /// </summary>
    private const string KEY_BUY_UNIT = "buyUnit";
    private const string KEY_UPGRADE_PRICE = "upgradePrice";
    private const string KEY_UNLOCK_LEVEL = "unlockLevel";
    private const string KEY_UNLOCK_PRICE = "unlockPrice";
    private const string KEY_UPGRADE_ATTRIBUTE = "upgradeAttribute";

    #endregion Constants
    #region Labels & InfoWidgets

    [SerializeField]
    private UIPanel levelPanel;

    [SerializeField]
    private Transform[] infoTransform;

    [SerializeField]
    private UISprite atkIcon;

    [SerializeField]
    private UISprite[] lvupArrow;

    [SerializeField]
    private UISprite upgradeIcon;

    [SerializeField]
    private UISprite iconBase;

    [SerializeField]
    private UISprite iconShadow;

    [SerializeField]
    private UISprite iconLight;

    [SerializeField]
    private UILabel[] infoLabels;

    [SerializeField]
    private UILabel desc;

    [SerializeField]
    private UISprite buyUnitIcon;

    [SerializeField]
    private UISprite warningIcon;

    #endregion Labels & InfoWidgets
    #region Other Variables

    private Definition def;

    private Configuration config;

    private int currentLevel;
    /// <summary>
    /// noneAtt, noneHP and isItem start false, and SetupUI only ever sets them to true; they drive
    /// the description and HideUselessInfo.
    /// </summary>
    private bool noneAtt;

    private bool noneHP;
    private bool isItem;
    private int itemQty;

    #endregion Other Variables

    #region Enums

    /// <summary>
    /// Enum values index infoLabels and infoTransform, so the inspector arrays must list their
    /// widgets in these orders.
    /// </summary>
    private enum InfoLabel { Name, Price, Level, CurAttribute, CurLife, NextLevel, NextAttribute, NextLife, Qty, UpgradeLabel }

    private enum InfoTransfom { CurrentHP, CurrentAtk, NextHP, NextAtk }

    #endregion Enums

    #region BasicPopup Methods

    public override PopupType GetPopupType()
    {
        return PopupType.Upgrade;
    }

    public override void SetupUI(Hashtable pAttributeHash)
    {
        Localization loc = Localization.instance;

        def = (Definition)pAttributeHash[ATTKEY_POPUP_DEFINITION];
        config = (Configuration)pAttributeHash[ATTKEY_POPUP_CONFIG];

        string buyUnitKey = pAttributeHash.ContainsKey(KEY_BUY_UNIT) ?
            pAttributeHash[KEY_BUY_UNIT].ToString() : "0";

        // LevelNum is a string, so int.Parse throws on a non-integer; a value of -1 selects the
        // locked branch below.
        currentLevel = int.Parse(Manager.UserProfileManager.GetSelectedProfile().GetCurrectLevel(config, def.Key).LevelNum);

        // Update Info Panel.
        if (config is ArmyUnitConfiguration || config is EnvUnitConfiguration)
        {
            // Army and environment units show a 3D model on the Popup layer instead of the icon
            // sprite, with its local offset chosen by substrings of the key.
            GameObject model = Manager.UpgradeManager.SetUpModel(def);
            model.transform.parent = upgradeIcon.transform.parent;

            Manager.UpgradeManager.SetLayerRecursively(model, LayerMask.NameToLayer("Popup"));
            if (def.Key.Contains("Portal"))
            {
                model.transform.localPosition = new Vector3(0.0f, -55, -8);
            }
            else if (def.Key.Contains("D01"))
            {
                model.transform.localPosition = new Vector3(0.0f, -40, -1);
            }
            else
            {
                model.transform.localPosition = new Vector3(0.0f, -70, -1);
            }
            model.transform.localScale = Vector3.one;


            iconBase.enabled = false;
            upgradeIcon.enabled = false;

            iconShadow.enabled = true;
        }
        else if (def.AttributeMap["icon"] != null)
        {
            upgradeIcon.spriteName = def.GetAttributeValue("icon");
            upgradeIcon.MakePixelPerfect();
            iconBase.enabled = true;
        }


        if (def.AttributeMap["name"] != null)
        {
            infoLabels[(int)InfoLabel.Name].text = loc.Get(def.GetAttributeValue("name"));
        }

        if (def.AttributeMap["upgradeIcon"] != null)
        {
            atkIcon.spriteName = def.GetAttributeValue("upgradeIcon");
        }

        // Specific info.

        if (currentLevel != -1)
        {
            // At a real level, the popup compares this level with the next one, and the level
            // entry's buyUnit replaces the hashtable value.
            ObjectLevelDefinition CurrentLevelDef = (config.GetSpecificLevel(def.Key, currentLevel));

            ObjectLevelDefinition nextLevelDef = (config.GetSpecificLevel(def.Key, currentLevel + 1));

            buyUnitKey = CurrentLevelDef.GetAttributeValue(KEY_BUY_UNIT);

            infoLabels[(int)InfoLabel.Price].text = CurrentLevelDef.GetAttributeValue(KEY_UPGRADE_PRICE);
            infoLabels[(int)InfoLabel.Level].text = loc.Get("txt_Level") + " " + currentLevel.ToString();
            infoLabels[(int)InfoLabel.NextLevel].text = (currentLevel + 1).ToString();

            infoLabels[(int)InfoLabel.UpgradeLabel].text = loc.Get("txt_LevelUp");

            // upgradeAttribute on the definition names which level attribute to show; if it is
            // absent or the level lacks it, SetupAttackText picks a value instead.
            if (def.AttributeMap[KEY_UPGRADE_ATTRIBUTE] != null &&
                CurrentLevelDef.GetAttributeValue((string)def.AttributeMap[KEY_UPGRADE_ATTRIBUTE]) != null)
            {
                infoLabels[(int)InfoLabel.CurAttribute].text = CurrentLevelDef.GetAttributeValue((string)def.AttributeMap[KEY_UPGRADE_ATTRIBUTE]);
            }
            else
            {
                SetupAttackText(InfoLabel.CurAttribute, def, currentLevel);
            }

            if (CurrentLevelDef.HasAttribute("maxLife") &&
                CurrentLevelDef.GetAttributeValue("maxLife") != null)
            {
                infoLabels[(int)InfoLabel.CurLife].text = CurrentLevelDef.GetAttributeValue("maxLife");
            }
            else
            {
                // Without life, the HP row is hidden and the attack row moves to its origin to
                // take its place.
                infoTransform[(int)InfoTransfom.CurrentHP].gameObject.SetActive(false);
                infoTransform[(int)InfoTransfom.CurrentAtk].localPosition = Vector3.zero;
            }

            if (def.AttributeMap[KEY_UPGRADE_ATTRIBUTE] != null &&
                nextLevelDef.GetAttributeValue((string)def.AttributeMap[KEY_UPGRADE_ATTRIBUTE]) != null)
            {
                infoLabels[(int)InfoLabel.NextAttribute].text = nextLevelDef.GetAttributeValue((string)def.AttributeMap[KEY_UPGRADE_ATTRIBUTE]);
            }
            else
            {
                SetupAttackText(InfoLabel.NextAttribute, def, currentLevel + 1);
            }

            if (nextLevelDef.HasAttribute("maxLife") &&
                nextLevelDef.GetAttributeValue("maxLife") != null)
            {
                infoLabels[(int)InfoLabel.NextLife].text = nextLevelDef.GetAttributeValue("maxLife");
            }
            else
            {
                // noneHP depends only on the next level missing maxLife.
                noneHP = true;
            }
        }
        else
        {
            // Lock
            if (def.AttributeMap[KEY_UNLOCK_PRICE] != null)
            {
                // Locked: the price comes from unlockPrice, else upgradePrice, else "0", so the
                // price label is always set.
                infoLabels[(int)InfoLabel.Price].text = def.AttributeMap[KEY_UNLOCK_PRICE].ToString();
            }
            else if (def.AttributeMap[KEY_UPGRADE_PRICE] != null)
            {
                infoLabels[(int)InfoLabel.Price].text = def.AttributeMap[KEY_UPGRADE_PRICE].ToString();
            }
            else
            {
                infoLabels[(int)InfoLabel.Price].text = "0";
            }

            levelPanel.enabled = false;
            infoTransform[(int)InfoTransfom.CurrentHP].gameObject.SetActive(false);
            infoTransform[(int)InfoTransfom.CurrentAtk].gameObject.SetActive(false);

            // qty stays -1 unless the key is found in InGameItemQty or, failing that,
            // BeforeGameItemQty; itemQty then holds the same count that is shown as "x n".
            int qty = -1;

            UserProfile userProfile = Manager.UserProfileManager.GetSelectedProfile();

            if (userProfile.InGameItemQty.TryGetValue(def.Key, out itemQty))
            {
                qty = itemQty;
                isItem = true;
            }
            else if (userProfile.BeforeGameItemQty.TryGetValue(def.Key, out itemQty))
            {
                qty = itemQty;
                isItem = true;
            }

            if (qty != -1)
            {
                infoLabels[(int)InfoLabel.UpgradeLabel].text = loc.Get("txt_Buy");
                infoLabels[(int)InfoLabel.Qty].text = "x " + itemQty;
                infoLabels[(int)InfoLabel.Qty].enabled = true;

                for (int i = 0; i < lvupArrow.Length; ++i)
                    lvupArrow[i].gameObject.SetActive(false);

                upgradeIcon.MakePixelPerfect();

                isItem = true;
            }

            if (!isItem)
            {
                // Locked non-item: level 1 values fill the current column.
                ObjectLevelDefinition nextLevelDef = (config.GetSpecificLevel(def.Key, 1));

                if (nextLevelDef.HasAttribute("maxLife") &&
                     nextLevelDef.GetAttributeValue("maxLife") != null)
                {
                    infoLabels[(int)InfoLabel.CurLife].text = nextLevelDef.GetAttributeValue("maxLife");
                }
                else
                {
                    infoTransform[(int)InfoTransfom.CurrentHP].gameObject.SetActive(false);
                    infoTransform[(int)InfoTransfom.CurrentAtk].localPosition = Vector3.zero;
                }

                if (def.AttributeMap[KEY_UPGRADE_ATTRIBUTE] != null &&
                     nextLevelDef.GetAttributeValue((string)def.AttributeMap[KEY_UPGRADE_ATTRIBUTE]) != null)
                {
                    infoLabels[(int)InfoLabel.CurAttribute].text = nextLevelDef.GetAttributeValue((string)def.AttributeMap[KEY_UPGRADE_ATTRIBUTE]);
                }

                else
                {
                    // With no upgradeAttribute value, the arrows are hidden and the NextAtk row is
                    // activated at the origin, labelled Level 1, with the level-1 attack from
                    // SetupAttackText.
                    for (int i = 0; i < lvupArrow.Length; ++i)
                        lvupArrow[i].gameObject.SetActive(false);

                    infoTransform[(int)InfoTransfom.NextAtk].gameObject.SetActive(true);

                    infoTransform[(int)InfoTransfom.NextAtk].localPosition = Vector3.zero;
                    infoLabels[(int)InfoLabel.NextLevel].text = loc.Get("txt_Level") + " 1";
                    infoLabels[(int)InfoLabel.Level].text = " ";
                    levelPanel.enabled = true;

                    SetupAttackText(InfoLabel.NextAttribute, def, 1);
                }
            }

            // In the locked layout, the name label is shifted down 20 units relative to its
            // current position.
            infoLabels[(int)InfoLabel.Name].transform.localPosition += new Vector3(0, -20, 0);
        }

        // The description shows for items, or when both attack and life are missing, and is hidden
        // otherwise; an item without a Description attribute leaves desc as it was.
        if ((noneAtt && noneHP) || isItem)
        {
            if (def.AttributeMap["Description"] != null)
            {
                desc.enabled = true;
                desc.text = Localization.instance.Get(def.GetAttributeValue("Description"));
            }
        }
        else
        {
            desc.enabled = false;
        }

        // Update Buy Unit Info
        BuyUnit buyUnit = (BuyUnit)Enum.Parse(typeof(BuyUnit), buyUnitKey);

        // Enum.Parse accepts a BuyUnit name or its numeric value as text, so the default "0" maps
        // to the member valued 0; other text throws ArgumentException.
        buyUnitIcon.spriteName = (buyUnit == BuyUnit.Coins ? "icon_money" : "icon_gems");

        int resource = (buyUnit == BuyUnit.Coins ? Manager.UserProfileManager.GetSelectedProfile().Coins : Manager.UserProfileManager.GetSelectedProfile().Gems);

        // The price label text is parsed as a number: a price of 150 against 120 coins turns it
        // red and shows the warning, and a non-numeric price throws FormatException.
        if (resource < float.Parse(infoLabels[(int)InfoLabel.Price].text))
        {
            warningIcon.enabled = true;
            infoLabels[(int)InfoLabel.Price].color = Color.red;
        }
        else {
            warningIcon.enabled = false;
        }

        HideUselessInfo();
    }

    private void SetupAttackText(InfoLabel labelIndex, Definition def, int level)
    {
        // LevelArray is zero-based while levels start at 1, so level 3 reads index 2, and level 0
        // or below is clamped to index 0.
        ObjectLevelDefinition levelDef = (ObjectLevelDefinition)def.LevelArray[Mathf.Max(level - 1, 0)];

        // Special attacks sum damage times hit count. Other configs take the first of
        // attackDamage, rangeAtkDamage, rangeHeal (which also swaps in the heal icon) or damage;
        // with none, both attack rows are hidden and noneAtt is set.
        if (config is SpecialAttackConfiguration)
        {
            float dps = 0;

            for (int j = 0; j < Manager.SpConfig.KEY_ATTACK_DAMAGE.Length; ++j)
            {
                if (levelDef.HasAttribute(Manager.SpConfig.KEY_ATTACK_DAMAGE[j]))
                {
                    // KEY_ATTACK_DAMAGE and KEY_ATTACK_HIT_COUNT are parallel, with damages taken
                    // from the level and hit counts from the definition. Damages 10 and 5 with hit
                    // counts 3 and 2 give 10×3 + 5×2 = 40, and keys the level lacks are skipped.
                    dps += float.Parse(levelDef.GetAttributeValue(Manager.SpConfig.KEY_ATTACK_DAMAGE[j])) * float.Parse(def.GetAttributeValue(Manager.SpConfig.KEY_ATTACK_HIT_COUNT[j]));
                }
            }
            infoLabels[(int)labelIndex].text = dps.ToString();
        }

        else if (levelDef.HasAttribute("attackDamage"))
        {
            infoLabels[(int)labelIndex].text = levelDef.GetAttributeValue("attackDamage");
        }

        else if (levelDef.HasAttribute("rangeAtkDamage"))
        {
            infoLabels[(int)labelIndex].text = levelDef.GetAttributeValue("rangeAtkDamage");
        }

        else if (levelDef.HasAttribute("rangeHeal"))
        {
            atkIcon.spriteName = "icon_Heal";
            infoLabels[(int)labelIndex].text = levelDef.GetAttributeValue("rangeHeal");
        }

        else if (levelDef.HasAttribute("damage"))
        {
            infoLabels[(int)labelIndex].text = levelDef.GetAttributeValue("damage");
        }

        else
        {
            infoTransform[(int)InfoTransfom.CurrentAtk].gameObject.SetActive(false);
            infoTransform[(int)InfoTransfom.NextAtk].gameObject.SetActive(false);
            noneAtt = true;
        }
    }

    /// <summary>
    /// Hides whichever row is missing and moves the remaining one to the origin, or hides both when
    /// both are missing. Items always lose the level panel.
    /// </summary>
    private void HideUselessInfo()
    {
        if (noneAtt && !noneHP)
        {
            infoTransform[(int)InfoTransfom.CurrentAtk].gameObject.SetActive(false);
            infoTransform[(int)InfoTransfom.CurrentHP].localPosition = Vector3.zero;
        }
        else if (!noneAtt && noneHP)
        {
            infoTransform[(int)InfoTransfom.CurrentHP].gameObject.SetActive(false);
            infoTransform[(int)InfoTransfom.CurrentAtk].localPosition = Vector3.zero;
        }

        else if (noneAtt && noneHP)
        {
            infoTransform[(int)InfoTransfom.CurrentHP].gameObject.SetActive(false);
            infoTransform[(int)InfoTransfom.CurrentAtk].gameObject.SetActive(false);
        }

        if (isItem)
        {
            levelPanel.enabled = false;
        }
    }

    #endregion BasicPopup Methods
}
