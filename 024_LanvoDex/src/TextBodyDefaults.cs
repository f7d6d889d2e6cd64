/// <summary>
/// Holds one shared set of text body defaults, made once by the static constructor and returned by
/// Instance. The private constructor stores fifteen values under keys 0 to 14 through the base
/// SetDefault. These are Top anchoring, LeftToRight column order, Overflow both horizontally and
/// vertically, Horizontal vertical type and Square wrapping, plus a new AngleValue at key 8, the
/// integer 1 at key 3, 0 at key 9, and false for every other key.
/// </summary>
internal class TextBodyDefaults : DefaultsBase
{
    private static TextBodyDefaults instance;

    private TextBodyDefaults()
    {
        base.SetDefault(0, LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAnchoringType.Top);
        base.SetDefault(1, false);
        base.SetDefault(2, false);
        base.SetDefault(3, 1);
        base.SetDefault(4, LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextColumnOrder.LeftToRight);
        base.SetDefault(5, false);
        base.SetDefault(6, false);
        base.SetDefault(7, false);
        base.SetDefault(8, new AngleValue());
        base.SetDefault(9, 0);
        base.SetDefault(10, LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextHorizontalOverflowType.Overflow);
        base.SetDefault(11, LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextVerticalOverflowType.Overflow);
        base.SetDefault(12, LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextVerticalType.Horizontal);
        base.SetDefault(13, LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextWrappingType.Square);
        base.SetDefault(14, false);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static TextBodyDefaults Instance()
    {
        return instance;
    }

    static TextBodyDefaults()
    {
        instance = new TextBodyDefaults();
    }
}
