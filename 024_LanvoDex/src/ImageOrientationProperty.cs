/*
 * Represents a CSS property whose value is an ImageOrientation, created either from value tokens
 * through the base constructor or from a ready value; Header turns tokens into the value by
 * running ValueParser2 and wrapping its result.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class ImageOrientationProperty : TypedProperty<ImageOrientation>
{
    internal ImageOrientationProperty(TokenReader A_0, IList<TokenReader> A_1) : base(PropertyType.ImageOrientation, A_0, A_1)
    {
    }
    internal ImageOrientationProperty(ImageOrientation A_0) : base(PropertyType.ImageOrientation, A_0)
    {
    }
    private ImageOrientationProperty()
    {
    }
    internal override ImageOrientation Header(IList<TokenReader> A_0)
    {
        // The parser is given this property's keyword together with the value tokens.
        ValueParser2 parser = new ValueParser2(GetKeyword(), A_0);
        parser.Parse();
        return new ImageOrientation(parser.GetResult());
    }
    protected override TypedProperty<ImageOrientation> CreateEmpty()
    {
        // Supplies the base class with a blank instance through the private constructor.
        return new ImageOrientationProperty();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static ImageOrientationProperty CreateDefault()
    {
        // The default property wraps ImageOrientation's own default value.
        return new ImageOrientationProperty(ImageOrientation.CreateDefault());
    }
}
