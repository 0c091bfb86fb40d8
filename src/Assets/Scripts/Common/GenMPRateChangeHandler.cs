/// <summary>
/// Callback signature carrying a UnitOwner side and its new float genMPRate value.
/// </summary>
public delegate void GenMPRateChangeHandler(UnitOwner unitOwner, float genMPRate);
