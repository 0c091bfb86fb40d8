/*
 * Targets RangedAttack, assigning it before base Awake so the base captures the original interval.
 */
using UnityEngine;

public class RangedIntervalBuff : ActionIntervalBuff
{
	
	override protected void Awake ()
	{
		action = this.GetComponent<RangedAttack>();
		base.Awake ();
	}
}
