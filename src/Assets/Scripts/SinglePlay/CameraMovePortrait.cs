/*
 * Moves the camera vertically to follow a target while keeping it within bounds set by the stage
 * height and the screen shape. Awake hooks SetupCamera to the stage-setup event, which computes
 * yMin and yMax and parks the camera at yMin. Update recomputes the bounds when the screen size
 * changes. FixedUpdate eases y toward the target's clamped y, and takes the summoned hero's parent
 * as target if none is set.
 */
using UnityEngine;

public class CameraMovePortrait : MonoBehaviour {
	[SerializeField]
	private GameObject targetObject;
	[SerializeField]
	private UnitManager unitManager;
	[SerializeField]
	private EnvManager envManager;
	[SerializeField]
	private float yMin;
	[SerializeField]
	private float yMax;
	[SerializeField]
	private float screenWidth= 720;	// internal max resolution
	[SerializeField]
	private float CAM_SPEED = 4.0f;
	/// <summary>
	/// Both start at 0, so the first Update with a nonzero screen size recomputes the bounds.
	/// </summary>
	private int previousHeight, previousWidth;

	public void Awake() {
		GameObject gameCore = GameObject.Find("GameCore");
		unitManager= gameCore.GetComponent<UnitManager>();
		envManager= gameCore.GetComponent<EnvManager>();
		envManager.OnStageSetupFinished += SetupCamera;
	}

	void SetupCamera() {
		Vector3 stageSize= envManager.GetStageSize();
		if( unitManager.SummonedHero != null)
			targetObject= unitManager.SummonedHero.transform.parent.gameObject;

		// Visible height scaled to a 720-wide screen: 1080x1920 gives 1920*720/1080 = 1280, so the
		// 1280f factors below become 1.
		float resizedScreenWidth= (Screen.height * screenWidth / Screen.width);
		if( Manager.UserProfileManager.LayoutSetting == UILayout.Tablet01 ) {
			yMin= resizedScreenWidth/2 - EnvManager.CONTROL_UI_HEIGHT_TABLET*resizedScreenWidth/1280f;
			yMax= stageSize.y - resizedScreenWidth/2;
		} else {
			yMin= resizedScreenWidth/2 - EnvManager.CONTROL_UI_HEIGHT*resizedScreenWidth/1280f;
			yMax= stageSize.y - resizedScreenWidth/2 + EnvManager.HUD_HEIGHT*resizedScreenWidth/1280f;
		}

		// Local x and z are zeroed first, then the world y is set to yMin.
		transform.localPosition= new Vector3(0, yMin, 0);
		Vector3 pos= transform.position;
		pos.y= yMin;
		transform.position= pos;
	}

	void Update() {
		if( Screen.height != previousHeight || Screen.width != previousWidth ) {
			previousHeight= Screen.height;
			previousWidth= Screen.width;

			float resizedScreenWidth= (Screen.height * screenWidth / Screen.width);
			Vector3 stageSize= envManager.GetStageSize();
			float factor= resizedScreenWidth/1280f;
			if( Manager.UserProfileManager.LayoutSetting == UILayout.Tablet01 ) {
				yMin= resizedScreenWidth/2 - EnvManager.CONTROL_UI_HEIGHT_TABLET*factor;
				yMax= stageSize.y - resizedScreenWidth/2 + EnvManager.HUD_HEIGHT_TABLET*factor;
			} else {
				yMin= resizedScreenWidth/2 - EnvManager.CONTROL_UI_HEIGHT*factor;
				yMax= stageSize.y - resizedScreenWidth/2 + EnvManager.HUD_HEIGHT*factor;
			}
		}
	}

	public void ChangeTarget(GameObject newTarget) {
		targetObject= newTarget;
	}

	public void FixedUpdate () {
		if( targetObject != null) {
			Vector3 targetPos= transform.position;
			float target= Mathf.Clamp(targetObject.transform.position.y, yMin, yMax);
			// Lerping by a frame-scaled fraction makes the camera catch up smoothly instead of
			// snapping to the target.
			targetPos.y= Mathf.Lerp(transform.position.y, target, Time.smoothDeltaTime*CAM_SPEED);
			transform.position= targetPos;
		} else if( unitManager.SummonedHero != null) {
			targetObject= unitManager.SummonedHero.transform.parent.gameObject;
		}
	}
}
