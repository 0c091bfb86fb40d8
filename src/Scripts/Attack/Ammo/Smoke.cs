/*
 * A smoke cloud that stays where it is fired, drawn in front at z -190. Once FinishInitial is
 * called, it loops the Idle animation and uses an iTween move to its own position purely as a
 * timer. When that timer ends, Explode switches to the one-shot Destroyed animation, and
 * DestroyBullet removes the object.
 */
using UnityEngine;

public class Smoke : Bullet
{
    #region attribute

    #endregion

    private const string NAME_IDLE = "Idle";
    private const string NAME_DESTROY = "Destroyed";

    [SerializeField]
    private SkeletonAnimation skeletonAnimation;
	
    [SerializeField]
    private float loopDuration;

    #region method

    protected override void Fire()
    {
        IsFlying = true;
        RefreshFlyingDirection();

        Vector3 pos = transform.position;
        pos.z = -190;
        transform.position = pos;
    }

    public void FinishInitial()
    {
        ChangeAnimation(NAME_IDLE, true);

        // The time rounds loopDuration down to a multiple of 5 and adds 5, so loopDuration 12
        // gives 15 seconds and 0 gives 5.
        iTween.MoveTo(gameObject,
           iTween.Hash("x", ammoTransform.position.x,
           "y", ammoTransform.position.y,
           "time", (int)(loopDuration / 5) * 5 + 5, "easetype", iTween.EaseType.linear,
           "oncomplete", "Explode"));
    }

    protected override void Explode()
    {
        // Only the animation changes here; removal is left to DestroyBullet.
        ChangeAnimation(NAME_DESTROY, false);
    }

    public void DestroyBullet()
    {
        Destroy(gameObject);
    }

    private void ChangeAnimation(string aniName, bool loop)
    {
        skeletonAnimation.animationName = aniName;
        skeletonAnimation.useAnimationName = true;
        skeletonAnimation.loop = loop;
        skeletonAnimation.state.SetAnimation(skeletonAnimation.animationName, loop);
    }

    #endregion
}
