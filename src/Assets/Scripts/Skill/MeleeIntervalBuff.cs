/*
 * Targets MeleeAttack, found through cc after base Awake, so the interval is captured here.
 */
using UnityEngine;

public class MeleeIntervalBuff : ActionIntervalBuff
{

	override protected void Awake ()
	{
		base.Awake ();
		action = this.cc.GetComponent<MeleeAttack>();
		originalInterval = action.interval;
	}
}
