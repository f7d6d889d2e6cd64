/*
 * Holds the image-orientation property, parsed from tokens or built directly from an
 * ImageOrientation value, with a default factory and a blank-instance factory.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class ImageOrientationProperty : TypedStyleProperty<ImageOrientation>
{
    internal ImageOrientationProperty(TokenReader name, IList<TokenReader> values)
        : base(PropertyType.ImageOrientation, name, values)
    {
    }

    internal ImageOrientationProperty(ImageOrientation value)
        : base(PropertyType.ImageOrientation, value)
    {
    }

    private ImageOrientationProperty()
        : base()
    {
    }

    /// <summary>
    /// The cursor is advanced once before reading, and the ImageOrientation is built from whichever
    /// token is current after that step. Any later tokens are not read here.
    /// </summary>
    internal override ImageOrientation TypedValue(IList<TokenReader> tokens)
    {
        var cursor = new TokenCursor(NameToken(), tokens);
        cursor.Advance();
        return new ImageOrientation(cursor.Current());
    }

    protected override TypedStyleProperty<ImageOrientation> CreateInstance()
    {
        return new ImageOrientationProperty();
    }

    /// <summary>
    /// Wraps ImageOrientation.Default() so callers get a property object rather than a bare value.
    /// </summary>
    public static ImageOrientationProperty CreateDefault()
    {
        return new ImageOrientationProperty(ImageOrientation.Default());
    }
}
