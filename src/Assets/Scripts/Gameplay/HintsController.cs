using UnityEngine;

public class HintsController : MonoBehaviour {
	private UserProfile currentProfile;

	public int targetStage;
	public string[] dialogKeyList;
	public string[] hintsKeyList;

	void Start()
	{
		currentProfile = Manager.UserProfileManager.GetSelectedProfile();
		int stageLevel = Manager.DungeonConfig.GetStageLevel(currentProfile.CurrentDungeon, currentProfile.CurrentStage);
		if(targetStage == stageLevel)
		{
			StartHints();
		}
		else
		{
			this.enabled = false;
		}
	}

	void StartHints()
	{

	}
}
