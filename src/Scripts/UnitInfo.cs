/*
 * A serializable record of a unit's state: life, the names of its current animation and event, its
 * move direction, and its position stored as three separate floats. Every property reads or writes
 * its field directly without checks. Callers combine PositionX, PositionY and PositionZ themselves
 * to get a position.
 */
using System;
using UnityEngine;

[Serializable]
public class UnitInfo {
    private float life;
    private string currentAnimationaName;
    private string currentEventName;
    private Character.Direction moveDirection;

    private float positionX;
    private float positionY;
    private float positionZ;

    public float Life {
        get { return this.life; }
        set { this.life = value; }
    }

    public string CurrentAnimationaName {
        get { return currentAnimationaName; }
        set { currentAnimationaName = value; }
    }

    public string CurrentEventName {
        get { return currentEventName; }
        set { currentEventName = value; }
    }

    public Character.Direction MoveDirection {
        get { return moveDirection; }
        set { moveDirection = value; }
    }

    public float PositionX {
        get { return positionX; }
        set { positionX = value; }
    }

    public float PositionY {
        get { return positionY; }
        set { positionY = value; }
    }

    public float PositionZ {
        get { return positionZ; }
        set { positionZ = value; }
    }


}
