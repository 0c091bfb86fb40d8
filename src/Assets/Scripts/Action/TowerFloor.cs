/*
 * Holds one floor's number and its left and right staircases.
 */
using UnityEngine;

public class TowerFloor : MonoBehaviour 
{
	public int floorNumber;
	
	public Staircase leftStaircase;
	public Staircase RightStaircase;
}
