// Replacement for the project's modified NGUI 2.x UIFollowTarget: keeps a UI object over a 3D target
// (game camera viewport -> UI camera world position), hiding its children while the target is off screen;
// UpdatePosititon is virtual for UIFollowTargetAdv.
using UnityEngine;

public class UIFollowTarget : MonoBehaviour
{
	public Transform target;
	public Camera gameCamera;
	public Camera uiCamera;
	public bool disableIfInvisible = true;

	protected Transform mTrans;
	protected bool mIsVisible = false;

	protected virtual void Awake() { mTrans = transform; }

	protected virtual void Start()
	{
		if (gameCamera == null) gameCamera = Camera.main;
		if (target != null) SetVisible(false);
	}

	protected void SetVisible(bool val)
	{
		mIsVisible = val;
		foreach (Transform child in mTrans) NGUITools.SetActive(child.gameObject, val);
	}

	protected virtual void Update()
	{
		if (target != null && gameCamera != null && uiCamera != null) UpdatePosititon();
	}

	public virtual void UpdatePosititon()
	{
		if (!mTrans) mTrans = transform;
		Vector3 pos = gameCamera.WorldToViewportPoint(target.position);
		bool isVisible = (gameCamera.isOrthoGraphic || pos.z > 0f) &&
			(!disableIfInvisible || (pos.x > 0f && pos.x < 1f && pos.y > 0f && pos.y < 1f));
		if (mIsVisible != isVisible) SetVisible(isVisible);
		if (isVisible)
		{
			mTrans.position = uiCamera.ViewportToWorldPoint(pos);
			pos = mTrans.localPosition;
			mTrans.localPosition = new Vector3(Mathf.Round(pos.x), Mathf.Round(pos.y), 0f);
		}
		OnUpdate(isVisible);
	}

	// Hook for derived classes after each position update.
	protected virtual void OnUpdate(bool isVisible) { }
}
