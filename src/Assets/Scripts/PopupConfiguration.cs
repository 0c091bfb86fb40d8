/*
 * Reads popup definitions from an XML asset and looks them up by a key made of an internal prefix
 * such as "dialog_" or "message_" plus a sub key or a three-digit id. The hash variants return a
 * copy of a definition's attributes so callers can add entries to it. The dialog and message
 * variants also fill in a default PopupType when the definition has none.
 */
using UnityEngine;
using System.Collections;

public class PopupConfiguration : Configuration
{
    public const string TEMPLATE_KEY_YES_NO = "YesNo";
    public const string TEMPLATE_KEY_OK = "OK";
    public const string TEMPLATE_KEY_CANCEL = "Cancel";
    public const string TEMPLATE_KEY_CLOSE = "Close";

    public const string KEY_MESSAGE_INTERNAL_KEY = "message_";
    public const string KEY_DIALOG_INTERNAL_KEY = "dialog_";
    public const string KEY_HINTS_INTERNAL_KEY = "hints_";

    private const string KEY_MESSAGE = "Message";
    private const string KEY_MESSAGES = "MessageList";

    /// <summary>
    /// Ids are zero-padded to three digits, so GetPopupSetting("dialog_", 7) looks up "dialog_007".
    /// Ids of 1000 or more keep all their digits.
    /// </summary>
    private const string KEY_ID_FORMAT = "000";

    public TextAsset dialogDefinitionXMLName;

    void Awake()
    {
        configType = ConfigType.Dialog;
        LoadDefinitions();
    }

    public void LoadDefinitions()
    {

        DefinitionXMLName = dialogDefinitionXMLName;
        base.ParseDefinitions();
        DefinitionsLoaded = true;
    }

    public Definition GetPopupSetting(string pKey)
    {
        ArrayList keys = new ArrayList();
        keys.Add(pKey);

        return GetDefinitionByKeyPath(keys);
    }

    public Definition GetPopupSetting(string pInternalKey, string pSubKey)
    {
        return GetPopupSetting(pInternalKey + pSubKey);
    }

    public Definition GetPopupSetting(string pInternalKey, int pId)
    {
        return GetPopupSetting(pInternalKey, pId.ToString(KEY_ID_FORMAT));
    }

    public Hashtable GetPopupSettingHash(string pKey)
    {
        Definition popupDef = GetPopupSetting(pKey);

        // Hashtable.Clone is shallow: keys added to the copy leave the definition untouched, but
        // object values are still shared with it.
        return popupDef.AttributeMap.Clone() as Hashtable;
    }

    public Hashtable GetPopupSettingHash(string pInternalKey, string pSubKey)
    {
        return GetPopupSettingHash(pInternalKey + pSubKey);
    }

    public Hashtable GetPopupSettingHash(string pInternalKey, int pId)
    {
        return GetPopupSettingHash(pInternalKey, pId.ToString(KEY_ID_FORMAT));
    }

    public Hashtable GetDialogSettingHash(int pDialogId)
    {
        Definition childDef = GetPopupSetting(KEY_DIALOG_INTERNAL_KEY, pDialogId);
        Hashtable dialogMap = childDef.AttributeMap.Clone() as Hashtable;
        // The MessageList child's own attribute map is stored here, not a copy, so changes made to
        // it reach the definition. Hashtable.Add throws if the dialog's attributes already hold a
        // MessageList key.
        dialogMap.Add(KEY_MESSAGES, (childDef.ChildObjectMap[KEY_MESSAGES] as Definition).AttributeMap);

        if (!dialogMap.ContainsKey("PopupType"))
        {
            dialogMap.Add("PopupType", PopupType.Dialog);
        }

        return dialogMap;
    }

    public Hashtable GetMessageSettingHash(string pMessageSubKey)
    {
        Hashtable messageMap =  GetPopupSettingHash(KEY_MESSAGE_INTERNAL_KEY, pMessageSubKey);

        if (!messageMap.ContainsKey("PopupType"))
        {
            messageMap.Add("PopupType", PopupType.Message);
        }

        return messageMap;
    }

    public int GetTotalDialogs()
    {
        return DefParser.GetTotalChildren();
    }
}
