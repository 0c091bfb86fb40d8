/*
 * Every method here has an empty body, so any call that reaches this object under one of these
 * names does nothing.
 */
using UnityEngine;
using HutongGames.PlayMaker.Actions;

public class DummyHeroReceiver : MonoBehaviour {
    void PlayUnitSfx(int index)
    {
    }

    void FireMightyShot()
    {
    }

    void TriggerSpecialAttackEffect(int index)
    {
    }

    void DoSpecialMeleeDamage(int index)
    {
    }

    void DoMeleeDamage()
    {
    }
    void FireSpecialShot(int index)
    {
    }
    void FireShot(int index)
    {
    }
}
