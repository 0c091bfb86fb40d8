/*
 * Exposes an integer id set in the Inspector, readable but not settable from code.
 */
using UnityEngine;

public class Marker : MonoBehaviour
{
	#region Fields and Properties

	[SerializeField]
	private int id;

	public int Id
	{
		get { return id; }
	}

	#endregion
}
