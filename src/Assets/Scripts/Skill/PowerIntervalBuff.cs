/*
 * Targets PowerAttack, found through cc after base Awake, so the interval is captured here.
 */
using UnityEngine;

public class PowerIntervalBuff : ActionIntervalBuff
{

	override protected void Awake ()
	{
		base.Awake ();
		action = this.cc.GetComponent<PowerAttack>();
		originalInterval = action.interval;
	}
}
