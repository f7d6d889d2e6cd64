/*
 * Declares the image-resolution property, whose value is built from the whole token list by
 * ImageResolutionValue. CreateEmpty supplies a blank instance to the typed base. The default wraps
 * ImageResolutionValue.Initial.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

class ImageResolutionProperty : TypedProperty<ImageResolutionValue>
{
    private ImageResolutionProperty()
    { }

    internal ImageResolutionProperty(TokenReader style, IList<TokenReader> values)
        : base(PropertyType.ImageResolution, style, values)
    {
    }

    internal ImageResolutionProperty(ImageResolutionValue value)
        : base(PropertyType.ImageResolution, value)
    {
    }

    internal override ImageResolutionValue Header(IList<TokenReader> values)
    {
        // An empty token list cannot form a value, so it is reported as a parse error against this
        // property's own token.
        if (values.Count == 0) throw new CssParseException(Style);

        return new ImageResolutionValue(values);
    }

    protected override TypedProperty<ImageResolutionValue> CreateEmpty()
    {
        return new ImageResolutionProperty();
    }

    public static ImageResolutionProperty CreateDefault()
    {
        return new ImageResolutionProperty(ImageResolutionValue.Initial);
    }
}
