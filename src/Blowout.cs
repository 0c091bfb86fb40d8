/*
 * Ammo that collects characters overlapping its trigger while flying, then damages them floor by
 * floor when DoFloorAttack is called. The starting floor comes from the spawn y through
 * EnvManager. Each call targets startFloor plus loopCount, and loopCount drops by one per call, so
 * successive calls step down one floor, starting one floor above the spawn. Damage drains
 * AttackPower, and once the pool is spent, targets on the floor are pushed back instead.
 */
using UnityEngine;
using System.Collections.Generic;

public class Blowout : Ammo
{
    #region Fields

    private EnvManager envManager;
    private List<Character> targets;

    private int startFloor;
    private int loopCount;
    #endregion

    #region Monobehaviour Event
    protected override void Awake()
    {
        base.Awake();

        // Needs a GameObject named GameCore with an EnvManager when the ammo wakes.
        envManager   = GameObject.Find("GameCore").GetComponent<EnvManager>();
        targets      = new List<Character>();
        startFloor   = envManager.GetFloorNumberFromPositionY(transform.position.y);
        loopCount    = 1;
    }
    #endregion

    #region Protected Method
    protected override void Fire()
    {
        // Only turns on trigger collection; it neither moves nor wakes the body.
        IsFlying = true;
    }

    public void DoFloorAttack()
    {
        // Example: startFloor 2 hits floor 3 on the first call, then 2, then 1.
        var targetFloor = startFloor + loopCount;

        // This early return skips the decrement, so once the target floor is below 0 every later
        // call also returns.
        if (targetFloor < 0) {
            return;
        }

        foreach (var target in targets)
        {
            var floorOfTarget = envManager.GetFloorNumberFromPositionY(target.transform.position.y);

            if (floorOfTarget == targetFloor) {
                if (AttackPower > 0) {
                    var beforeDamage = target.Hp;
                    target.DealDamage (AttackPower);
                    var afterDamage = target.Hp;
                    // Only the HP actually removed drains the pool. Example: power 50 on a target
                    // dropping from 30 to 0 leaves 20.
                    AttackPower -= (beforeDamage - afterDamage);
                } else {
                    target.DoRepulse (0f, 150f);
                }
            }
        }

        loopCount--;
    }

    protected override void OnTriggerEnter(Collider other)
    {   
        if (IsFlying && other.attachedRigidbody != null) {
            var character = other.attachedRigidbody.GetComponent<Character> ();

            if (character != null && !targets.Contains(character)) {
                targets.Add(character);
            }
        }
    }

    protected void OnTriggerExit(Collider other)
    {   
        if (IsFlying && other.attachedRigidbody != null) {
            var character = other.attachedRigidbody.GetComponent<Character> ();
            if (targets.Contains (character)) {
                targets.Remove (character);
            }
        }
    }

    protected override void Explode()
    {
        IsFlying = false;
        Destroy(gameObject);
    }

    void ShakeCamera(float duration)
    {
        iTween.ShakePosition(Camera.main.gameObject, iTween.Hash("y", 40, 
                                                                 "time", duration,
                                                                 "easetype", iTween.EaseType.spring));
    }

    public override void PlayAmmoSfx(int index)
    {
        if (sfxClips.Length > index) {
            Manager.Audio.Play(sfxClips[index]);
        }
    }
    #endregion
}
