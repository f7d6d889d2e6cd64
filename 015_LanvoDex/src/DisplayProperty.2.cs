/*
 * Defines the display property, whose value is a CssDisplayValue.
 */
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Exceptions;

internal class DisplayProperty : PropertyBase<CssDisplayValue>
{
	internal DisplayProperty(CssToken token, IList<CssToken> values) : base(PropertyType.Display, token, values)
	{
	}

	internal DisplayProperty(CssDisplayValue value) : base(PropertyType.Display, value)
	{
	}

	private DisplayProperty()
	{
	}

	/// <summary>
	/// Passes every token to CssDisplayValue unchanged, and this method does no checking of its
	/// own.
	/// </summary>
	internal override CssDisplayValue Parse(IList<CssToken> values)
	{
		return new CssDisplayValue(values);
	}

	protected override PropertyBase<CssDisplayValue> CreateInstance()
	{
		return new DisplayProperty();
	}

	/// <summary>
	/// The default comes from CssDisplayValue.quu rather than from parsing tokens.
	/// </summary>
	[System.Runtime.CompilerServices.SpecialName]
	public static DisplayProperty CreateDefault()
	{
		return new DisplayProperty(CssDisplayValue.quu());
	}
}
