using System;

public class BuffData: ICloneable {
	
	public string id;
	
	/// <summary>
	/// Debug-only use. Not guaranteed to be unique
	/// </summary>
	public string name;
	
	/// <summary>
	/// In percentage. Range must fall inside [0,1]
	/// </summary>
	public float chance;
	
	/// <summary>
	/// Amount that the skill will modify
	/// </summary>
	public float value;
	
	/// <summary>
	/// Length of the buff. Set to -1 for infinite buff length or 
	/// 0 for instantaneous something like healing, deal damage etc.
	/// </summary>
	public float length;
	
	public float time;
	
	public string visualEffectName;
	
	public string visualEffectAnchor;
	
	public bool effectOnly;

	#region ICloneable implementation
	/// <summary>
	/// Shallow copy; every field is a value type or an immutable string, so the clone shares
	/// nothing mutable with the source.
	/// </summary>
	public object Clone ()
	{
		return this.MemberwiseClone();
	}
	#endregion
}
