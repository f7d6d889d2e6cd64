/*
 * Groups typed accessors over a ComputedStyle for target and margin properties. Each accessor
 * passes a property type and a default item to SetProperty and reads the typed value from the item
 * it returns. TargetNew and TargetPosition also unwrap that value with Value().
 * InitialMarginProperties overrides the four margin accessors so that the item handed to
 * SetProperty comes from a ComputedStyle over the context's parent instead of from the fixed
 * default.
 */
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
///     Target properties
/// </summary>
internal class TargetProperties : StyleNodeBase
{
	internal TargetProperties(ComputedStyle style)
		: base(style)
	{
	}

	[SpecialName]
	public TargetNameValue TargetName()
	{
		// The name accessor uses the ScopeKeyword item and its default, and returns the
		// TargetNameValue without a further Value() step.
		return SetProperty<ScopeKeyword>(PropertyType.TargetName, ScopeKeyword.DefaultValue()).TypedValue();
	}

	[SpecialName]
	public TargetNew TargetNew()
	{
		return SetProperty<TargetNewItem>(PropertyType.TargetNew, TargetNewItem.DefaultValue()).TypedValue().Value();
	}

	[SpecialName]
	public TargetPosition TargetPosition()
	{
		// TargetPosition uses CreateInitial rather than DefaultValue as its default item.
		return SetProperty<TargetPositionProperty>(
			PropertyType.TargetPosition,
			TargetPositionProperty.CreateInitial()).TypedValue().Value();
	}
}

internal class MarginProperties : StyleNodeBase
{
	internal MarginProperties(ComputedStyle style)
		: base(style)
	{
	}

	/// <summary>
	/// Virtual so InitialMarginProperties can change where the item passed to SetProperty comes
	/// from.
	/// </summary>
	[SpecialName]
	public virtual LengthOrAutoValue MarginTop()
	{
		return SetProperty<MarginTopItem>(PropertyType.MarginTop, MarginTopItem.DefaultValue()).TypedValue();
	}

	[SpecialName]
	public virtual LengthOrAutoValue MarginRight()
	{
		return SetProperty<MarginRightItem>(PropertyType.MarginRight, MarginRightItem.DefaultValue()).TypedValue();
	}

	[SpecialName]
	public virtual LengthOrAutoValue MarginBottom()
	{
		return SetProperty<MarginBottomItem>(PropertyType.MarginBottom, MarginBottomItem.DefaultValue()).TypedValue();
	}

	[SpecialName]
	public virtual LengthOrAutoValue MarginLeft()
	{
		return SetProperty<MarginLeftItem>(PropertyType.MarginLeft, MarginLeftItem.DefaultValue()).TypedValue();
	}
}

internal class InitialMarginProperties : MarginProperties
{
	internal InitialMarginProperties(ComputedStyle style)
		: base(style)
	{
	}

	[SpecialName]
	public override LengthOrAutoValue MarginTop()
	{
		// Each call builds a fresh ComputedStyle over the parent context; nothing is cached
		// between calls.
		ComputedStyle style = new ComputedStyle(GetContext().GetParent());
		// The usual MarginTopItem default is still passed to FindProperty with the lookup, and the
		// item it returns is what SetProperty receives.
		MarginTopItem initial = style.FindProperty<MarginTopItem>(PropertyType.MarginTop, MarginTopItem.DefaultValue());
		return SetProperty<MarginTopItem>(PropertyType.MarginTop, initial).TypedValue();
	}

	[SpecialName]
	public override LengthOrAutoValue MarginRight()
	{
		// Same steps as MarginTop, with the right-margin type and item.
		ComputedStyle style = new ComputedStyle(GetContext().GetParent());
		MarginRightItem initial = style.FindProperty<MarginRightItem>(PropertyType.MarginRight, MarginRightItem.DefaultValue());
		return SetProperty<MarginRightItem>(PropertyType.MarginRight, initial).TypedValue();
	}

	[SpecialName]
	public override LengthOrAutoValue MarginBottom()
	{
		// Same steps as MarginTop, with the bottom-margin type and item.
		ComputedStyle style = new ComputedStyle(GetContext().GetParent());
		MarginBottomItem initial = style.FindProperty<MarginBottomItem>(PropertyType.MarginBottom, MarginBottomItem.DefaultValue());
		return SetProperty<MarginBottomItem>(PropertyType.MarginBottom, initial).TypedValue();
	}

	[SpecialName]
	public override LengthOrAutoValue MarginLeft()
	{
		// Same steps as MarginTop, with the left-margin type and item.
		ComputedStyle style = new ComputedStyle(GetContext().GetParent());
		MarginLeftItem initial = style.FindProperty<MarginLeftItem>(PropertyType.MarginLeft, MarginLeftItem.DefaultValue());
		return SetProperty<MarginLeftItem>(PropertyType.MarginLeft, initial).TypedValue();
	}
}
