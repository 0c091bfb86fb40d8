/// <summary>
/// Three popup animation kinds: Alpha, Position and Scale, numbered 0 to 2.
/// </summary>
public enum PopupAnimationType
{
    Alpha,
    Position,
    Scale
}
