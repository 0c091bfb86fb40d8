/// <summary>
/// Callback signature that receives a critical wave as an int and returns nothing.
/// </summary>
public delegate void CriticalWaveEvent(int criticalWave);
