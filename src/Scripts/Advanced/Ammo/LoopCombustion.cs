/*
 * Runs a combustion effect as a three-stage tk2d animation state machine. The start clip plays
 * once, the loop clip repeats according to loopTime, and the end clip plays once; completing the
 * end clip destroys the object. Frames tagged DoDamage, in any letter case, call
 * DoCombustionDamage. That method spawns a hit effect on each unit currently in the trigger. When
 * repulseEnemy is set, it also repulses each Character, with the probability given by the config's
 * "chance" entry. If distance.x is nonzero, Fire also moves the object by distance.
 */
using UnityEngine;
using System.Collections.Generic;

public class LoopCombustion : Ammo
{
    private readonly string[] KEY_SPECIAL_ATTACK_KEY = new string[]
    {
        "chance"
    };
    
    private const string DO_DAMAGE = "DoDamage";
	
    public enum AmmoState
    {
        START = 0, LOOP, END
    }
    
    /// <summary>
    /// Awake sets the stage to START, and only CompleteAniamtion moves it forward.
    /// </summary>
    private LoopCombustion.AmmoState state	;
	
	private List<Unit> targets;
	
    private tk2dAnimatedSprite defaultAnimation;
    
    public string startAnimationClipName;
    public string loopAnimationClipName;
    public string endAnimationClipName;
    
    public bool repulseEnemy = false;
    public int loopTime = 1;
    private float chance = 0.5f;
    
    protected override void Awake()
    {
        Debug.Log("LoopCombustion Awake");
        base.Awake();

		state = LoopCombustion.AmmoState.START;
		
        defaultAnimation = GetComponent<tk2dAnimatedSprite>();
        // Both delegates are set in Awake, so the tk2dAnimatedSprite must already be on this
        // object at that point.
        defaultAnimation.animationEventDelegate = AnimationEventDelegate;
        defaultAnimation.animationCompleteDelegate = CompleteAniamtion;
		
		targets = new List<Unit> ();
    }
    
    public void AnimationEventDelegate(tk2dAnimatedSprite sprite,
        tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame,
        int frameNum)
    {
        // Both strings are uppercased before comparing, so "doDamage" and "DODAMAGE" both trigger
        // damage.
        if (frame.eventInfo.ToUpper() == DO_DAMAGE.ToUpper())
        {
            DoCombustionDamage();
        }
    }
    
    public void CompleteAniamtion (tk2dAnimatedSprite sprite, int clipId)
    {
        Debug.Log("LoopCombustion CompleteAniamtion - " + clipId);

        switch (this.state)
        {
            case LoopCombustion.AmmoState.START:

                this.state = LoopCombustion.AmmoState.LOOP;
                defaultAnimation.Play(
                    this.loopAnimationClipName);
                break;

            case LoopCombustion.AmmoState.LOOP:

                // loopTime counts completed loops. With loopTime 2, the loop clip plays once after
                // START, the first decrement leaves 1 and replays the loop, and the second
                // decrement leaves 0 and starts the end clip. A loopTime of 1 or less still plays
                // the loop clip once.
                this.loopTime -= 1;

                if (this.loopTime < 1)
                {
                    this.defaultAnimation.Play(
                        this.endAnimationClipName);
                    this.state = LoopCombustion.AmmoState.END;
                }
                else
                {
                    this.defaultAnimation.Play(
                        this.loopAnimationClipName);
                }
                break;

            case LoopCombustion.AmmoState.END:
                // In this class, Explode is called only here, so the object lives until the whole
                // clip sequence has played.
                this.Explode();
                break;
        }
    }
    
    protected override void Fire()
    {
		IsFlying = true;
        
        if (distance.x != 0)
        {
            RefreshFlyingDirection();

            // The move's length is read from the sprite's ClipTimeSeconds when Fire runs, and the
            // move has no completion callback, so destruction still follows the animation.
            iTween.MoveTo(gameObject, iTween.Hash(
                "x", ammoTransform.position.x + distance.x,
                "y",  ammoTransform.position.y + distance.y,
                "time", defaultAnimation.ClipTimeSeconds,
                "easetype", iTween.EaseType.linear
            ));
        }
    }
    
    private void Update()
    {
    }
    
    protected override void Explode()
    {
        IsFlying = false;
        
		iTween.Stop(gameObject);
        Destroy(gameObject);
    }
	
	protected override void OnTriggerEnter(Collider other)
	{
        Unit target = other.attachedRigidbody != null ? other.attachedRigidbody.GetComponent<Unit>() : null;
        
        if (target != null && !targets.Contains(target))
        {
            targets.Add(target);
        }
	}
	
	protected void OnTriggerExit(Collider other)
	{
		Unit target = other.attachedRigidbody != null ? other.attachedRigidbody.GetComponent<Unit>() : null;
		
		if (target != null)
		{
			targets.Remove(target);
		}
	}
	
	private void DoCombustionDamage()
	{
        // The chance value is parsed with the invariant culture on every damage event, so "0.25"
        // reads as a quarter in any locale.
        chance = float.Parse(SpecialKeyConfig[KEY_SPECIAL_ATTACK_KEY[0]], System.Globalization.CultureInfo.InvariantCulture);

		foreach(Unit target in targets)
		{
			// Create damage effect
			if (hitEffects != null && hitEffects.Length > 0)
			{
				GameObject hitEffect = hitEffects [
					Random.Range(0, hitEffects.Length)];
					
				BoxCollider bodyCollider = target.BodyCollider;
				Vector2 randomRegion = new Vector2 (bodyCollider.size.x / 4,
					bodyCollider.size.y / 4);
				
				Vector2 randomLocation = new Vector2(
					Random.Range (-randomRegion.x, randomRegion.x),
					Random.Range (-randomRegion.y, randomRegion.y)
				);
				
				Transform parentTransform = target.transform.parent;
				Vector2 localPosition = bodyCollider.transform.localPosition;
				Vector2 center = bodyCollider.center;
				center = new Vector2 (localPosition.x + center.x,
					localPosition.y + center.y);
				center = parentTransform.TransformPoint(center);

				Vector3 spawnLocation = new Vector3 (
					center.x + randomLocation.x,
					center.y + randomLocation.y,
					-100.0f
				);
                
				Instantiate (hitEffect, spawnLocation, Quaternion.identity);
			}
            
            // A roll between 0 and 1 that is at or below chance triggers a repulse; with chance
            // 0.3, about three rolls in ten succeed. Units that are not Characters get only the
            // hit effect. No DealDamage call is made here, so AttackPower reaches targets only
            // through DoRepulse.
            float rate = Random.Range(0, 1f);
            
			if (repulseEnemy && (target is Character) && rate <= chance)
            {
                ((Character) target).DoRepulse(AttackPower,
                    KnockbackDistance);
            }
		}
	}
    
    public override void PlayAmmoSfx(int index)
    {
        if (sfxClips.Length > index)
        {
            Manager.Audio.Play(sfxClips[index]);
        }
    }
}
