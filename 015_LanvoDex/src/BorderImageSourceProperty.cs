/*
 * Holds the border image source as a BackgroundImageValue, reusing the background image value
 * type. TypedValue takes the first value token and records the important flag. Default uses
 * BackgroundImageValue.Default().
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class BorderImageSourceProperty : TypedStyleProperty<BackgroundImageValue>
{
    private BorderImageSourceProperty()
    {
    }

    internal BorderImageSourceProperty(TokenReader reader, IList<TokenReader> tokens)
        : base(PropertyType.BorderImageSource, reader, tokens)
    {
    }

    internal BorderImageSourceProperty(BackgroundImageValue value)
        : base(PropertyType.BorderImageSource, value)
    {
    }

    internal override BackgroundImageValue TypedValue(IList<TokenReader> tokens)
    {
        var stream = new ValueTokenStream(PropertyName(), tokens);
        // Read moves to the first value token before Current is taken. The important flag comes
        // from the same stream. Nothing here checks the token's type, so any token is wrapped.
        stream.Read();
        ((StyleProperty)this).SetImportant(stream.Important());
        return new BackgroundImageValue(stream.Current());
    }

    protected override TypedStyleProperty<BackgroundImageValue> CreateInstance()
    {
        return new BorderImageSourceProperty();
    }

    public static BorderImageSourceProperty Default()
    {
        return new BorderImageSourceProperty(BackgroundImageValue.Default());
    }
}
