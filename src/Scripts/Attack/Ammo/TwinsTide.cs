/*
 * Replaces the skeleton fade with a white tint of each tk2d sprite in spriteList, alpha set to
 * value. Tide runs its fade tweens only when its SkeletonComponent is set; otherwise it calls this
 * directly.
 */
using UnityEngine;

public class TwinsTide : Tide
{
    #region attribute

    [SerializeField]
    private tk2dBaseSprite[] spriteList;
    #endregion

    #region method

    protected override void UpdateAlpha(float value)
    {
        if (spriteList != null)
        {
            foreach (tk2dBaseSprite tmpSprite in spriteList)
            {
                tmpSprite.color = new Color(1, 1, 1, value);
            }
        }
    }
    #endregion
}
