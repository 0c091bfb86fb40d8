/*
 * Displays one package's gem and coin counts and, when its purchase button is released, passes
 * those counts to the handler given at setup.
 */
using UnityEngine;

public class TransferPackage : MonoBehaviour {
	[SerializeField] private UILabel gemsLabel;
	[SerializeField] private UILabel coinsLabel;
	public delegate void TransferHandler(int gemNum, int coinNum);
	public TransferHandler transferHandler = null;
	
	[SerializeField] private UIButtonEventDispatcher purchaseBtn;
	
	public int gemNum = 0;
	public int coinNum = 0;
	
	public void SetupPackage(int pGemNum, int pCoinNum, TransferHandler tHandler)
	{
		gemNum = pGemNum;
		coinNum = pCoinNum;
		gemsLabel.text = gemNum.ToString();
		coinsLabel.text = coinNum.ToString();
		transferHandler = tHandler;
		
		// Calling SetupPackage again adds another subscription rather than replacing the previous
		// one.
		purchaseBtn.ReleaseHandler += OnClick;
	}
	
	public void SetupPackage(Definition packageDef, TransferHandler tHandler)
	{
		// The price fills the gem label and the quantity fills the coin label; the counts are then
		// parsed back from that text, so a non-integer attribute makes int.Parse throw.
		gemsLabel.text = packageDef.GetAttributeValue("price");
		coinsLabel.text = packageDef.GetAttributeValue("quantity");
		
		gemNum = int.Parse(gemsLabel.text);
		coinNum = int.Parse(coinsLabel.text);
		transferHandler = tHandler;
		
		purchaseBtn.ReleaseHandler += OnClick;
	}
	
	void OnClick(GameObject sender)
	{
		transferHandler(gemNum, coinNum);
	}
}
