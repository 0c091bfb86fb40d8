/*
 * Unlocks map-progress achievements by comparing the selected profile's last dungeon and stage
 * with the dungeon and stage attributes of each configured map achievement. ProcessMapAchievemnt
 * loads the unlocked list, appends any newly reached keys, and writes the list back through the
 * user profile manager only when something was added.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class AchievementManager : MonoBehaviour {
	
	private void OnEnable()
	{
		if(Manager.CurrentStore == Enum.GetName(typeof(Manager.Store), Manager.Store.Amazon))
		{
		}
	}
	
	private void OnDisable()
	{
		if(Manager.CurrentStore == Enum.GetName(typeof(Manager.Store), Manager.Store.Amazon))
		{
		}		
	}
	
	
	
	public AchievementManager() {
	}
	
	
	public void Start(){
		
	}
	
    public void ProcessMapAchievemnt()
    {
		List<string> unlockedAchievements = Manager.UserProfileManager.loadAchievementList();
		int currentDungeon = Manager.UserProfileManager.GetSelectedProfile().GetLastDungeon();
		int currentStage = Manager.UserProfileManager.GetSelectedProfile().GetLastStage(currentDungeon);
		
		List<Definition> mapAchievements = Extensions.ArrayToList<Definition>(Manager.AchConfig.CompleteMapList) ;
		bool isNewAchievementAdded = false;
		
		for (int i=0;i<mapAchievements.Count;i++)
		{
			
			// Only definitions that carry both attributes and are not yet unlocked are considered;
			// both values must be numeric strings, or int.Parse throws.
			if (mapAchievements[i].AttributeMap.Contains("dungeon") && mapAchievements[i].AttributeMap.Contains ("stage") && !unlockedAchievements.Contains(mapAchievements[i].Key))
			{
				
				int achDungeon = int.Parse((string)mapAchievements[i].AttributeMap["dungeon"]);
				int achStage =  int.Parse((string)mapAchievements[i].AttributeMap["stage"]);
				
				// An achievement unlocks once the player is past it: with last dungeon 2 and stage
				// 3, dungeon 1 stage 9 and dungeon 2 stage 2 unlock, but dungeon 2 stage 3 does
				// not.
				if(currentDungeon > achDungeon || (currentDungeon == achDungeon && currentStage > achStage))
				{
					Debug.Log("get map achievement "+mapAchievements[i].Key);
					unlockedAchievements.Add(mapAchievements[i].Key);
					isNewAchievementAdded = true;
					// On the Amazon store the scan continues, so every qualifying achievement
					// unlocks in one call; on other stores it stops after the first one, and the
					// rest wait for later calls.
					if(Manager.CurrentStore == Enum.GetName(typeof(Manager.Store), Manager.Store.Amazon))
					{
						
						continue;
						
					}
					else
					{
						break;
						
					}
				}
			}
		}
		
		// The profile is written only when the list grew.
		if(isNewAchievementAdded)
		{

			Manager.UserProfileManager.SaveAchievement(unlockedAchievements);

		}
		
    }
	
	private void updateAchievementFailedEvent(string param)
	{
		
	}
	
	private void updateAchievementSucceededEvent()
	{
	}
}
