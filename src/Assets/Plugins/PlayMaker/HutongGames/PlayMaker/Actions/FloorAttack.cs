/*
 * A PlayMaker action that moves a boss floor by floor across repeated entries of its state, using
 * fields that persist between entries. The first entry parks the boss's parent at resetPos, can
 * snap it to the hero's floor, and sets loopCount from the floors above the hero. Each later entry
 * moves the boss to the next floor. OnExit counts loopCount down; at zero it clears startLoop,
 * resets the boss cooldown and sends sendIdleEvent.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Character)]
	[Tooltip(" on a Game Object.")]
	public class FloorAttack : FsmStateAction
    {
        [Tooltip("Character ")]
        [RequiredField]
		[CheckForComponent(typeof(Character))]
		public FsmOwnerDefault gameObject;
        [Tooltip("Event to loop.")]
        public FsmEvent sendEvent;
        [Tooltip("Event to Idle.")]
        public FsmEvent sendIdleEvent;
        BossAction bossAction;
        EnvManager envManager;
        UnitManager unitManager;
        Unit unit;
        public FsmBool LoopToUpperFloor;
        public FsmBool center;
        public int loopCount;
        public bool startLoop;
        /// <summary>
        /// This is the off-stage parking spot for the boss's parent; Awake and every first entry
        /// move it here.
        /// </summary>
        Vector3 resetPos = new Vector3(-3000, 50, -200);

		public override void Reset()
		{
            resetPos = new Vector3(-3000, 50, -200);
            gameObject = null;
		}
		
		public override void Awake()
        {
            Fsm.HandleFixedUpdate = true;
            // Awake runs when the FSM initializes, so the boss is parked before any state is
            // entered.
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
            go.transform.parent.localPosition = resetPos;
		}

        public override void OnEnter()
        {
            GameObject gameCore = GameObject.Find("GameCore");
            if (gameCore != null)
            {
                envManager = gameCore.GetComponent<EnvManager>();
                unitManager = gameCore.GetComponent<UnitManager>();
            }
            GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
            bossAction = go.GetComponent<BossAction>();
            if (unit == null)
                unit = go.GetComponent<Unit>();
            if (!startLoop)
            {
                go.transform.parent.localPosition = resetPos;
                // The boss chases the hero's floor only if BossAction asks for it and a summoned
                // hero exists. Otherwise the boss stays parked and loopCount keeps its old value.
                if (bossAction.ChaseHeroFloor && unitManager.SummonedHero != null)
                {
                    Vector3 HeroPos=unitManager.SummonedHero.transform.parent.localPosition;
                    if (center.Value)
                    {
                        go.transform.parent.localPosition = new Vector3(0, HeroPos.y, resetPos.z);
                    }
                   
                     if (LoopToUpperFloor.Value)
                        {
                            // This counts the floors above the hero. For example, with 5 floors
                            // and the hero on floor 1, loopCount is 5 - 1 - 1 = 3.
                            loopCount = envManager.NumberOfFloor - 1 - envManager.GetFloorNumberFromPositionY(HeroPos.y);
                        }
                    
                }
                // Later entries take the else branch until the loops run out.
                startLoop = true;
            }
            else
            {             
                // When loopCount is zero, the idle path runs here, and the placement below still
                // runs during the same entry.
                if (loopCount <= 0)
                {
                    startLoop = false;
                    bossAction.ResetCooldown();
                    Fsm.Event(sendIdleEvent);
                }
                if (center.Value)
                {
                    // The target floor index is NumberOfFloor - 1 - loopCount, which rises as
                    // loopCount falls. For example, with 5 floors and loopCount 3 the boss goes to
                    // floor 1, then to floors 2, 3 and 4 as OnExit decrements loopCount.
                    Vector3 pos = envManager.GetPositionOnTargetFloor(go.transform.parent.localPosition, envManager.NumberOfFloor - 1 - loopCount);
                    go.transform.parent.localPosition = new Vector3(0, pos.y, resetPos.z);
                }
            } 

        }
        public override void OnExit()
        {
            // Each exit uses up one loop, and an exit at zero ends the sequence.
            if (loopCount > 0)
                loopCount--;
            else
            {
                startLoop = false;
                bossAction.ResetCooldown();
                Fsm.Event(sendIdleEvent);
            }
        }
    }
}
