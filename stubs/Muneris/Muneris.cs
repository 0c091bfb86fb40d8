// Stand-in for the Muneris SDK core (Animoca's mobile services: callbacks, messages, cargo). There is no Muneris
// server here: no message or cargo ever arrives, and the services' answers reach the registered callbacks one frame later.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Muneris {
	public interface IMunerisCallback { }
	public interface IUntypedMessagecallback : IMunerisCallback { }
	public interface ITextMessageCallback : IMunerisCallback { }

	public class Message {
		public string Text { get; protected set; }
		public override string ToString() { return Text; }
	}

	public class TextMessage : Message { }

	public class MunerisException : Exception {
		public MunerisException(string message) : base(message) { }
	}

	public class Muneris {
		static readonly Muneris instance = new Muneris();

		public static Muneris Instance { get { return instance; } }

		public static void AddCallback(IMunerisCallback callback) {
			MunerisHost.Current.callbacks.Add(callback);
		}

		// the cargo (server-side settings) never arrives
		public Hashtable GetCargo() { return new Hashtable(); }

		internal static void Answer<T>(Action<T> answer) where T : IMunerisCallback {
			MunerisHost host = MunerisHost.Current;
			host.pending.Add(() => {
				foreach (T callback in host.callbacks.OfType<T>().ToList()) answer(callback);
			});
		}
	}

	// the scene object that delivers answers on the frame after a request; it goes with Engine.Reset, callbacks and the test switch too
	public class MunerisHost : MonoBehaviour {
		static MunerisHost current;
		internal readonly List<IMunerisCallback> callbacks = new List<IMunerisCallback>();
		internal readonly List<Action> pending = new List<Action>();
		internal bool purchasesSucceed;

		internal static MunerisHost Current {
			get {
				if (current == null) {
					GameObject go = new GameObject("Muneris");
					DontDestroyOnLoad(go);
					current = go.AddComponent<MunerisHost>();
				}
				return current;
			}
		}

		void Update() {
			Action[] answers = pending.ToArray();
			pending.Clear();
			foreach (Action answer in answers) answer();
		}
	}
}
