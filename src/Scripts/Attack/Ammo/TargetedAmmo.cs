/*
 * Base for ammo that flies to a point held in targetPosition.
 */
using UnityEngine;

public abstract class TargetedAmmo : Ammo
{
    public Vector2 targetPosition;
}
