/*
 * Loads storyboard definitions from an XML asset, finds a shot by its four-digit id and returns
 * that shot's actions in numeric order. Shot and action keys are built by zero-padding numbers, so
 * the XML keys must use the same widths.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StoryboardConfiguration : Configuration
{
    public const string KEY_SHOT_INTERNAL_KEY = "shot";
    public const string KEY_ACTION_INTERNAL_KEY = "action";

    public const string KEY_CHECKING_KEY = "checking";
    public const string KEY_CHECKING_TYPE = "checkingType";
    public const string KEY_CHECKING_VALUE = "targetValue";
    public const string KEY_CHECKING_TARGET = "target";
    public const string KEY_TARGET_UILAYOUT = "targetUILayout";


    public const string KEY_ACTION_TYPE 	= "actionType";
    public const string KEY_ACTOR_ID 		= "actorID";
    public const string KEY_ACTOR_UNIT_KEY 	= "actorUnit";
    public const string KEY_START_POINT 	= "startPoint";
    public const string KEY_END_POINT 		= "endPoint";
    public const string KEY_ACT_SPEED 		= "speed";
    public const string KEY_ACT_DIRECTION	= "Direction";
    public const string KEY_ANIMATION       = "animation";
    public const string KEY_LOOP_TIME 		= "loopTime";
    public const string KEY_DIALOG_ID 		= "dialogID";
    public const string KEY_SETTING_KEY     = "setting";
    public const string KEY_SETUP_TYPE      = "setupType";
    public const string KEY_SETUP_VALUE     = "setupValue";

    public const string KEY_CAMERA_FOCUS    = "cameraFocus";

    public const string KEY_HINTS = "hints";
    public const string KEY_KEEP_REF = "keepRef";

    public TextAsset storyboardDefinitionXMLName;

    public StoryboardConfiguration()
    {

    }

    void Awake()
    {
        configType = ConfigType.StoryBoard;
        LoadDefinitions();
    }

    public void LoadDefinitions()
    {

        DefinitionXMLName = storyboardDefinitionXMLName;
        base.ParseDefinitions();
        DefinitionsLoaded = true;
    }

    public Definition GetShotDefinition(int shotId)
    {
        ArrayList keys = new ArrayList();
        // Shot 12 becomes "shot0012"; ids of 10000 or more keep all their digits.
        keys.Add(KEY_SHOT_INTERNAL_KEY + shotId.ToString("0000"));

        return GetDefinitionByKeyPath(keys);
    }

    public List<Definition> GetShotActionList(int shotId)
    {
        List<Definition> list = new List<Definition>();

        Definition def = GetShotDefinition(shotId);

        // Checks keys from "action01" up to the child count, so with three children only action01
        // to action03 are looked for. Missing numbers are skipped. Children with other names still
        // count toward the limit, and an action numbered past the count is not returned.
        for (int i = 1; i <= def.ChildObjectMap.Count; i++)
        {
            if (def.ChildObjectMap.ContainsKey(KEY_ACTION_INTERNAL_KEY + i.ToString("00")))
            {
                // List order follows the action number, not the map's order.
                list.Add((Definition)def.ChildObjectMap[KEY_ACTION_INTERNAL_KEY + i.ToString("00")]);
            }
        }

        return list;
    }

    public int GetTotalShots()
    {
        return DefParser.GetTotalChildren();
    }

}
