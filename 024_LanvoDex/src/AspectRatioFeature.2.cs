/*
 * Parses an aspect-ratio token into width and height numbers, and matches a media context when
 * that ratio equals the viewport width divided by its height.
 */
using LanvoDex.General.Paper.Css.Parser;

internal partial class AspectRatioFeature : MediaFeature, IMediaFeature
{
    public AspectRatioFeature(CssToken name, CssToken value) : base(name, value)
    {
        if (value.Type != TokenType.AspectRatio)
            throw new CssTokenException(value);
        using (NumberTokenEnumerator numbers = NumberTokenizer.Split(value.Text, NumberTokenizer.NumberType.Number))
        {
            // The first number in the token text becomes the width part and the second becomes the
            // height part.
            numbers.MoveNext();
            widthRatio = new NumberParser(true).Parse(numbers.Current).ToSingle();
            numbers.MoveNext();
            heightRatio = new NumberParser(true).Parse(numbers.Current).ToSingle();
        }
    }

    public override bool Matches(MediaContext context)
    {
        // Both sides are compared as exact single-precision quotients rather than within a
        // tolerance.
        return widthRatio / heightRatio == (float)context.ViewportSize.Width / (float)context.ViewportSize.Height;
    }
}
