/*
 * Exposes StrongAttack's damage and shot, plus the base effect and sound helpers, under
 * Power-prefixed names without adding logic.
 */
using UnityEngine;

public class PowerAttack : StrongAttack
{
	#region Methods
	
	protected void DoPowerDamage()
	{
		DoStrongDamage();
	}
	
	protected void FirePowerShot()
	{
		FireStrongShot();
	}
	
	protected void TriggerPowerEffect(int index)
	{
		AddEffect(OwnerCharacter, index);
	}
	
	protected void PlayPowerSfx(int index)
	{
		PlaySfx(index);
	}
	#endregion

}
