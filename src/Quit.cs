/*
 * Quits the application from a coroutine started in Start, after waiting for the end of five
 * consecutive frames.
 */
using UnityEngine;
using System.Collections;

public class Quit : MonoBehaviour
{
#region MonoBehaviour Methods

    void Start ()
	{
		StartCoroutine(DoQuit());
	}

#endregion MonoBehaviour Methods
#region Other Methods

    IEnumerator DoQuit()
	{
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		Application.Quit();
	}

#endregion Other Methods
}
