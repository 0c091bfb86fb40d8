/*
 * A Bullet whose straight linear flight to the end of distance gets a random vertical shift
 * between -offsetValue and offsetValue, and ends in Explode.
 */
using UnityEngine;

public class OffsetBullet : Bullet
{
    #region attribute

    #endregion

    [SerializeField]
    private float offsetValue = 0f;

    #region method

    protected override void Fire()
    {
        // With offsetValue 0 the shift is always 0.
        float offset = Random.Range(-offsetValue, offsetValue);
		
        IsFlying = true;
        RefreshFlyingDirection();

        iTween.MoveTo(gameObject,
            iTween.Hash("x", ammoTransform.position.x + distance.x,
            "y", ammoTransform.position.y + distance.y + offset,
            "speed", speed, "easetype", iTween.EaseType.linear,
            "oncomplete", "Explode"));
    }

    #endregion
}
