/*
 * Names six attack styles, from Mix through Summoner to NoAttack.
 */
using System;

public enum AttackType
	{
	Mix, Melee, Range, Heal, Summoner, NoAttack
	}
