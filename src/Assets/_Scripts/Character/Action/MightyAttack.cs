/*
 * Exposes StrongAttack's damage and shot, plus the base effect and sound helpers, under
 * Mighty-prefixed names without adding logic.
 */
using UnityEngine;

public class MightyAttack : StrongAttack
{
	#region Methods

	protected void DoMightyDamage()
	{
		DoStrongDamage();
	}

	protected void FireMightyShot()
	{
		FireStrongShot();
	}

	protected void TriggerMightyEffect(int index)
	{
		AddEffect(OwnerCharacter, index);
	}

	protected void PlayMightySfx(int index)
	{
		PlaySfx(index);
	}
	#endregion
}
