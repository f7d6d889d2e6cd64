/*
 * Matches an element whose bounds have the same width-to-height ratio as an aspect-ratio token.
 * The constructor rejects any other token type, splits the token text into number tokens and
 * parses the first two as width and height. Matches then compares the two quotients.
 */
using LanvoDex.General.Paper.Css.Parser;

// <aspect-ratio>
/// <summary>
/// Represents the ASPECT-RATIO value which compares the media ratio.
/// </summary>
internal class AspectRatioMatch : AttributeSelectorBase, ICssSatisfiableValue
{
    #region Constructors and destructor

    public AspectRatioMatch(CssTokenReader worker, CssTokenReader ratio)
        : base(worker, ratio)
    {
        if (ratio.Type != TokenType.AspectRatio)
        {
            throw new ParseException(ratio);
        }

        TokenReader iterator = CssTokenizer.Split(ratio.Value, CssTokenizer.NumberType.Number);

        // The finally block disposes the token iterator even when parsing throws.
        try
        {
            iterator.MoveNext();
            aspectWidth = new CssExpressionParser(true).Parse(iterator.Current).ToFloat();

            iterator.MoveNext();
            aspectHeight = new CssExpressionParser(true).Parse(iterator.Current).ToFloat();
        }
        finally
        {
            if (iterator != null)
            {
                iterator.Dispose();
            }
        }
    }

    #endregion

    public override bool Matches(EvaluationContext element)
    {
        // For a ratio of 16 to 9 and bounds of 1600 by 900, both sides are about 1.778, so the
        // element matches; the floats are compared for exact equality.
        return aspectWidth / aspectHeight == (float)element.Bounds.Width / (float)element.Bounds.Height;
    }

    private readonly float aspectHeight, aspectWidth;
}
