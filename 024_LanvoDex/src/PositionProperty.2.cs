/*
 * Models the CSS position property as a keyword property over PositionType. It is built from a
 * keyword with its terms or from a PositionType directly.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class PositionProperty : EnumProperty<PositionType>
{
    internal PositionProperty(ComponentValue2 keyword, IList<ComponentValue2> terms)
        : base(PropertyType.Position, keyword, terms)
    {
    }

    internal PositionProperty(PositionType keywordType)
        : base(PropertyType.Position, keywordType)
    {
    }

    private PositionProperty()
    {
    }

    protected override CssProperty<CssValue2<PositionType>> CreateDefaultValue()
    {
        // The default comes from the private constructor, not from PositionType.Static.
        return new PositionProperty();
    }

    public static PositionProperty StaticPosition
    {
        get
        {
            // Each read returns a new instance.
            return new PositionProperty(PositionType.Static);
        }
    }
}
