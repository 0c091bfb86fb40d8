using UnityEngine;
using Xunit;
public class ZzDebugTests : GameTest
{
	[Fact]
	public void Dbg()
	{
		GameObject f = (GameObject)Resources.Load("Prefabs/BG/Forest01");
		Staircase s = f.GetComponent<TowerFloor>().leftStaircase;
		System.Console.WriteLine("DBGX " + s.gameObject.name + " " + (f.transform.Find("LeftStaircase/EnterSight") == null) + " " + ((object)s.enterSight == null) + " " + s.isLeft);
		System.Console.WriteLine("DBGY " + string.Join("\n", Engine.Logs));
	}
}
