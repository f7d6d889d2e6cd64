/*
 * Defines the border-left-color property, whose value is a CssColor. It can be built from parser
 * tokens, from a concrete Color, or from a current-color value. The default takes the
 * current-color form.
 */
using PropertyType = LanvoDex.General.Paper.Css.Model.PropertyType;
using Color = System.Drawing.Color;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Describes the border color of the left side of an element.
/// </summary>
internal class BorderLeftColorProperty : PropertyBase<CssColor>
{
	internal BorderLeftColorProperty(CssToken token, IList<CssToken> tokens)
		: base(PropertyType.BorderLeftColor, token, tokens)
	{ }

	/// <summary>
	/// Values built directly rather than parsed are wrapped in a CssColor whose source token is
	/// CssToken.Empty.
	/// </summary>
	internal BorderLeftColorProperty(Color color)
		: base(PropertyType.BorderLeftColor, new CssColor(CssToken.Empty, color))
	{ }

	internal BorderLeftColorProperty(CurrentColorValue value)
		: base(PropertyType.BorderLeftColor, new CssColor(CssToken.Empty, value))
	{ }

	private BorderLeftColorProperty()
	{ }

	protected override PropertyBase<CssColor> CreateInstance()
	{
		return new BorderLeftColorProperty();
	}

	internal static BorderLeftColorProperty CreateDefault()
	{
		return new BorderLeftColorProperty(new CurrentColorValue());
	}
}
