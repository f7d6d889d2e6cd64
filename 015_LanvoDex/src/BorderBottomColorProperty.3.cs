/*
 * Models the border-bottom-color property, which holds a ColorProperty built from parsed tokens, a
 * System.Drawing.Color or a ColorProvider; CreateInitial supplies the default.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BorderBottomColorProperty : PropertyBase<ColorProperty>
{
	internal BorderBottomColorProperty(CssToken tokenDecl, IList<CssToken> innerDecls)
        : base(PropertyType.BorderBottomColor, tokenDecl, innerDecls)
	{
	}

	/// <summary>
	/// A value created directly rather than parsed is paired with an empty token, since it has no
	/// source token.
	/// </summary>
	internal BorderBottomColorProperty(System.Drawing.Color color)
        : base(PropertyType.BorderBottomColor, new ColorProperty(CssToken.CreateEmpty(), color))
	{
	}

    internal BorderBottomColorProperty(ColorProvider colorDimension)
        : base(PropertyType.BorderBottomColor, new ColorProperty(CssToken.CreateEmpty(), colorDimension))
	{
	}

	private BorderBottomColorProperty()
	{
	}

	protected override PropertyBase<ColorProperty> CreateInstance()
	{
		return new BorderBottomColorProperty();
	}

	internal static BorderBottomColorProperty CreateInitial()
	{
		// The initial value is whatever a default-constructed ColorProvider represents.
		return new BorderBottomColorProperty(new ColorProvider());
	}
}
