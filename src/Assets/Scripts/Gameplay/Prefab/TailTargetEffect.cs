/*
 * Flies the object in a straight line to TargetPosition over flyDuration seconds after waiting
 * Delay, then destroys it.
 */
using UnityEngine;

public class TailTargetEffect : MonoBehaviour {

	[SerializeField]
	private float flyDuration = 0.5f;

	private Vector3 startPosition;
	private float flyTime = -1f;

	public Vector3 TargetPosition { get; set; }

	public float Delay { get; set; }

	//============================================
	private void Update() {

		if(Delay > 0) {
			Delay -= Time.deltaTime;
			return;
		}
		// The start point is read on the first frame after the delay.
		if(flyTime < 0) {
			startPosition = transform.position;
			flyTime = 0;
		}
		flyTime += Time.deltaTime;
		transform.position = Vector3.Lerp(startPosition, TargetPosition, flyTime / flyDuration);
		if(flyTime >= flyDuration) {
			Destroy(gameObject);
		}
	}
}
