/*
 * Parses an aspect-ratio media feature's value into a width and a height float, and matches when
 * that ratio equals the viewport's width-to-height ratio.
 */
using LanvoDex.General.Paper.Css.Parser;

internal class AspectRatioFeature : AspectRatioBase, IAspectRatio
{
    public AspectRatioFeature(CssTokenReader name, CssTokenReader value) : base(name, value)
    {
        // Only an aspect-ratio token is accepted; any other token type, including one that reaches
        // the default branch, throws a CssParseException.
        switch (value.CurrentType())
        {
            case TokenType.AspectRatio:
                var token = value.CurrentToken();

                var nums = NumberParser.Parse(token, NumberParser.NumberType.Number);

                // The first number read becomes the width and the second the height; the finally
                // block disposes the number enumerator even if parsing throws.
                try
                {
                    nums.MoveNext();
                    this.ratioWidth = new CssValueParser(true).Parse(nums.CurrentValue()).ToFloat();
                    nums.MoveNext();
                    this.ratioHeight = new CssValueParser(true).Parse(nums.CurrentValue()).ToFloat();
                    break;
                }
                finally
                {
                    if ( nums != null )
                        nums.Dispose();
                }

            default:
                throw new CssParseException(value);
        }
    }

    public override bool MatchesAspectRatio(CssContext context)
    {
        // The float comparison is exact: 16/9 matches a 1920x1080 viewport because both divisions
        // give the same float value.
        return this.ratioWidth / this.ratioHeight == (float)context.ViewportSize().Width / context.ViewportSize().Height;
    }
}
