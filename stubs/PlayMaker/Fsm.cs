// Stand-in for PlayMaker's FSM runtime (HutongGames.PlayMaker.Fsm, FsmState, FsmStateAction): runs the actions of one
// state as PlayMaker does and records the events sent; the FSM graphs are assets and are not written, so an event
// ends the active state and the host enters the next one (Fsm.EnterState / PlayMakerFSM.RunAction).
using System.Collections.Generic;
using UnityEngine;

namespace HutongGames.PlayMaker
{
	public class FsmState
	{
		public readonly string Name;
		public readonly FsmStateAction[] Actions;
		public FsmState(string name, FsmStateAction[] actions) { Name = name; Actions = actions; }
	}

	public class Fsm
	{
		public const string FinishedEventName = "FINISHED";
		public readonly PlayMakerFSM Owner;
		public readonly FsmVariables Variables = new FsmVariables();
		public bool HandleFixedUpdate;
		public FsmState ActiveState { get; private set; }
		public string ActiveStateName { get { return ActiveState != null ? ActiveState.Name : ""; } }
		// Every event sent to this FSM, in order (host's record).
		public readonly List<string> Events = new List<string>();
		public string LastEventName { get; private set; }

		public Fsm(PlayMakerFSM owner) { Owner = owner; }

		public GameObject GameObject { get { return Owner != null ? Owner.gameObject : null; } }

		public GameObject GetOwnerDefaultTarget(FsmOwnerDefault ownerDefault) {
			if (ownerDefault == null || ownerDefault.OwnerOption == OwnerDefaultOption.UseOwner) return GameObject;
			return ownerDefault.GameObject != null ? ownerDefault.GameObject.Value : null;
		}

		public FsmBool GetFsmBool(string name) { return Variables.GetFsmBool(name); }
		public FsmInt GetFsmInt(string name) { return Variables.GetFsmInt(name); }
		public FsmFloat GetFsmFloat(string name) { return Variables.GetFsmFloat(name); }
		public FsmString GetFsmString(string name) { return Variables.GetFsmString(name); }

		public void Event(FsmEvent fsmEvent) {
			if (fsmEvent != null) Event(fsmEvent.Name);
		}

		// Records the event and leaves the active state (its actions get OnExit).
		public void Event(string eventName) {
			if (string.IsNullOrEmpty(eventName)) return;
			Events.Add(eventName);
			LastEventName = eventName;
			ExitState();
		}

		// Enters a state made of these actions: Awake (once per action), OnEnter, then OnUpdate/OnFixedUpdate each frame.
		public void EnterState(string stateName, params FsmStateAction[] actions) {
			ExitState();
			var state = new FsmState(stateName, actions);
			ActiveState = state;
			foreach (var action in actions) {
				action.Fsm = this;
				action.Finished = false;
				// Awake runs on a state's first entry here; PlayMaker awakens every action when
				// the FSM starts.
				if (!action.awoken) { action.awoken = true; action.Awake(); }
			}
			foreach (var action in actions) {
				if (ActiveState != state) return;
				action.OnEnter();
			}
			CheckFinished(state);
		}

		public void ExitState() {
			var state = ActiveState;
			if (state == null) return;
			ActiveState = null;
			foreach (var action in state.Actions) action.OnExit();
		}

		internal void Update(bool fixedUpdate) {
			var state = ActiveState;
			if (state == null || (fixedUpdate && !HandleFixedUpdate)) return;
			foreach (var action in state.Actions) {
				if (ActiveState != state) return;
				if (action.Finished) continue;
				if (fixedUpdate) action.OnFixedUpdate(); else action.OnUpdate();
			}
			CheckFinished(state);
		}

		// When every action of the state has finished, PlayMaker sends FINISHED.
		void CheckFinished(FsmState state) {
			if (ActiveState != state) return;
			foreach (var action in state.Actions) if (!action.Finished) return;
			Event(FinishedEventName);
		}
	}

	public abstract class FsmStateAction
	{
		internal bool awoken;
		public Fsm Fsm { get; internal set; }
		public bool Finished { get; internal set; }

		public void Finish() { Finished = true; }

		public virtual void Reset() { }
		public virtual void Awake() { }
		public virtual void OnEnter() { }
		public virtual void OnUpdate() { }
		public virtual void OnFixedUpdate() { }
		public virtual void OnExit() { }

		public void LogWarning(string text) { Debug.LogWarning(text); }
		public void LogError(string text) { Debug.LogError(text); }
	}
}
