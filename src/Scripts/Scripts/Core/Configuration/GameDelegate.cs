/*
 * Declares shared callback signatures taking no argument or a single bool, float, GameObject, int,
 * string or Vector2 value.
 */
using UnityEngine;

public class GameDelegate {
	
	public delegate void BoolDelegate (bool state);
	
	public delegate void FloatDelegate (float delta);

	public delegate void GameObjectDelegate (GameObject targetObject);

	public delegate void IntegerDelegate(int delta);

	public delegate void StringDelegate(string text);

	public delegate void VectorDelegate(Vector2 delta); 

	public delegate void VoidDelegate();

}
