using UnityEngine;


public class UIFollowTargetAdv : UIFollowTarget 
{
	public bool		followX = true;
	public bool 	followY = true;
	public Vector3	offset = Vector3.zero;
	
	/// <summary>
	/// Update the widget's position on the screen.
	/// </summary>
	
	public override void UpdatePosititon ()
	{
		if (!mTrans) mTrans = transform;
		
		// Figure out the screen position of the target
		Vector3 pos = gameCamera.WorldToViewportPoint(target.position + offset);
		
		// Determine if the target is visible or not
		bool isVisible = ((gameCamera.isOrthoGraphic || pos.z > 0f) &&
					(!disableIfInvisible || (pos.x > 0f && pos.x < 1f && pos.y > 0f && pos.y < 1f)));
		
		// Update visibility
		if (mIsVisible != isVisible) SetVisible(isVisible);
		
		if (isVisible)
		{
			// Move the widget's position
			Vector3 original = mTrans.localPosition;
			// Setting the world position lets the parent's transform produce the matching local
			// position, read back below; an axis not followed returns to its earlier local value.
			transform.position = uiCamera.ViewportToWorldPoint(pos);
			
		   	pos.x = followX ? mTrans.localPosition.x : original.x;
			pos.y = followY ? mTrans.localPosition.y : original.y;
			  
			pos.z = mTrans.localPosition.z;
			// X and y snap down to whole units, and z is always 0.
			pos.x = Mathf.FloorToInt(pos.x);
			pos.y = Mathf.FloorToInt(pos.y);
			pos.z = 0;
			mTrans.localPosition = pos;
		}
		
		OnUpdate(isVisible);
	}
	
}
