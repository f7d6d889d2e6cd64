/*
 * Holds the top border colour as a ColorProperty, built from tokens, from a Color, or from a
 * ColorProvider. The two value constructors wrap their input with CssToken.CreateEmpty() because
 * there is no source token. CreateInitial uses a new ColorProvider, and CreateProperty gives the
 * base class a blank instance.
 */
using System.Collections.Generic;
using System.Drawing;
using LanvoDex.General.Paper.Css.Model;

internal class BorderTopColorProperty : PropertyBase<ColorProperty>
{
    internal BorderTopColorProperty(CssToken A_0, IList<CssToken> A_1)
      : base(PropertyType.BorderTopColor, A_0, A_1)
    {
    }

    internal BorderTopColorProperty(Color A_0)
      : base(PropertyType.BorderTopColor, new ColorProperty(CssToken.CreateEmpty(), A_0))
    {
    }

    internal BorderTopColorProperty(ColorProvider A_0)
      : base(PropertyType.BorderTopColor, new ColorProperty(CssToken.CreateEmpty(), A_0))
    {
    }

    private BorderTopColorProperty()
    {
    }

    internal static BorderTopColorProperty CreateInitial()
    {
        return new BorderTopColorProperty(new ColorProvider());
    }

    protected override PropertyBase<ColorProperty> CreateProperty()
    {
        return new BorderTopColorProperty();
    }
}
