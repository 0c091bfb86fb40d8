using UnityEngine;
using System.Collections.Generic;

public class SummoningSpell : Action
{
	#region Fields and Properties

	private Marker marker;
	private List<int> usedMarkers = new List<int>();

	/// <summary>
	/// Gets a value indicating whether this unit stands on a marker it has not summoned at yet.
	/// </summary>
	public bool ReachedMarker
	{
		get { return marker != null; }
	}

	#endregion

	#region Events

	private void OnTriggerEnter(Collider other)
	{
		Marker m = other.GetComponent<Marker>();
		if (m != null && !usedMarkers.Contains(m.Id))
		{
			marker = m;
		}
	}

	private void OnTriggerExit(Collider other)
	{
		Marker m = other.GetComponent<Marker>();
		if (m != null && m == marker)
		{
			usedMarkers.Add(m.Id);
			marker = null;
		}
	}

	#endregion
}
