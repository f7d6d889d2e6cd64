/*
 * Holds a border image source as an ImageSourceValue, built from parsed tokens or from a given
 * value, with ImageSourceValue.vgl() as the default.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BorderImageSourceProperty : TypedCssProperty<ImageSourceValue>
{
    private BorderImageSourceProperty() : base()
    {
    }

    internal BorderImageSourceProperty(CssTokenReader token, IList<CssTokenReader> tokens) : base(PropertyType.BorderImageSource, token, tokens)
    {
    }

    internal BorderImageSourceProperty(ImageSourceValue value) : base(PropertyType.BorderImageSource, value)
    {
    }

    internal override ImageSourceValue Parse(IList<CssTokenReader> tokens)
    {
        TokenReader reader = new TokenReader(jrp(), tokens);
        reader.adwl();
        // Unlike the colour properties, no token check happens here: jrq receives adwk's result
        // first, and whatever token adwj returns is wrapped as the image source.
        jrq(reader.adwk());
        return new ImageSourceValue(reader.adwj());
    }

    protected override TypedCssProperty<ImageSourceValue> CreateEmpty24()
    {
        return new BorderImageSourceProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static BorderImageSourceProperty CreateDefaultBorderImageSource()
    {
        return new BorderImageSourceProperty(ImageSourceValue.vgl());
    }
}
