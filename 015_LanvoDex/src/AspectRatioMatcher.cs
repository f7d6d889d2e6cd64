/*
 * Parses an aspect-ratio media condition into a width and a height and matches it against the
 * screen size held by a MediaContext. The constructor rejects any token not of kind AspectRatio,
 * reads two numbers in order from the token's text through an enumerator that it always disposes,
 * and Matches compares the two ratios as floats.
 */
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Handle css property "aspect-ratio"
/// </summary>
internal class AspectRatioMatcher : CssActionBase, ICondition
{
    /// <summary>
    /// Initializes a new instance of the AspectRatioMatcher class.
    /// </summary>
    public AspectRatioMatcher(Token errorTerm, Token term)
        : base(errorTerm, term)
    {
        if (term.Kind != TokenType.AspectRatio)
        {
            throw new UnexpectedTokenException(term);
        }
        var css = CssValues.CreateNumber(term.Value, CssValues.NumberType.Number);
        try
        {
            css.MoveNext();
            _width = new CssValueParser(true).Parse(css.Current).Value();
            css.MoveNext();
            _height = new CssValueParser(true).Parse(css.Current).Value();
        }
        finally
        {
            if (css != null)
            {
                css.Dispose();
            }
        }
    }

    #region ICondition Members


    public override bool Matches(MediaContext context)
    {
        // Both sides are float divisions, so a ratio of 16 over 9 and a 1920 by 1080 screen each
        // give 16/9.
        return _width / _height == ((float)context.ScreenSize.Width / context.ScreenSize.Height);
    }

    #endregion

    private float _width;
    private float _height;
}
