/*
 * Declares the font-stretch property as an enumeration-valued property, created either from a
 * declaration token with its values or from a FontStretch value. It overrides no parsing, so token
 * handling comes from the base.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class FontStretchProperty : EnumPropertyBase<FontStretch>
{
	internal FontStretchProperty(CssToken token, IList<CssToken> values)
		: base(PropertyType.FontStretch, token, values)
	{
	}

	internal FontStretchProperty(FontStretch value)
		: base(PropertyType.FontStretch, value)
	{
	}

	private FontStretchProperty()
	{
	}

	/// <summary>
	/// Hands the base class a blank instance of this exact type.
	/// </summary>
	protected override PropertyBase<StructValueNode<FontStretch>> CreateInstance()
	{
		return new FontStretchProperty();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static FontStretchProperty InitialValue()
	{
		// Each call returns a new instance holding FontStretch.Normal.
		return new FontStretchProperty(FontStretch.Normal);
	}
}
