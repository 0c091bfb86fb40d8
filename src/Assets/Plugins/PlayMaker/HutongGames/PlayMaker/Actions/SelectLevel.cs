/*
 * A PlayMaker action that sets up level-selection state on entry. That state is the total level
 * count from the level configuration's parser, the profile manager, dungeon page 0, and no pending
 * level. OnGUI2 draws an immediate-mode toggle that shows or hides a grid of level buttons for the
 * current dungeon. It also draws labels for the dungeon and the selected hero, plus a confirmation
 * prompt for the last tapped level. Tapping a level button saves the selected profile through
 * LoadNextDungeon.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Game Logic - Level Selection")]
	[Tooltip("Select level from UI")]
	public class SelectLevel : FsmStateAction
	{	
		[CheckForComponent(typeof(LevelConfiguration))]
		[RequiredField]
		[Tooltip("Level Configuration")]
		public FsmOwnerDefault levelConfigObject;
		[CheckForComponent(typeof(UserProfileManager))]
		[RequiredField]
		[Tooltip("UserProfileManager")]
		public FsmOwnerDefault userProfileMgrObject;
		public FsmEvent sendEvent;
		
		private UserProfileManager userProfileMgr;
		private int currentDungeon;
		private int totalLevel;
		private int lastTouchLevel;
		
		public bool showLevels = false;
		
		public override void Reset()
		{
			sendEvent = null;

			currentDungeon = 0;
			totalLevel = 0;
			
			showLevels = false;
		}

		public override void OnEnter()
		{
			LevelConfiguration levelConfiguration = Manager.LevelConfig;
			totalLevel = levelConfiguration.DefParser.GetTotalChildren();
			userProfileMgr = Manager.UserProfileManager;
			
			currentDungeon = 0;
			// A value of -1 means no level has been tapped yet, which keeps the confirmation label
			// hidden.
			lastTouchLevel = -1;
			
			showLevels = false;
		}
		
		private void OnGUI2()
		{
			//level button
			string text = "";
			
			if(!showLevels)
				text = "Shows Levels";
			else
				text = "Hide Levels";
			
			if (GUI.Button(new Rect(Screen.width/2+10, 10, 150, 30), text))
            {
                showLevels = !showLevels;
            }
			
			if(!showLevels)
				return;
			
			Vector2 levelPoint = new Vector2(Screen.width/2 - 45*5, 50);
			
			GUI.Label(new Rect(110,10,200,20), "Dungeon :" + (currentDungeon + 1));
			
			if(userProfileMgr != null && userProfileMgr.GetSelectedHero() != null)
				GUI.Label(new Rect(Screen.width - 150,10,200,20), "Selected Hero:" + userProfileMgr.GetSelectedHero());
			
			if(lastTouchLevel != -1)
				GUI.Label(new Rect(10,30,200,20), "Confirm to level " + lastTouchLevel + "?\ntap again to confirm");
			
			// This counts the levels from the current dungeon's first level to the total. For
			// example, with totalLevel 25 and currentDungeon 1, delta is 15, giving buttons for
			// levels 11 to 25.
			int delta = totalLevel - currentDungeon * 10;
			
			for(int i=0; i < delta; i++)
			{
				int level = currentDungeon*10 + i + 1;
				
				// The grid has ten buttons per row, 45 pixels apart. It starts 225 pixels left of
				// the screen centre and 50 pixels down.
				if(GUI.Button(new Rect(levelPoint.x + 45*(i%10), levelPoint.y+ 45*(i/10), 40, 40), "Lv " + level))
				{
					// Every tap saves once and records the level for the prompt. Tapping the same
					// level again saves a second time within that click.
					LoadNextDungeon(level);
					if(lastTouchLevel != level)
					{
						lastTouchLevel = level;	
					}
						
					else if(lastTouchLevel == level)
					{
						LoadNextDungeon(level);
					}
				}
			}
		}
		
		void LoadNextDungeon(int nextDungeon)
		{
			// This saves the selected profile through the profile manager.
			userProfileMgr.GetSelectedProfile().SaveUserProfile();
		}
	}
}
