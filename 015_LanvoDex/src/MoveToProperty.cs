/*
 * Defines the move-to property, whose value is built from a single token.
 */
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Exceptions;

internal class MoveToProperty : PropertyBase<CssMoveToValue>
{
	internal MoveToProperty(CssToken token, IList<CssToken> values) : base(PropertyType.MoveTo, token, values)
	{
	}

	private MoveToProperty()
	{
	}

	internal MoveToProperty(CssMoveToValue value) : base(PropertyType.MoveTo, value)
	{
	}

	/// <summary>
	/// Validate runs on the reader before the first value is read, so its checks apply before any
	/// CssMoveToValue is created. Only the first value is kept.
	/// </summary>
	internal override CssMoveToValue Parse(IList<CssToken> values)
	{
		ValueReader reader = new ValueReader(base.GetOwner(), values);
		reader.Validate();
		return new CssMoveToValue(reader.FirstValue());
	}

	protected override PropertyBase<CssMoveToValue> CreateInstance()
	{
		return new MoveToProperty();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static MoveToProperty CreateDefault()
	{
		return new MoveToProperty(CssMoveToValue.quh());
	}
}
