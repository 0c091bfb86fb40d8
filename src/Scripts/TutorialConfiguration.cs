/*
 * Loads tutorial definitions from an XML asset and returns the steps of one section. It finds the
 * section by "Section" plus its number and each step by "Tutorial" plus an index. The section
 * lookup loads the definitions on demand if Awake has not run.
 */
using System.Collections;
using UnityEngine;

public class TutorialConfiguration : Configuration
{

		public const string KEY_TUTORIAL_TYPE    = "tutorialType";
		public const string KEY_TUTORIAL_SECTION = "Section";
		public const string KEY_CAMERA_POSITION  = "cameraXPosition";
		public const string KEY_MESSAGE          = "message";
		public const string KEY_MESSAGE_TAG      = "messageTag";
		public const string KEY_NEXT_LABEL       = "nextButtonLabel";
		public const string KEY_SKIP_LABEL       = "skipButtonLabel";
		public const string KEY_TUTOR_FACE       = "tutorFace";
		public const string KEY_CHAR_DIRECTION   = "charDirection";
		public const string KEY_DIALOG_POSITION  = "dialogPosition";
		public const string KEY_POINT_POSITION   = "pointerPosition";
		public const string KEY_POINT_MOVEMENT   = "pointerMovement";
		public const string KEY_ARROW_POSITION   = "arrowPosition";
		public const string KEY_ARROW_DIRECTION  = "arrowDirection";
		public const string KEY_CAMERA_TARGET    = "cameraTarget";
		public const string KEY_TUTORIAL_CHECKING= "tutorialChecking";
		public const string KEY_TUTORIAL_ACTION  = "tutorialAction";
		public const string KEY_END_TUTORIAL     = "endTutorial";
		public const string KEY_SOUND     		 = "sound";
		public const string KEY_SOUND_DURATION   = "soundDuration";
    public TextAsset tutorialDefinitionXmlName;

    public TutorialConfiguration()
    {

    }

void Awake()
{
	configType = ConfigType.Tutorial;
	LoadDefinitions();
}

public void LoadDefinitions()
{

	DefinitionXMLName = tutorialDefinitionXmlName;
	base.ParseDefinitions();
	DefinitionsLoaded = true;
}

public ArrayList GetTutorialListBySection(int section)
{
	if (!DefinitionsLoaded)
	{
		LoadDefinitions();
	}
	// No padding is applied, so section 2 reads "Section2" and section 10 reads "Section10".
	Definition sectionDefinition = GetDefinitionByInternalKey(KEY_TUTORIAL_SECTION + section);
    ArrayList list = new ArrayList();
    Debug.Log("sectionDef id:" + section + " Count : " + sectionDefinition);
    // Indexes run from 0 to the child count minus one, so with three children "Tutorial0" to
    // "Tutorial2" are checked. Steps that are missing are skipped by the null check, and the list
    // keeps index order.
    for (int i = 0; i < sectionDefinition.ChildObjectMap.Count; i++)
    {
      if (sectionDefinition.ChildObjectMap["Tutorial"+i]!=null)
      {
        Definition tutorialDef = (Definition)sectionDefinition.ChildObjectMap["Tutorial"+i];
            list.Add(tutorialDef);
        }


    }

    return list;
    }
}
