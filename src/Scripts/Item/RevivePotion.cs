/// <summary>
/// An Item subclass that adds nothing to Item's behaviour.
/// </summary>
public class RevivePotion : Item {
}
