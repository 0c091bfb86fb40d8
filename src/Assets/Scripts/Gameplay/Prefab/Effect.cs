using UnityEngine;

public class Effect : MonoBehaviour {

	// Keep the prefab's own world coordinate on these axes instead of offsetting it from the caster
	public bool fixPositionX;
	public bool fixPositionY;
	public bool fixPositionZ;
}
