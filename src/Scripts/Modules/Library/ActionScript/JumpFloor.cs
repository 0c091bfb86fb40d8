/*
 * Moves a character to a random floor by fading it out, shifting its root, then fading it back in.
 * OnEnter picks a floor index in [0, NumberOfFloor) and an x within the middle 60% of the screen
 * width, centred on zero. It then asks EnvManager for the matching position on that floor. Each
 * fixed step changes the skeleton alpha by 0.08. The root moves once alpha falls below zero, and
 * the idle event is sent once alpha rises above one. OnExit restores full opacity.
 */
using System;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.Game)]
  [Tooltip(" on a Game Object.")]
	public class JumpFloor : FsmStateAction
	{
		[RequiredField]
    [Tooltip("Character ")]
    [CheckForComponent(typeof(Character))]
    public FsmOwnerDefault gameObject;

    // this one change position
    [Tooltip("Character root ")]
    [RequiredField]
    public FsmOwnerDefault root;

    [Tooltip("Event to Idle.")]
    public FsmEvent sendIdleEvent;

    private MPGenerator mpGenerater;
    private EnvManager envManager;

    private Character unit;

    private float duration = 5f;

    private Vector3 targetPos;
    private bool fadeOut;

		public override void Reset()
		{
			gameObject = null;
		}

    public override void Awake()
    {
      Fsm.HandleFixedUpdate = true;

      var go = Fsm.GetOwnerDefaultTarget(gameObject);
      unit = go.GetComponent<Character>();
    }

    public override void OnEnter()
    {
      var gameCore = GameObject.Find("GameCore");
      if (gameCore != null)
      {
        envManager = gameCore.GetComponent<EnvManager>();
        mpGenerater = gameCore.GetComponent<MPGenerator>();
      }

      var newFloor = UnityEngine.Random.Range(0, envManager.NumberOfFloor);
      // Example: on a 1000-pixel-wide screen Range returns 200 to 800, and subtracting 500 gives
      // -300 to 300.
      var xPos = UnityEngine.Random.Range(Screen.width*0.2f, Screen.width*0.8f) - Screen.width/2;

      targetPos = envManager.GetPositionOnTargetFloor(
        new Vector3(xPos, Fsm.GetOwnerDefaultTarget(root).transform.position.y, Fsm.GetOwnerDefaultTarget(root).transform.position.z), newFloor);

      fadeOut = true;
    }

    public override void OnFixedUpdate()
    {
      if (fadeOut)
      {
        // Starting from 1, alpha drops below zero after 13 steps (1 − 13 × 0.08 = −0.04).
        unit.CharAnimation.skeleton.A -= 0.08f;
        if (unit.CharAnimation.skeleton.A < 0f)
        {
          fadeOut = false;
          Fsm.GetOwnerDefaultTarget(root).transform.position = targetPos;
        }
      }
      else
      {
        unit.CharAnimation.skeleton.A += 0.08f;
        if (unit.CharAnimation.skeleton.A > 1f)
        {
          Fsm.Event(sendIdleEvent);
        }
      }
    }

    public override void OnExit()
    {
      // Restores full opacity whenever the state is left, including when it is left midway through
      // the fade.
      unit.CharAnimation.skeleton.A = 1f;
    }
	}
}
