// Stand-in for PlayMaker's action attributes and ActionCategory enum (HutongGames.PlayMaker): editor hints with nothing to keep.
using System;

namespace HutongGames.PlayMaker
{
	/// <summary>
	/// PlayMaker's own enum has many more categories than these seven.
	/// </summary>
	public enum ActionCategory { Animation, Character, Game, GameLogic, Input, Logic, ScriptControl }

	public enum UIHint { Animation }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ActionCategoryAttribute : Attribute
	{
		/// <summary>
		/// The category is dropped here, while PlayMaker's attribute keeps it in a property.
		/// </summary>
		public ActionCategoryAttribute(string category) { }
		public ActionCategoryAttribute(ActionCategory category) { }
	}

	[AttributeUsage(AttributeTargets.All)]
	public sealed class TooltipAttribute : Attribute
	{
		public TooltipAttribute(string text) { }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RequiredFieldAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public sealed class CheckForComponentAttribute : Attribute
	{
		public CheckForComponentAttribute(Type type) { }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class UIHintAttribute : Attribute
	{
		public UIHintAttribute(UIHint hint) { }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HasFloatSliderAttribute : Attribute
	{
		public HasFloatSliderAttribute(float minValue, float maxValue) { }
	}
}
