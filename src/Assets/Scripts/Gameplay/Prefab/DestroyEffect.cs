/*
 * Destroys its own GameObject when TweenFinish is called.
 */
using UnityEngine;

public class DestroyEffect : MonoBehaviour {

	//============================================
	private void TweenFinish() {

		Destroy(gameObject);
	}
}
