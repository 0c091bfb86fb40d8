/*
 * Targets MightyAttack, found through cc after base Awake, so the interval is captured here.
 */
using UnityEngine;

public class MightyIntervalBuff : ActionIntervalBuff
{

	override protected void Awake ()
	{
		base.Awake ();
		action = this.cc.GetComponent<MightyAttack>();
		originalInterval = action.interval;
	}
}
