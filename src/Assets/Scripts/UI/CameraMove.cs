/*
 * Makes this camera follow a target on the x axis only. Start places it at the x of the summoned
 * hero's parent minus CAM_X_DIFF and looks up the GameCore managers. FixedUpdate then eases toward
 * that offset position and has EnvManager keep the camera inside the map. ChangeTarget and
 * ChangeXDiff change what is followed and the offset, and OnGUI2 draws a PVP button that swaps
 * between the two heroes.
 */
using UnityEngine;

public class CameraMove : MonoBehaviour {

	private GameObject targetObject;
	/// <summary>
	/// Serialized fields take their values from the inspector, which override these defaults.
	/// </summary>
	[SerializeField]
	private float CAM_WIDTH = -2f;
	private UnitManager unitManager;
	[SerializeField]
	private float CAM_SPEED = 4f;
	[SerializeField]
	private float CAM_START_CHASE_DIST = 1f;
	[SerializeField]
	private float CAM_X_DIFF = -100f;
	private EnvManager envManager;
	
	public void Start() {
		GameObject gameCore = GameObject.Find ("GameCore");
		unitManager = gameCore.GetComponent<UnitManager>();
		targetObject = unitManager.SummonedHero.transform.parent.gameObject;
		var targetX = targetObject.transform.position.x;
		Vector3 newCamPos = this.transform.position;
		// With the default of -100, the camera starts 100 units to the right of the target.
		newCamPos.x = targetX - CAM_X_DIFF;
		this.transform.position = newCamPos;
		envManager = gameCore.GetComponent<EnvManager>();
	}
	
	public void ChangeTarget(GameObject newTarget) {
		this.targetObject = newTarget;
	}
	
	public void ChangeXDiff(float newXDiff) {
		this.CAM_X_DIFF = newXDiff;
	}
	
	public void FixedUpdate() {
		if(targetObject != null) {
			// Follow X position
			Vector3 newCamPos = this.transform.position;
			
			// Lerping by smoothDeltaTime × speed closes that fraction of the remaining gap each
			// step: at 0.02 s and speed 4, the camera moves 8% of the way.
			float x = Mathf.Lerp(this.transform.position.x, targetObject.transform.position.x - CAM_X_DIFF, Time.smoothDeltaTime * this.CAM_SPEED);
			newCamPos.x = x;
			this.transform.position = newCamPos;
			// Half the main camera's screen width is passed for both bounds.
			this.envManager.BoundInMap
			(
				this.gameObject,
				Camera.main.GetScreenWidth() / 2f,
				Camera.main.GetScreenWidth() / 2f
			);
		}
	}
	
	public void OnGUI2() {
		if(Manager.UserProfileManager.GetSelectedProfile().GameMode == GamePlayMode.PVP && GUI.Button(new Rect(Screen.width - 100, 60, 100, 40), "Chase other hero"))	{
			// The check compares against both the hero and its parent because Start targets the
			// parent, so the first press switches to the enemy hero either way.
			if(this.targetObject == unitManager.SummonedHero.gameObject || this.targetObject == unitManager.SummonedHero.transform.parent.gameObject) {
				this.targetObject = unitManager.SummonedEnemyHero.gameObject;
			} else {
				this.targetObject = unitManager.SummonedHero.gameObject;
			}
		}
	}
}
