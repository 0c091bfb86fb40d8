/*
 * Shows an alert when the home portal takes damage while the summoned hero is more than
 * heroDistance above it in local y, then hides it after a countdown. Start hooks
 * HomePortalBeingAttack into the portal's damage delegate. Update counts the timer down while the
 * first sprite, which stands for the whole group, is showing.
 */
using UnityEngine;

public class HomeAlert : MonoBehaviour {
	
	[SerializeField]private UnitManager unitManager;
	[SerializeField]private UISprite[] alertSprite;
	
	private Character homePortal;
	public float defaultAlertDuration = 3f;
	private float alertDuration;
	
	public float heroDistance = 200f;
	private Transform heroTransform;
	private Transform homePortalTransform;
	
	void Start () 
	{
		homePortal = unitManager.HomePortal;
		if(homePortal!=null)
		{
			homePortal.dealDamageDelegate = HomePortalBeingAttack;
			homePortalTransform = homePortal.transform.parent;
		}
		if(unitManager.SummonedHero)
		{
			heroTransform = unitManager.SummonedHero.transform.parent;
		}
	}
	
	void Update () 
	{
		if(alertSprite[0].enabled)
		{
			alertDuration-=Time.deltaTime;
			if(alertDuration<0)
			{
				for(int i=0;i<alertSprite.Length;i++)
				{
					alertSprite[i].enabled = false;
				}
			}
		}
	}
	
	private void HomePortalBeingAttack()
	{ 
		if(heroTransform == null && unitManager.SummonedHero)
		{
			heroTransform = unitManager.SummonedHero.transform.parent;
		}
		if(homePortalTransform != null && heroTransform != null)
		{
			// Parent positions are compared. With the default 200, a hero at y 450 and a portal at
			// y 100 differ by 350, which triggers the alert. Every qualifying hit restarts the
			// 3-second countdown, but sprites and placement are set only when the alert was
			// hidden.
			if(heroTransform.localPosition.y - homePortalTransform.localPosition.y > heroDistance)
			{
				alertDuration = defaultAlertDuration;
				
				if(!alertSprite[0].enabled)
				{
					for(int i=0;i<alertSprite.Length;i++)
					{
						alertSprite[i].enabled = true;
					}
					
					if(Manager.UserProfileManager.LayoutSetting == UILayout.Tablet01)
					{
						transform.localPosition = new Vector3(-240,-140,0);
					}
					else
					{
						transform.localPosition = Vector3.zero;
					}
				}
			}
		}
	}
}
