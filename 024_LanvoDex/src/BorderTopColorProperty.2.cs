/// <summary>
/// Represents the border-top color property: each public constructor tags its value with
/// PropertyType.BorderTopColor, built from parsed tokens, a System.Drawing.Color or a ColorValue.
/// </summary>
internal class BorderTopColorProperty : CssPropertyBase2<CssValue>
{
    internal BorderTopColorProperty (CssToken A_0, System.Collections.Generic.IList<CssToken> A_1)
        : base (LanvoDex.General.Paper.Css.Model.PropertyType.BorderTopColor, A_0, A_1)
    {
    }

    internal BorderTopColorProperty (System.Drawing.Color A_0)
        : base (LanvoDex.General.Paper.Css.Model.PropertyType.BorderTopColor, new CssValue (CssToken.yrt (), A_0))
    {
    }

    internal BorderTopColorProperty (ColorValue A_0)
        : base (LanvoDex.General.Paper.Css.Model.PropertyType.BorderTopColor, new CssValue (CssToken.yrt (), A_0))
    {
    }

    private BorderTopColorProperty ()
    {
    }

    static internal BorderTopColorProperty CreateDefault ()
    {
        // Uses the ColorValue constructor, pairing a new ColorValue with a token from
        // CssToken.yrt().
        return new BorderTopColorProperty (new ColorValue ());
    }

    protected override CssPropertyBase2<CssValue> CreateInstance ()
    {
        // Returns an empty instance of this concrete type through the private parameterless
        // constructor.
        return new BorderTopColorProperty ();
    }
}
