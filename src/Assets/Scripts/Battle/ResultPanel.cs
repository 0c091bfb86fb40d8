/*
 * Fills in the battle result panel for the current game mode. Start caches the level and item
 * managers from GameCore and reads the selected profile. It then prepares the award text: the
 * level's award attribute in PVE, or a fixed value with the collected-coin row hidden in PVP and
 * FakePVP. SetupResult depends on Start having run. It sets the title sprite, the award, collected
 * and total labels, and shifts the layout for a win, a loss or any other outcome.
 */
using UnityEngine;

public class ResultPanel : MonoBehaviour 
{
	public UISprite resultTitle;
	public UISprite award;
	public UISprite awardGoldIcon;
	public UISprite collected;
	public UISprite collectedGoldIcon;
	
	public GameObject result;
	
	/// <summary>
	/// Index 0 shows the award, index 1 the collected coins, and index 2 the total.
	/// </summary>
	public UILabel[] resultInfo;
	
	UserProfile userProfile;
	LevelManager levelMgr;
	ItemManager itemMgr;
	string awardValue;
	
	// Use this for initialization
	public void Start () 
	{
		levelMgr = GameObject.Find("GameCore").GetComponent(typeof(LevelManager)) as LevelManager;
		itemMgr = GameObject.Find("GameCore").GetComponent(typeof(ItemManager)) as ItemManager;
		
		userProfile = Manager.UserProfileManager.GetSelectedProfile();
		
		switch(userProfile.GameMode)
		{
		case GamePlayMode.PVE:
			// The award comes from the level definition for the profile's current dungeon and
			// stage. It is kept as a string and only parsed when a win is shown.
			Definition levelDefinition = Manager.LevelConfig.GetLevelSetting(Manager.DungeonConfig.GetStageLevel(userProfile.CurrentDungeon, userProfile.CurrentStage));
			awardValue = levelDefinition.AttributeMap["award"] as string;
			break;
		case GamePlayMode.PVP:
		case GamePlayMode.FakePVP:
			collected.enabled = false;
			collectedGoldIcon.enabled = false;
			resultInfo[1].enabled = false;
			resultInfo[1].text = "0";
			awardValue = "999";
			break;
		}
	}
	
	public void SetupResult()
	{
		if( levelMgr.playerWinLose == PlayerWinLose.Win )
		{
			resultTitle.spriteName = "result_title_victory";
			
			resultInfo[0].text = awardValue;
			
			switch(userProfile.GameMode)
			{
			case GamePlayMode.PVE:
				resultInfo[1].text = itemMgr.CollectedCoin.ToString();

				// A PVE win shows the award plus the coins; for example, an award of 100 with 25
				// coins shows 125. Both labels must hold integer text for int.Parse to succeed.
				resultInfo[2].text = ((int.Parse(resultInfo[0].text) + int.Parse(resultInfo[1].text)) ).ToString();
				break;
				case GamePlayMode.PVP:
				case GamePlayMode.FakePVP:
				// Without the collected row, the result block moves up 60 and the award row moves
				// down 45 to close the gap. The total equals the award.
				result.transform.localPosition += new Vector3(0, 60, 0);
				
				award.transform.localPosition += new Vector3(0, -45, 0);
				awardGoldIcon.transform.localPosition += new Vector3(0, -45, 0);
				resultInfo[0].transform.localPosition += new Vector3(0, -45, 0);
				
				resultInfo[2].text = ( int.Parse(resultInfo[0].text) ).ToString();
				break;
			}
		}
		else if( levelMgr.playerWinLose == PlayerWinLose.Lose )
		{
			switch(userProfile.GameMode)
			{
			case GamePlayMode.PVE:
				// A PVE loss hides the award row but still shows the coins collected.
				award.enabled = false;
				awardGoldIcon.enabled = false;
				resultInfo[0].enabled = false;
				resultInfo[1].text = itemMgr.CollectedCoin.ToString();
				break;
			case GamePlayMode.PVP:
			case GamePlayMode.FakePVP:
				resultInfo[0].text = "0";
				award.transform.localPosition += new Vector3(0, -45, 0);
				awardGoldIcon.transform.localPosition += new Vector3(0, -45, 0);
				resultInfo[0].transform.localPosition += new Vector3(0, -45, 0);
				break;
			}
			// Every loss shows a total of 0 and lifts the result block by 60.
			resultInfo[2].text = "0";
			
			Vector3 tempPos = result.transform.localPosition;
			tempPos.y = tempPos.y + 60;
			result.transform.localPosition = tempPos;
			resultTitle.spriteName = "result_title_fail";
		}
		else
		{
			// Any outcome other than Win or Lose hides every amount and shows the fail title.
			resultInfo[0].enabled = false;
			award.enabled = false;
			awardGoldIcon.enabled = false;
			collected.enabled = false;
			collectedGoldIcon.enabled = false;
			resultInfo[1].enabled = false;
			resultInfo[2].enabled = false;
			resultTitle.spriteName = "result_title_fail";
		}
		
		// This resizes the title sprite to match the pixel size of its newly set image.
		resultTitle.MakePixelPerfect();
	}
}
