/*
 * A Character that regenerates HP every frame and reports its HP ratio through `updateHPDelegate`.
 * Each report is flagged as regeneration or damage. It ignores all damage while the state machine
 * is in "Special Attack". `DoHeroSPAttack` picks a special attack from the SpecialAttackPool using
 * the `spIndex` attribute of an `spDef` entry. It configures that attack, makes this hero its
 * owner and starts the special-attack state.
 */
using UnityEngine;
using System.Collections.Generic;

public class Hero : Character
{
    #region Types
    public delegate void UpdateHeroHPDelegate(float updatedAmount, bool lifeRegen);
    #endregion

    #region Constants
    private const string SPECIAL_ATTACK_STATE_NAME = "Special Attack";
    #endregion

    #region Fields and Properties

    public UpdateHeroHPDelegate updateHPDelegate;

    private string heroKey;

    private int heroLevel;

    private List<Definition> spDef = new List<Definition>();

    /// <summary>
    /// Fraction of MaxHp restored per second: 0.01 with MaxHp 1000 gives 10 HP per second.
    /// </summary>
    private float lifeRegenRate = 0.01f;

    private Vector3 targetPos;

    public string HeroKey
    {
        get { return heroKey; }
        set { heroKey = value; }
    }

    public Vector3 TargetPos
    {
        get { return targetPos; }
        set { targetPos = value; }
    }

    public List<Definition> SpDef
    {
        get { return spDef; }
        set { spDef = value; }
    }

    public float LifeRegenRate
    {
        get { return lifeRegenRate; }
        set { lifeRegenRate = value; }
    }

    #endregion

    #region Events
    protected override void Awake()
    {
        base.Awake();
        ResetAttackCooldown();
    }

    protected void Update()
    {
        if (Hp > 0)
        {
            // Only a living hero regenerates, and HP is capped at `maxHp`.
            Hp = Mathf.Min(Hp + Time.deltaTime * MaxHp * lifeRegenRate, maxHp);
        }
        if (updateHPDelegate != null)
        {
            // Reported every frame with `lifeRegen` true, whether or not HP changed.
            updateHPDelegate(Hp / MaxHp, true);
        }
    }

    #endregion

    #region Methods

    public GameObject DoHeroSPAttack(int buttonIndex, int spLevel)
    {
        heroLevel = Manager.UserProfileManager.GetSelectedProfile().HeroLevel;
        SpecialAttackPool pool = this.GetComponent<SpecialAttackPool>();
        SpecialAttack spAttack = null;
        if (pool != null)
        {
            // The `spIndex` attribute must parse as an integer; the pool records it offset by one.
            int index = int.Parse(spDef[buttonIndex].GetAttributeValue("spIndex"));
            pool.pendingSpecialAttack = index + 1;
            spAttack = pool.SpecialAttacks[index];

            if(Manager.UserProfileManager.ActiveTutorial)
            {
                // During the tutorial every special attack is configured at level 1.
                spLevel = 1;
            }
            spAttack = (SpecialAttack)Manager.SpConfig.SetupConfig(spDef[buttonIndex], spAttack, spLevel);
            spAttack.OwnerCharacter = this;
        }

        if (fsm != null)
        {
            fsm.SendEvent("START_SPECIAL_ATTACK");
        }

        return spAttack.gameObject;
    }

    public override void DealDamage(float damage, float criticalRate, float knockbackDistance)
    {
        // In the special-attack state the damage is dropped entirely and no HP update is reported.
        if (fsm != null
            && fsm.ActiveStateName.Equals(SPECIAL_ATTACK_STATE_NAME))
        {
            return;
        }
        base.DealDamage(damage, criticalRate, knockbackDistance);
        if (updateHPDelegate != null)
        {
            updateHPDelegate(Hp / MaxHp, false);
        }
    }
    #endregion
}
