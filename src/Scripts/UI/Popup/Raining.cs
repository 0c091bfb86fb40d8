/*
 * Turns all rain objects on or off together; the property can only be set.
 */
using UnityEngine;

public class Raining : MonoBehaviour
{
	[SerializeField]
	private GameObject[] rainObjects;

	public bool StartRaining
	{
		set
		{
			for (int i = 0; i < rainObjects.Length; i++)
			{
				rainObjects[i].SetActive(value);
			}
		}
	}
}
