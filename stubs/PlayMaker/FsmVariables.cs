// Stand-in for PlayMaker's FSM variables, events and owner references (HutongGames.PlayMaker): plain value holders.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace HutongGames.PlayMaker
{
	/// <summary>
	/// Unlike PlayMaker's NamedVariable, this one has no Name; a variable is known only by its key
	/// in FsmVariables.
	/// </summary>
	public abstract class NamedVariable
	{
	}

	[Serializable]
	public class FsmBool : NamedVariable
	{
		public bool Value;
		public static implicit operator FsmBool(bool value) { return new FsmBool { Value = value }; }
	}

	[Serializable]
	public class FsmInt : NamedVariable
	{
		/// <summary>
		/// Unlike PlayMaker's FsmInt, this stub has no implicit conversion from int.
		/// </summary>
		public int Value;
	}

	[Serializable]
	public class FsmFloat : NamedVariable
	{
		public float Value;
		public static implicit operator FsmFloat(float value) { return new FsmFloat { Value = value }; }
	}

	[Serializable]
	public class FsmString : NamedVariable
	{
		public string Value = "";
	}

	[Serializable]
	public class FsmGameObject : NamedVariable
	{
		public GameObject Value;
	}

	public enum OwnerDefaultOption { UseOwner, SpecifyGameObject }

	// Names the owner of the FSM, or another GameObject.
	[Serializable]
	public class FsmOwnerDefault
	{
		public OwnerDefaultOption OwnerOption;
		public FsmGameObject GameObject = new FsmGameObject();
	}

	[Serializable]
	public class FsmEvent
	{
		public readonly string Name;

		public FsmEvent(string name) { Name = name; }

		public override string ToString() { return Name; }
	}

	// One FSM's named variables; a name gives the same variable each time, created on first use.
	public class FsmVariables
	{
		readonly Dictionary<string, NamedVariable> variables = new Dictionary<string, NamedVariable>();

		T Get<T>(string name) where T : NamedVariable, new() {
			NamedVariable v;
			if (!variables.TryGetValue(name, out v)) variables[name] = v = new T();
			return (T)v;
		}

		public FsmBool GetFsmBool(string name) { return Get<FsmBool>(name); }
		public FsmInt GetFsmInt(string name) { return Get<FsmInt>(name); }
		public FsmFloat GetFsmFloat(string name) { return Get<FsmFloat>(name); }
		public FsmString GetFsmString(string name) { return Get<FsmString>(name); }
		public FsmGameObject GetFsmGameObject(string name) { return Get<FsmGameObject>(name); }
	}
}
