/*
 * Media feature that parses an aspect-ratio value into two numbers and matches when the device
 * size has the same ratio.
 */
using System;

internal partial class AspectRatioCondition : SelectorBase, IMediaFeature
{
    /// <inheritdoc />
    public AspectRatioCondition(CssDeclaration name, CssDeclaration value)
        : base(name, value)
    {
        // Only an AspectRatio token is accepted; any other value throws
        // InvalidDeclarationException.
        if (value.Kind() == LanvoDex.General.Paper.Css.Parser.TokenType.AspectRatio)
        {
            using (var parts = TokenSplitter.Split(value.Text(), TokenSplitter.NumberType.Number))
            {
                // The first number becomes the width, the second the height.
                parts.MoveNext();
                ratioWidth = new NumberParser(true).Parse(parts.Current()).ToFloat();
                parts.MoveNext();
                ratioHeight = new NumberParser(true).Parse(parts.Current()).ToFloat();
            }
        }
        else
            throw new InvalidDeclarationException(value);
    }

    /// <inheritdoc />
    public override bool MeetsWidth(MediaContext context)
    {
        // For example, 16/9 matches a 1920 by 1080 device; the casts make the device ratio a float
        // division.
        return ratioWidth/ratioHeight == (float) context.DeviceSize().Width/(float) context.DeviceSize().Height;
    }
}
