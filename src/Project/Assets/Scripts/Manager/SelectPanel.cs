/*
 * Base class for the selection tabs, holding the tab host and title key; Refresh only logs, and
 * ValidateSelectPage logs and accepts unless overridden.
 */
using UnityEngine;

public class SelectPanel : MonoBehaviour 
{
	protected UITabHost uiTabHost;

	//  Data
	private string titleKey = "Select";
	
	
	#region Properties
	public string TitleKey 
	{ 
		get {return titleKey; } 
		set { titleKey = value; } 
	}
	#endregion
	
	public virtual void Refresh() 
	{
		Debug.Log ("Refresh called");
	}
	
	public virtual bool ValidateSelectPage() 
	{
		Debug.Log("ValidateSelectPage called");
		return true;
	}
}
