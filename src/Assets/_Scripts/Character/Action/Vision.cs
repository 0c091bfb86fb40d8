using UnityEngine;
using System.Collections.Generic;

public class Vision : MonoBehaviour
{
	#region Fields and Properties

	private List<Unit> targets = new List<Unit>();

	/// <summary>
	/// Gets a value indicating whether a unit in sight stands on the right of this vision.
	/// </summary>
	public bool HasRightTarget
	{
		get
		{
			targets.RemoveAll(target => target == null);
			foreach (var target in targets)
			{
				if (target.UnitTransform.position.x > transform.position.x)
				{
					return true;
				}
			}
			return false;
		}
	}

	#endregion

	#region Events

	private void OnTriggerEnter(Collider other)
	{
		Unit target = other.attachedRigidbody.GetComponent<Unit>();
		if (target != null && !targets.Contains(target))
		{
			targets.Add(target);
		}
	}

	private void OnTriggerExit(Collider other)
	{
		Unit target = other.attachedRigidbody.GetComponent<Unit>();
		if (target != null)
		{
			targets.Remove(target);
		}
	}

	#endregion
}
