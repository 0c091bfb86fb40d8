/*
 * Relays calls made from PlayMaker to C# subscribers; each trigger method raises its event only
 * when it has a subscriber, and DramaDirector uses the bool one to learn that an actor's action
 * has finished.
 */
using UnityEngine;

public class FSMEnentTransporter : MonoBehaviour
{
	public event GameDelegate.VoidDelegate onTrggerVoidEvent;
	public event GameDelegate.BoolDelegate onTrggerBoolEvent;

	public void trggerVoidEvent()
	{
		if(onTrggerVoidEvent != null)
		{
			onTrggerVoidEvent();
		}
	}

	public void trggerBoolEvent(bool boolVal)
	{
		if(onTrggerBoolEvent != null)
		{
			onTrggerBoolEvent(boolVal);
		}
	}
}
