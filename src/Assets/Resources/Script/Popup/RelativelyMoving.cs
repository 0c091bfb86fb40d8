/*
 * Moves targetTransform in proportion to relativeTransform's downward scroll, so both reach their
 * limits together, and copies relativeTransform's y directly while it is at or above 0.
 */
using UnityEngine;

public class RelativelyMoving : MonoBehaviour {
	
	public Transform relativeTransform;
	public Transform targetTransform;
	
	public float relativeHeight;
	public float targetHeight;
	
	float maxRelativeMoveDis;
	float maxTargetMoveDis;
	
	private float screenHeight;
	
	void Start () {
		
		screenHeight = Screen.height*720/Screen.width;
		maxRelativeMoveDis = relativeHeight - screenHeight;
		maxTargetMoveDis = targetHeight - screenHeight;
	}
	
	
	void Update () {
		Vector3 newPosition = targetTransform.localPosition;
		
		if(relativeTransform.localPosition.y < 0)
		{
		// With relativeHeight 5120, targetHeight 2560 and screenHeight 1280, a relative y of -1920
		// is 1920/3840 = 0.5 of the range, so the target moves to -0.5*1280 = -640.
		float movePercent = Mathf.Clamp01(Mathf.Abs (relativeTransform.localPosition.y)/maxRelativeMoveDis);
		
		newPosition.y = maxTargetMoveDis * movePercent * -1;
		}else{
			newPosition.y = relativeTransform.localPosition.y;
		}
		
		targetTransform.localPosition = newPosition;
	}
}
