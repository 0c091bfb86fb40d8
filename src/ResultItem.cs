/*
 * Exposes its serialized item icon sprite through a read/write property.
 */
using UnityEngine;

public class ResultItem : MonoBehaviour 
{
	
	[SerializeField]
	private UISprite itemIcon;
	
	public UISprite ItemIcon
	{
		get
		{
			return this.itemIcon;
		}
		set
		{
			this.itemIcon = value;
		}
	}
}
