/*
 * Models a CSS clip shape that is either auto or a rect or inset rect function carrying four
 * lengths. The token constructor sets one of three flags from the token type and, for the two
 * function forms, reads top, right, bottom and left in that order from the function arguments.
 * ToCssString writes the shape back, and the accessors expose the flags and lengths.
 */
using System.Runtime.CompilerServices;
using System.Text;
using LanvoDex.General.Paper.Css.Parser;

internal class ClipShape : ComponentBase
{
    private bool isAuto;

    private bool isRect;

    private bool isInsetRect;

    private CssLength top;

    private CssLength right;

    private CssLength bottom;

    private CssLength left;

    /// <summary>
    /// Builds the auto shape over an empty token; the four lengths stay unset.
    /// </summary>
    internal ClipShape()
        : base(TokenReader.CreateEmpty())
    {
        isAuto = true;
    }

    internal ClipShape(TokenReader token)
        : base(token)
    {
        if (token.GetTokenType() == TokenType.KeywordAuto)
        {
            isAuto = true;
        }
        else if (token.GetTokenType() == TokenType.KeywordRec)
        {
            isRect = true;
        }
        else if (token.GetTokenType() == TokenType.KeywordInsetRec)
        {
            isInsetRect = true;
        }
        else
        {
            // Any other token type is rejected, so a constructed instance always has exactly one
            // of the three flags set.
            throw new CssParseException(token);
        }
        if (IsRect() || IsInsetRect())
        {
            // Argument numbers may be positive or negative; each of the four lengths is parsed by
            // the same CssLengthParser created with false.
            ArgumentEnumerator arguments = FunctionArgumentParser.Parse(token.GetFunctionArguments(), FunctionArgumentParser.NumberType.ONLY_POSITIVE | FunctionArgumentParser.NumberType.NEGATIVE);
            CssLengthParser parser = new CssLengthParser(false);
            arguments.MoveNext();
            top = parser.Parse(arguments.CurrentToken());
            arguments.MoveNext();
            right = parser.Parse(arguments.CurrentToken());
            arguments.MoveNext();
            bottom = parser.Parse(arguments.CurrentToken());
            arguments.MoveNext();
            left = parser.Parse(arguments.CurrentToken());
        }
    }

    [SpecialName]
    protected override string ToCssString()
    {
        int num = 5;
        StringBuilder stringBuilder = new StringBuilder();
        // Auto writes a fixed text; the other forms write a prefix chosen by IsRect, then one
        // format string filled with the four lengths in top, right, bottom, left order.
        if (IsAuto())
        {
            stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("", num));
        }
        else
        {
            if (IsRect())
            {
                stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("", num));
            }
            else
            {
                stringBuilder.Append(LanvoDex.Actions.PdfNamedAction.b("", num));
            }
            stringBuilder.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", num), top, right, bottom, left);
        }
        return stringBuilder.ToString();
    }

    [SpecialName]
    public static ClipShape CreateAuto()
    {
        return new ClipShape();
    }

    [SpecialName]
    public CssLength Top()
    {
        return top;
    }

    [SpecialName]
    public CssLength Right()
    {
        return right;
    }

    [SpecialName]
    public CssLength Bottom()
    {
        return bottom;
    }

    [SpecialName]
    public CssLength Left()
    {
        return left;
    }

    [SpecialName]
    public bool IsInsetRect()
    {
        return isInsetRect;
    }

    [SpecialName]
    public bool IsRect()
    {
        return isRect;
    }

    [SpecialName]
    public bool IsAuto()
    {
        return isAuto;
    }
}
