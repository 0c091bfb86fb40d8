// Stand-in for PlayMaker's action attributes and ActionCategory enum (HutongGames.PlayMaker): editor hints, kept as plain data.
using System;

namespace HutongGames.PlayMaker
{
	public enum ActionCategory { Animation, Character, Game, GameLogic, Input, Logic, ScriptControl }

	public enum UIHint { Animation }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ActionCategoryAttribute : Attribute
	{
		public readonly string Category;
		public ActionCategoryAttribute(string category) { Category = category; }
		public ActionCategoryAttribute(ActionCategory category) { Category = category.ToString(); }
	}

	[AttributeUsage(AttributeTargets.All)]
	public sealed class TooltipAttribute : Attribute
	{
		public readonly string Text;
		public TooltipAttribute(string text) { Text = text; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RequiredFieldAttribute : Attribute { }

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public sealed class CheckForComponentAttribute : Attribute
	{
		public readonly Type Type;
		public CheckForComponentAttribute(Type type) { Type = type; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class UIHintAttribute : Attribute
	{
		public readonly UIHint Hint;
		public UIHintAttribute(UIHint hint) { Hint = hint; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HasFloatSliderAttribute : Attribute
	{
		public readonly float MinValue, MaxValue;
		public HasFloatSliderAttribute(float minValue, float maxValue) { MinValue = minValue; MaxValue = maxValue; }
	}
}
