/*
 * Declares the white-space property as an enumeration-valued property, made from tokens or from a
 * WhiteSpace value. Parsing comes from EnumPropertyBase.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class WhiteSpaceProperty : EnumPropertyBase<WhiteSpace>
{
	internal WhiteSpaceProperty(CssToken token, IList<CssToken> values)
		: base(PropertyType.WhiteSpace, token, values)
	{
	}

	internal WhiteSpaceProperty(WhiteSpace value)
		: base(PropertyType.WhiteSpace, value)
	{
	}

	private WhiteSpaceProperty()
	{
	}

	/// <summary>
	/// Returns a blank instance for the base class.
	/// </summary>
	protected override PropertyBase<StructValueNode<WhiteSpace>> CreateInstance()
	{
		return new WhiteSpaceProperty();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static WhiteSpaceProperty InitialValue()
	{
		// Creates a new instance holding WhiteSpace.Normal on every call.
		return new WhiteSpaceProperty(WhiteSpace.Normal);
	}
}
