/// <summary>
/// Callback signature whose only argument is the Item passed as sender.
/// </summary>
public delegate void ItemPickHandler(Item sender);
