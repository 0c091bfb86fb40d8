/*
 * Scrolls the clipped upgrade panel so a chosen button sits at the center of its clip area. It
 * then fills the shared labels from whichever button lies nearest that center.
 */
using UnityEngine;

public class UpgradeUICenterController : MonoBehaviour
{
	[SerializeField]
	private UIPanel panel;

	[SerializeField]
	private UpgradePanel upgradePanel;

	[SerializeField]
	private UILabel buttonLabel;

	[SerializeField]
	private UILabel priceLabel;

	[SerializeField]
	private UISprite buyUnitIcon;

	[SerializeField]
	private UILabel healthLabel;

	[SerializeField]
	private UILabel atkLabel;

	[SerializeField]
	private UISprite atkIcon;

	[SerializeField]
	private UILabel qtyLabel;

	public void Recenter (Transform target)
	{
		Transform panelT = panel.transform;
		Vector4 clip = panel.clipRange;
		// Moving the panel by -offset while shifting the clip center by +offset keeps the clip
		// window still on screen as the content slides. For example, a target 100 units right of
		// center moves the panel 100 left and the clip center 100 right.
		Vector3 offset = panelT.InverseTransformPoint (target.position) - new Vector3 (clip.x, clip.y, 0);
		offset.z = 0;
		panelT.localPosition -= offset;
		clip.x += offset.x;
		clip.y += offset.y;
		panel.clipRange = clip;
		updateInfo ();
	}

	public void updateInfo ()
	{
		UpgradeButton[] buttons = panel.GetComponentsInChildren<UpgradeButton> ();
		if (buttons.Length == 0) {
			return;
		}
		// The clip center is turned into world space to compare with the buttons' world positions;
		// on a tie the earlier button is kept.
		Vector3 center = panel.transform.TransformPoint (new Vector3 (panel.clipRange.x, panel.clipRange.y, 0));
		int nearest = 0;
		for (int i = 1; i < buttons.Length; i++) {
			if (Vector3.Distance (buttons [i].transform.position, center) < Vector3.Distance (buttons [nearest].transform.position, center)) {
				nearest = i;
			}
		}
		upgradePanel.CurrentGrid = nearest;

		UpgradeButton button = buttons [nearest];
		buttonLabel.text = button.ButtonLabel;
		priceLabel.text = button.BuyAmountLabel;
		priceLabel.color = button.NotEnoughCash ? Color.red : Color.white;
		// Coins show the money icon, and any other buy unit shows gems.
		buyUnitIcon.spriteName = button.BuyUnitBool ? "icon_money" : "icon_gems";

		UpgradeAlliesButton ally = button as UpgradeAlliesButton;
		UpgradeItemObj item = button as UpgradeItemObj;
		// Health and attack labels show only for ally buttons and the quantity label only for item
		// buttons; any other button hides all three.
		healthLabel.enabled = ally != null && ally.HealthEnable;
		atkLabel.enabled = atkIcon.enabled = ally != null && ally.AtkEnable;
		qtyLabel.enabled = item != null;
		if (ally != null) {
			healthLabel.text = ally.HealthText;
			atkLabel.text = ally.AtkText;
			atkIcon.spriteName = ally.AtkIconName;
		}
		if (item != null) {
			qtyLabel.text = item.DefText;
		}
	}
}
