/*
 * A PlayMaker action that, on state entry, repositions the parent of the owning unit and then
 * calls GoToHell on its Unit with the configured dead duration. The placement is picked from three
 * cases in order: the summoned hero's floor height, the origin row, or where the unit already
 * stands.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Character)]
	[Tooltip("Just go to hell.")]
	public class BossGoToHell : FsmStateAction
    {
        [CheckForComponent(typeof(Unit))]
        [Tooltip("Character going to hell.")]
        [RequiredField]
        public FsmOwnerDefault gameObject;
        [RequiredField]
        [CheckForComponent(typeof(FsmBool))]
        [Tooltip("die in hero floor?")]
        public FsmBool dieInHeroFloor;
         [RequiredField]
         [CheckForComponent(typeof(FsmBool))]
        [Tooltip("use last stant Position?")]
        public FsmBool useLastStand;
        [Tooltip("DestoryAnimation?")]
        public FsmFloat deadDuration;
        EnvManager envManager;
        UnitManager unitManager;
		public override void Reset()
		{
			gameObject = null;
		}
		
		public override void OnEnter()
        {
			GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
			
			Unit unit = go.GetComponent<Unit>();
            // The hero-floor case takes priority over useLastStand. In that case x becomes 0, y
            // copies the hero parent's local y, and z keeps the unit's own depth.
            if (dieInHeroFloor.Value)
            {
                GameObject gameCore = GameObject.Find("GameCore");
                if (gameCore != null)
                {
                    envManager = gameCore.GetComponent<EnvManager>();
                    unitManager = gameCore.GetComponent<UnitManager>();
                }
                Vector3 HeroPos = unitManager.SummonedHero.transform.parent.localPosition;
                go.transform.parent.localPosition = new Vector3(0, HeroPos.y, go.transform.parent.localPosition.z);
            }
            else if (!useLastStand.Value)
            {
               // This branch runs only when both dieInHeroFloor and useLastStand are false. It
               // zeroes x and y and keeps z. When useLastStand is true, the position stays as it
               // is.
               unit.transform.parent.localPosition= new Vector3(0, 0,unit.transform.parent.localPosition.z);
            }
            // This runs in every case after the move, so the unit dies at its new position.
            unit.GoToHell(deadDuration.Value);
		}
		
	}
}
