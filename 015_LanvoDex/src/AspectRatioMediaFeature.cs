/*
 * Reads an aspect-ratio media feature and tests candidates against it. The constructor throws
 * CssParseException unless the operand's first token is an aspect ratio, then takes the first two
 * numbers parsed from the widened operand as width and height.
 */
using LanvoDex.General.Paper.Css.Parser;

internal partial class AspectRatioMediaFeature : CssValueFactory, IMediaFeature
{
    public AspectRatioMediaFeature(TokenReader ratio, TokenReader op) : base(ratio, op)
    {
        TokenStream it;

        if (op.FirstValue == TokenType.AspectRatio)
        {
            it = CssNumberParser.Parse(op.Widen(), CssNumberParser.NumberType.Number);
        }
        else
        {
            throw new CssParseException(op);
        }

        using (it)
        {
            it.MoveNext();
            _widthRatio = new LengthParser(true).Parse(it.Current).Value;
            it.MoveNext();
            _heightRatio = new LengthParser(true).Parse(it.Current).Value;
        }
    }

    public override bool Accepts(Candidate descriptor)
    {
        // No tolerance is applied: the stored width-over-height quotient must equal the window's
        // width divided by its height exactly.
        return _widthRatio / _heightRatio == (float) descriptor.Window.Width/descriptor.Window.Height;
    }
}
