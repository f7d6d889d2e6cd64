/*
 * Defines the grid row span property, whose value must come from a single integer token.
 */
using System;
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Math;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Exceptions;

internal class GridRowSpanProperty : PropertyBase<CssNumberValue>
{
	internal GridRowSpanProperty(CssToken token, IList<CssToken> values) : base(PropertyType.GridRowSpan, token, values)
	{
	}

	/// <summary>
	/// Private, so other code gets a preset value only through CreateDefault.
	/// </summary>
	private GridRowSpanProperty(CssNumberValue value) : base(PropertyType.GridRowSpan, value)
	{
	}

	private GridRowSpanProperty()
	{
	}

	/// <summary>
	/// Only the first value is examined. An Integer token becomes a CssNumberValue, and any other
	/// type, including Number, throws an error pointing at that token.
	/// </summary>
	internal override CssNumberValue Parse(IList<CssToken> values)
	{
		ValueReader reader = new ValueReader(base.GetOwner(), values);
		TokenType tokenType = reader.FirstValue().Type();
		if (tokenType == TokenType.Integer)
		{
			return new CssNumberValue(reader.FirstValue());
		}
		throw new CssUnexpectedTokenException(reader.FirstValue());
	}

	protected override PropertyBase<CssNumberValue> CreateInstance()
	{
		return new GridRowSpanProperty();
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal static GridRowSpanProperty CreateDefault()
	{
		return new GridRowSpanProperty(CssNumberValue.imz());
	}
}
