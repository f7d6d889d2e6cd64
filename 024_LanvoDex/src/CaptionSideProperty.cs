/*
 * Defines the caption-side property as an enum property over CaptionSide, created from parsed
 * tokens or from a given value.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class CaptionSideProperty : EnumProperty<CaptionSide>
{
    private CaptionSideProperty()
    {
    }

    internal CaptionSideProperty(ComponentValue2 left, IList<ComponentValue2> right)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.CaptionSide, left, right)
    {
    }

    internal CaptionSideProperty(CaptionSide associatedValue)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.CaptionSide, associatedValue)
    {
    }

    protected override CssProperty<CssValue2<CaptionSide>> CreateInstance()
    {
        return new CaptionSideProperty();
    }

    public static CaptionSideProperty CreateDefault
    {
        get
        {
            // Every read of CreateDefault returns a fresh property set to Top, so changing one
            // leaves later defaults unaffected.
            return new CaptionSideProperty(LanvoDex.General.Paper.Css.Model.CaptionSide.Top);
        }
    }
}
