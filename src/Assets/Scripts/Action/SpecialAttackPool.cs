/*
 * Holds an indexed set of SpecialAttack components and effect prefabs and relays an integer index
 * to the matching special move or effect. The index must be within the specialAttacks array for
 * the attack relays; the effect relay ignores an out-of-range index. The owning Character is
 * looked up lazily and mirrors effect placement when it is inverted.
 */
using UnityEngine;

/// <summary>
/// 必殺技プール。
/// </summary>
public class SpecialAttackPool : MonoBehaviour 
{
	/// <summary>
	/// 必殺技配列。
	/// </summary>
	[SerializeField]
	private SpecialAttack[] specialAttacks;

	/// <summary>
	/// Effect prefabs whose own transform position serves as an offset from this object, or as a
	/// fixed world value per axis when the Effect says so.
	/// </summary>
	[SerializeField]
	private GameObject[] effectPrefabs;

	/// <summary>
	/// Gets or sets the special attacks.
	/// </summary>
	/// <value>The special attacks.</value>
	public SpecialAttack[] SpecialAttacks
	{
		get
		{
			return specialAttacks;
		}
		set
		{
			specialAttacks = value;
		}
	}

	/// <summary>
	/// Gets or sets the owner character.
	/// </summary>
	/// <value>The owner character.</value>
	public Character OwnerCharacter
	{
		get
		{
			// Resolved from this GameObject on first read and cached afterwards.
			if(ownerCharacter == null)
				ownerCharacter = GetComponent<Character>();
			return ownerCharacter;
		}
		set
		{
			ownerCharacter = value;
		}
	}
	protected Character ownerCharacter;

	//保留中の必殺技
	public int pendingSpecialAttack = 0;

	private void DoSpecialMeleeDamage(int index)
	{
		specialAttacks[index].DoMeleeDamage();
	}

	private void FireSpecialShot(int index)
	{
		// FireShot reads OwnerCharacter.InverseDirection, so the owner is passed on before firing.
		specialAttacks[index].OwnerCharacter = OwnerCharacter;
		specialAttacks[index].FireShot();
	}

	private void DoSpecialHeal(int index)
	{
		specialAttacks[index].Heal();
	}

	private void TriggerSpecialAttackEffect(int index)
	{
		if(effectPrefabs.Length > index)
		{
			if(!OwnerCharacter.InverseDirection)
			{
				Effect effect = effectPrefabs[index].GetComponent<Effect>();
				// Example: pool at (200, 0, 0) and prefab at (40, 30, -5) gives (240, 30, -5); a
				// fixPositionX flag would make x 40 instead.
				Vector3 pos = transform.position + effectPrefabs[index].transform.position;
				if(effect != null){
					if(effect.fixPositionX){
						pos.x = effectPrefabs[index].transform.position.x;
					}
					if(effect.fixPositionY){
						pos.y = effectPrefabs[index].transform.position.y;
					}
					if(effect.fixPositionZ){
						pos.z = effectPrefabs[index].transform.position.z;
					}
				}

				Instantiate(effectPrefabs[index], pos, Quaternion.identity);
			}
			else
			{
				Effect effect = effectPrefabs[index].GetComponent<Effect>();
				// When inverted, the prefab's x offset is subtracted rather than added, and the
				// instance is mirrored on x afterwards.
				GameObject go = (GameObject)Instantiate(effectPrefabs[index], 
				                          new Vector3(effect != null && effect.fixPositionX ? effectPrefabs[index].transform.position.x : transform.position.x - effectPrefabs[index].transform.position.x, 
				                                      effect != null && effect.fixPositionY ? effectPrefabs[index].transform.position.y : transform.position.y + effectPrefabs[index].transform.position.y, 
				                                      effect != null && effect.fixPositionZ ? effectPrefabs[index].transform.position.z : transform.position.z + effectPrefabs[index].transform.position.z), 
				                          Quaternion.identity);
				go.transform.localScale = Vector3.Scale(go.transform.localScale, new Vector3(-1, 1, 1));
			}
		}
	}
}
