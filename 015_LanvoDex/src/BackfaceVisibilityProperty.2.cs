/*
 * Declares the backface-visibility property as an enumeration-valued property, built from a
 * declaration token and its value tokens or directly from a BackfaceVisibility value. It overrides
 * no parsing, so token handling comes from EnumPropertyBase.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BackfaceVisibilityProperty : EnumPropertyBase<BackfaceVisibility>
{
	internal BackfaceVisibilityProperty(CssToken token, IList<CssToken> values)
		: base(PropertyType.BackfaceVisibility, token, values)
	{
	}

	private BackfaceVisibilityProperty()
	{
	}

	internal BackfaceVisibilityProperty(BackfaceVisibility value)
		: base(PropertyType.BackfaceVisibility, value)
	{
	}

	/// <summary>
	/// Gives the base class a blank instance of this exact type through the private constructor.
	/// </summary>
	protected override PropertyBase<StructValueNode<BackfaceVisibility>> CreateInstance()
	{
		return new BackfaceVisibilityProperty();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static BackfaceVisibilityProperty InitialValue()
	{
		// Builds a fresh instance on every call instead of sharing one.
		return new BackfaceVisibilityProperty(BackfaceVisibility.Visible);
	}
}
