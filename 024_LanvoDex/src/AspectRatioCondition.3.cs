/*
 * Media condition that holds when the width-to-height ratio read from an aspect-ratio token equals
 * the device's width-to-height ratio.
 */
using LanvoDex.General.Paper.Css.Parser;

internal class AspectRatioCondition : AttributeSelectorBase, ICssCondition
{
    private float ratioWidth;

    private float ratioHeight;

    public AspectRatioCondition(CssTokenReader name, CssTokenReader value)
        : base(name, value)
    {
        if (value.Type != TokenType.AspectRatio)
        {
            throw new ParseException(value);
        }

        using (TokenReader reader = NumberTokenizer.Tokenize(value.Text, NumberTokenizer.NumberType.Number))
        {
            // The first number token becomes the ratio width and the next one the height.
            reader.MoveNext();
            ratioWidth = new CssExpressionParser(true).Parse(reader.Current).GetNumber();
            reader.MoveNext();
            ratioHeight = new CssExpressionParser(true).Parse(reader.Current).GetNumber();
        }
    }

    public override bool MatchesAspectRatio(EvaluationContext context)
    {
        // Compares the two quotients by exact float equality; 16/9 matches a 1920x1080 device
        // because both divisions reduce to the same quotient.
        return ratioWidth / ratioHeight == (float)context.GetDeviceSize().Width / (float)context.GetDeviceSize().Height;
    }
}
