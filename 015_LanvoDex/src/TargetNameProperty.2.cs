using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Declares the target-name property, whose value comes from the first value token only. Instances
/// are built from tokens, from a TargetNameValue, or as an initial value through
/// TargetNameValue.Default().
/// </summary>
internal class TargetNameProperty : PropertyBase<TargetNameValue>
{
	internal TargetNameProperty(CssToken token, IList<CssToken> values)
		: base(PropertyType.TargetName, token, values)
	{
	}

	internal TargetNameProperty(TargetNameValue value)
		: base(PropertyType.TargetName, value)
	{
	}

	private TargetNameProperty()
	{
	}

	internal override TargetNameValue ParseValue(IList<CssToken> values)
	{
		// The reader is bound to the owner token, and only its first value is wrapped; later
		// tokens are not read here.
		ValueReader reader = new ValueReader(GetOwner(), values);
		return new TargetNameValue(reader.FirstValue());
	}

	protected override PropertyBase<TargetNameValue> CreateInstance()
	{
		// Gives the base class a blank instance of this type.
		return new TargetNameProperty();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static TargetNameProperty InitialValue()
	{
		// Builds a new property around a fresh default value on each call.
		return new TargetNameProperty(TargetNameValue.Default());
	}
}
