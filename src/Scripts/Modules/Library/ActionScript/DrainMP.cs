/*
 * Enemy attack that drains a share of the player's MP after an interval, or, when isEffect is set,
 * launches three trailing effects from the home portal toward the owner instead. Awake caches the
 * owner's Unit. OnEnter reads Interval and DrainMP from that unit's level attributes, keeping 3
 * seconds and 0.05 when they are absent, and looks up the managers on the GameCore object. It then
 * either arms the countdown or spawns the effects. OnFixedUpdate counts the interval down only in
 * the non-effect mode.
 */
using System;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Attak of a enemy, it drains player's mp.
	/// </summary>
	[ActionCategory(ActionCategory.Game)]
  [Tooltip(" on a Game Object.")]
	public class DrainMP : FsmStateAction
	{
    private const string KEY_DRAIN_MP = "DrainMP";
    private const string KEY_DURATION = "Interval";

		[RequiredField]
    [Tooltip("Character ")]
    [CheckForComponent(typeof(Character))]
    public FsmOwnerDefault gameObject;

    [Tooltip("Event to Attak.")]
    public FsmEvent sendAttackEvent;

    [Tooltip("Event to swap floor.")]
    public FsmEvent sendSwapFloorEvent;

    private MPGenerator mpGenerater;
    private EnvManager envManager;
    private UnitManager unitManager;
    private Unit unit;

    private float mpGenRate = 5f;
    private float drainMPPercentage = 0.05f;
    private float resetDuration = 3f;
    private float duration = 3f;

    public FsmBool isEffect;
    public GameObject effectPrefab;

		public override void Reset()
		{
			gameObject = null;
		}

    public override void Awake()
    {
      Fsm.HandleFixedUpdate = true;

      var go = Fsm.GetOwnerDefaultTarget(gameObject);
      unit = go.GetComponent<Unit>();
    }

    public override void OnEnter()
    {
      // get parameter from configure
      var level = Manager.ArmyUnitConfig.GetSpecificLevel(unit.SummonKey, unit.SummonLevel);
      if (level.AttributeMap.Contains(KEY_DURATION))
      {
        // Attribute values are stored as strings; float.Parse throws if the text is not a number.
        resetDuration = float.Parse((string)level.AttributeMap[KEY_DURATION]);
      }
      if (level.AttributeMap.Contains(KEY_DRAIN_MP))
      {
        drainMPPercentage = float.Parse((string)level.AttributeMap[KEY_DRAIN_MP]);
      }

      // The lookup runs only while no MPGenerator is cached, so once GameCore has been found it is
      // not searched again on later entries.
      if (mpGenerater == null)
      {
        var gameCore = GameObject.Find("GameCore");
        if (gameCore != null)
        {
          envManager = gameCore.GetComponent<EnvManager>();
          unitManager = gameCore.GetComponent<UnitManager>();
          mpGenerater = gameCore.GetComponent<MPGenerator>();
        }
      }

      if (!isEffect.Value)
      {
        // The countdown restarts from the configured interval on every entry.
        duration = resetDuration;
      }
      else
      {
        var count = 3;
        for (int i = 0; i < count; i++)
        {
          var effect = (GameObject)UnityEngine.Object.Instantiate(effectPrefab);
          var effectScript = effect.GetComponent<TailTargetEffect>();

          var portalPos = unitManager.HomePortal.transform.parent.position;
          // Effects start 50 units above the portal's parent and aim 50 units above the owner's
          // parent, both at z 0.
          effectScript.transform.position = new Vector3(portalPos.x, portalPos.y + 50, 0);

          var heroPos = Fsm.GetOwnerDefaultTarget(gameObject).transform.parent.position;
          effectScript.TargetPosition = new Vector3(heroPos.x, heroPos.y + 50, 0);

          // Gives delays of 0.15, 0.30 and 0.45 seconds, so the three effects follow one another.
          effectScript.Delay = (i + 1) * 0.15f;
        }
      }

      
    }

    public override void OnFixedUpdate()
    {
      if (!isEffect.Value)
      {
        duration -= Time.deltaTime;
        if (duration < 0)
        {
          // draining mp
          MPGenerator.PlayerMP *= (1 - drainMPPercentage);
          Fsm.Event(sendAttackEvent);
        }
      }
    }

    public override void OnExit()
    {

    }
	}
}
