/*
 * Models the font-size-adjust CSS property as a PropertyBase over CssValue4, built from token
 * streams or a ready value; a private parameterless constructor backs empty instances.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class FontSizeAdjustProperty : PropertyBase<CssValue4>
{

    internal FontSizeAdjustProperty( CssTokenStream value, IList<CssTokenStream> values )
        : base( PropertyType.FontSizeAdjust, value, values )
    {
    }

    internal FontSizeAdjustProperty( CssValue4 value )
        : base( PropertyType.FontSizeAdjust, value )
    {
    }

    private FontSizeAdjustProperty()
    {
    }

    internal override CssValue4 Build( IList<CssTokenStream> values )
    {

        // Wraps the given token streams in a TokenReader, whose result becomes the new CssValue4.
        TokenReader factory = new TokenReader( iza(), values );

        return new CssValue4( factory.addf() );
    }

    protected override PropertyBase<CssValue4> CreateEmpty()
    {
        return new FontSizeAdjustProperty();
    }

    public static FontSizeAdjustProperty FromDefaultValue()
    {
        // The default instance holds whatever CssValue4.jat() returns.
        return new FontSizeAdjustProperty( CssValue4.jat() );
    }
}
