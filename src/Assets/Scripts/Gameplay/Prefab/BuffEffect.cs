/*
 * Sends the FINISH_EFFECT event to the assigned PlayMaker FSM whenever Finish is called.
 */
using UnityEngine;

public class BuffEffect : MonoBehaviour {

	private const string FINISH_EFFECT_EVENT_NAME = "FINISH_EFFECT";

	[SerializeField]
	private PlayMakerFSM fsm;

	//============================================
	public void Finish() {

		fsm.SendEvent(FINISH_EFFECT_EVENT_NAME);
	}
}
