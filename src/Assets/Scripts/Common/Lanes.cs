/// <summary>
/// Three lanes, FRONT, MID and BACK, numbered 0 to 2.
/// </summary>
public enum Lanes {
        FRONT, MID, BACK
}
