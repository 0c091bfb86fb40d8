/*
 * Fills a shop entry's icon, quantity and price from the package definition, and starts the
 * package purchase when clicked.
 */
using UnityEngine;

public class ShopPackage : MonoBehaviour
{
	[SerializeField]
	private UISprite icon;

	[SerializeField]
	private UILabel quantityLabel;

	[SerializeField]
	private UILabel priceLabel;

	private string packageKey;

	public void SetupPackage(string key, int index)
	{
		packageKey = key;
		// Example: index 3 and key "gold" name the object "03_gold", so the entries sort by index.
		gameObject.name = index.ToString("00") + "_" + key;
		Definition def = Manager.PackageConfig.GetDefinitionByInternalKey(key);
		icon.spriteName = def.GetAttributeValue(PackageConfiguration.KEY_ICON);
		quantityLabel.text = def.GetAttributeValue(PackageConfiguration.KEY_QUANTITY);
		priceLabel.text = def.GetAttributeValue(PackageConfiguration.KEY_PRICE);
	}

	private void OnClick()
	{
		Manager.M3Wrapper.PurchasePackage(packageKey);
	}
}
