using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Declares the text-underline-position property as an enumeration-valued property, constructed
/// from a declaration token and its values or directly from a TextUnderlinePosition value. Token
/// parsing is left to EnumPropertyBase.
/// </summary>
internal class TextUnderlinePositionProperty : EnumPropertyBase<TextUnderlinePosition>
{
	internal TextUnderlinePositionProperty(CssToken token, IList<CssToken> values)
		: base(PropertyType.TextUnderlinePosition, token, values)
	{
	}

	internal TextUnderlinePositionProperty(TextUnderlinePosition value)
		: base(PropertyType.TextUnderlinePosition, value)
	{
	}

	private TextUnderlinePositionProperty()
	{
	}

	/// <summary>
	/// Supplies a blank instance through the private constructor.
	/// </summary>
	protected override PropertyBase<StructValueNode<TextUnderlinePosition>> CreateInstance()
	{
		return new TextUnderlinePositionProperty();
	}

	[System.Runtime.CompilerServices.SpecialName]
	public static TextUnderlinePositionProperty InitialValue()
	{
		// Each call returns a separate instance holding TextUnderlinePosition.Auto.
		return new TextUnderlinePositionProperty(TextUnderlinePosition.Auto);
	}
}
