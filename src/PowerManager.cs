using UnityEngine;

/// <summary>
/// To be add, when ready.
/// 
/// Handle Power action ingame
/// </summary>
public class PowerManager : MonoBehaviour {
	/// <summary>
	/// Unity serializes these public fields, so Inspector values override initializers.
	/// </summary>
	public float maxPower;
	public float currentPower;
}
