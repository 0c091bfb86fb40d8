	/*
	 * PlayMaker action that, on entering its state, looks up the UserProfileManager component on
	 * the configured owner object and caches it; Reset zeroes the stored dungeon index.
	 */
	#region Using Directives

using UnityEngine;

#endregion

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Game Logic - Level Selection")]
	[Tooltip("Select level from UI")]
	public class LoadGameLevel : FsmStateAction
	{
		[RequiredField]
		[CheckForComponent(typeof(UserProfileManager))]		
		[Tooltip("UserProfileManager")]
		public FsmOwnerDefault userProfileMgrObject;
		
		private UserProfileManager userProfileMgr;
		
		private int currentDungeon;

		public override void Reset()
		{	
			currentDungeon = 0;
		}

		public override void OnEnter()
		{			
			GameObject userProfileObject = Fsm.GetOwnerDefaultTarget(userProfileMgrObject);
			// GetComponent returns null if the target object has no UserProfileManager.
			userProfileMgr = userProfileObject.GetComponent<UserProfileManager>();
		}
	}
}
