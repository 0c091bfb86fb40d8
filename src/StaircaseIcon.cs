/*
 * Shows an edge marker for a unit. SetupIcon stores the unit type and side, then picks the hero,
 * army or enemy sprite. It then moves the icon and background to the left or right by setting the
 * sign of their x.
 */
using UnityEngine;

public class StaircaseIcon : MonoBehaviour {
	
	public const string HERO_ICON_SP_NAME = "edge_hero";
	public const string ARMY_ICON_SP_NAME = "edge_army";
	public const string ENEMEY_ICON_SP_NAME = "edge_enemey";
	
	public bool isLeft = false;
	
	public UISprite icon;
	
	public UISprite bg;
	
	public UnitType type;
	

	public void SetupIcon( UnitType pType , bool pIsLeft)
	{
		type = pType;
		isLeft = pIsLeft;
		
		UpdateUI();
	}
	
	public void SetEnable(bool enable)
	{
		icon.enabled = bg.enabled = enable;	
	}
	
	private void UpdateUI()
	{

		// Unit types other than these three keep the current sprite.
		switch( type )
		{
			 case UnitType.Hero:
				icon.spriteName = HERO_ICON_SP_NAME;
				break;
			case UnitType.SummonUnit:
				icon.spriteName = ARMY_ICON_SP_NAME;
				break;
			case UnitType.EnemyUnit:
				icon.spriteName = ENEMEY_ICON_SP_NAME;
				break;
		}
		
		icon.MakePixelPerfect();
		
		int offset = 0;
		if (Manager.UserProfileManager.LayoutSetting == UILayout.Tablet01 )
		{
			offset = 52;
		}	
		
		if( isLeft  )
		{
			Vector3 pos = icon.cachedTransform.localPosition;
			// Abs sets the side from the current distance; for example, icon x -30 on the Tablet01
			// layout becomes 82 here and -82 on the right.
			pos.x = Mathf.Abs(pos.x) + offset;
			icon.cachedTransform.localPosition = pos;
						
			
			pos = bg.cachedTransform.localPosition;
			pos.x = Mathf.Abs(pos.x) + offset;
			bg.cachedTransform.localPosition = pos;
			
			// On the left side the background is also turned half a turn about the z axis.
			bg.cachedTransform.eulerAngles = new Vector3(0,0,180);
			
		}
		else
		{
			Vector3 pos = icon.cachedTransform.localPosition;
			pos.x = -Mathf.Abs(pos.x) - offset;
			icon.cachedTransform.localPosition = pos;
						
			
			pos = bg.cachedTransform.localPosition;
			pos.x = -Mathf.Abs(pos.x) - offset;
			bg.cachedTransform.localPosition = pos;
			
		}
		
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
