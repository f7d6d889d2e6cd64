/*
 * Represents a CSS value that is either a length or the auto keyword, where a null length stands
 * for auto.
 */
using LanvoDex.Actions;

class LengthOrAutoValue: CssValue2
{
    private readonly CssLength length;

    internal LengthOrAutoValue(TokenReader A_0)
        : base(A_0) { length = null; }

    internal LengthOrAutoValue(TokenReader A_0, CssLength A_1)
        : base(A_0) { length = A_1; }

    public bool IsAuto()
    {
        return length == null;
    }

    public CssLength Length()
    {
        return length;
    }

    protected override string ToCssText()
    {
        int nameLength = 17;
        // A length is written as its own text, while auto is written as the decoded keyword text.
        if (!IsAuto()) return length.ToString();
        return PdfNamedAction.DecodeName("", nameLength);
    }

    public static LengthOrAutoValue Empty()
    {
        return new LengthOrAutoValue(TokenReader.Empty());
    }
}
