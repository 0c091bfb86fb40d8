/*
 * Keeps a label showing the selected profile's coin count and can tween it toward a target count.
 * While a tween runs, a flag stops Update from overwriting the animated text. EndCoinAnimation
 * then writes the target and clears the flag.
 */
using UnityEngine;

public class CoinInfo : MonoBehaviour
{
	public UILabel	gemText;
	public UILabel	coinText;
	
	private UserProfile	userProfile;

	private bool		startAnimation = false;
	private float		animateGemsNo;
	private float		animateCoinsNo;
	private float		beforeGemsNo;
	private float		beforeCoinsNo;
	
	public void Start()
	{
		userProfile = Manager.UserProfileManager.GetSelectedProfile();
	}
	
	public void Update()
	{
		if( userProfile != null && !startAnimation )
		{
			coinText.text = userProfile.Coins.ToString();
		}
	}
	
	public void SetupCoinAnimation( int targetGems, int targetCoins )
	{
		animateCoinsNo = targetCoins;
		
		beforeCoinsNo = int.Parse( coinText.text );
		
		startAnimation = true;
		
		iTween.ValueTo( gameObject, iTween.Hash("from", 0, "to", 1, "time", 0.5f, "easetype", iTween.EaseType.linear, "onupdate","UpdateCoinAnimate", "oncomplete", "EndCoinAnimation") );
	}
	
	public void UpdateCoinAnimate(float value)
	{
		// value runs from 0 to 1, and the result is truncated to an int; going from 200 to 300, a
		// value of 0.5 shows 250.
		coinText.text = ((int) (beforeCoinsNo + ((animateCoinsNo - beforeCoinsNo) * value))).ToString();
	}
	
	public void EndCoinAnimation()
	{
		coinText.text = animateCoinsNo.ToString();
		
		startAnimation = false;
	}
}
