/// <summary>
/// Three critical wave states: None first, then WithEffect and NoEffect.
/// </summary>
public enum CriticalWave
    {
    None, WithEffect, NoEffect
    }
