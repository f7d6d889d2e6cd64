/*
 * Media conditions evaluated against a MediaContext. AspectRatioCondition reads two numbers from
 * an aspect-ratio token and compares their ratio with the paper's width over height.
 * MinWidthCondition compares the limit from its WidthCondition base with the screen width.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class AspectRatioCondition : CssActionBase, ICondition
{
    private float ratioWidth;
    private float ratioHeight;

    public AspectRatioCondition(Token property, Token original) : base(property, original) 
    {
        if (original.Kind == TokenType.AspectRatio)
        {
            // The token text is turned into a number stream. The first node read is the width term
            // and the second is the height term, read in that order.
            using (TokenStream current = CssValues.CreateNumber(original.Value, CssValues.NumberType.Number))
            {
                current.MoveNext();
                ratioWidth = new CssValueParser(true).Parse(current.CurrentNode()).Value();
                current.MoveNext();
                ratioHeight = new CssValueParser(true).Parse(current.CurrentNode()).Value();
            }
        }
        else
        {
            // Only aspect-ratio tokens are accepted, so construction fails for any other kind.
            throw new UnexpectedTokenException(original);
        }
    }

    public override bool Matches(MediaContext context)
    {
        // This is an exact float equality: a 3/2 condition gives 1.5 and matches paper of 300 by
        // 200, which also gives 1.5. The casts make the paper division floating-point.
        return ratioWidth / ratioHeight == ((float)context.PaperSize.Width / (float)context.PaperSize.Height);
    }
}

internal class MinWidthCondition : WidthCondition
{
    public MinWidthCondition(Token property, Token original) : base(property, original) { }
    public override bool Matches(MediaContext context)
    {
        // The result is true when the limit is at least the screen width: a limit of 600 with a
        // width of 500 gives true.
        return Limit().Value() >= context.ScreenSize.Width;
    }
}
