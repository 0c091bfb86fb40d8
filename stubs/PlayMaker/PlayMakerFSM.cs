// Stand-in for PlayMaker's PlayMakerFSM component: hosts one Fsm, drives its active state from Update/FixedUpdate.
using System;
using HutongGames.PlayMaker;
using UnityEngine;

public class PlayMakerFSM : MonoBehaviour
{
	[NonSerialized] Fsm fsm;

	public Fsm Fsm { get { if (fsm == null) fsm = new Fsm(this); return fsm; } }
	public FsmVariables FsmVariables { get { return Fsm.Variables; } }
	public string ActiveStateName { get { return Fsm.ActiveStateName; } }

	public void SendEvent(string eventName) { Fsm.Event(eventName); }

	public static void BroadcastEvent(string eventName) {
		foreach (PlayMakerFSM f in FindObjectsOfType(typeof(PlayMakerFSM))) f.SendEvent(eventName);
	}

	// Host: runs the actions as one state named after the first action's type.
	public void RunAction(params FsmStateAction[] actions) { Fsm.EnterState(actions[0].GetType().Name, actions); }

	void Update() { Fsm.Update(false); }
	void FixedUpdate() { Fsm.Update(true); }
}
