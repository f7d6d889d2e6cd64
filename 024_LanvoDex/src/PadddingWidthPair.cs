using System.Collections.Generic;
using System.Text;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Specifies the type of style property PadddingWidthPair class.
/// </summary>
internal class PadddingWidthPair : CssValue
{
    /// <summary>
    /// Create a new PadddingWidthPair object from the provided list of tokens.
    /// One or two tokens are accepted; a missing value is centered.
    /// </summary>
    /// <param name="tokens"> A list of token.</param>
    internal PadddingWidthPair(IList<CssTerm> tokens)
        : base(tokens[0])
    {
        if (tokens.Count == 1)
        {
            Construct(tokens[0]);
        }
        else if (tokens.Count == 2)
        {
            Construct(tokens[0], tokens[1]);
        }
        else
        {
            throw new CssParseException(tokens[2]);
        }
        if (firstWith == null)
        {
            firstWith = PaddingWidth.CreateCenter();
        }
        if (secondWidth == null)
        {
            secondWidth = PaddingWidth.CreateCenter();
        }
    }

    /// <summary>
    /// Create a new PadddingWidthPair object from the two given values.
    /// </summary>
    /// <param name="firstWidth">The first width value.</param>
    /// <param name="secondWidth">The second width value.</param>
    private PadddingWidthPair(PaddingWidth firstWidth, PaddingWidth secondWidth)
        : base(CssTerm.ykm())
    {
        this.firstWith = firstWidth;
        this.secondWidth = secondWidth;
    }

    /// <summary>
    /// Test whether the given token is a horizontal keyword.
    /// </summary>
    /// <param name="token">The token to test.</param>
    /// <returns>Whether the given token is left or right.</returns>
    static private bool CanStartWithPaddingWidth(CssTerm token)
    {
        return (token.ykk() == TokenType.KeywordLeft || token.ykk() == TokenType.KeywordRight);
    }
    /// <summary>
    ///  Test whether the given token is a vertical keyword.
    /// </summary>
    /// <param name="token">The token to test.</param>
    /// <returns>Whether the given token is top or bottom.</returns>
    static private bool CanStartWithMarginWidth(CssTerm token)
    {
        switch (token.ykk())
        {
            case TokenType.KeywordTop:
            case TokenType.KeywordBottom:
                return true;
        }
        return false;
    }
    /// <summary>
    /// Test the given token type and proper set the current PadddingWidthPair object.
    /// </summary>
    /// <param name="token">The token to test.</param>
    private void Construct(CssTerm token)
    {
        if (CanStartWithPaddingWidth(token))
        {
            firstWith = new PaddingWidth(token);
        }
        else if (CanStartWithMarginWidth(token))
        {
            secondWidth = new PaddingWidth(token);
        }
        else if (firstWith == null)
        {
            firstWith = new PaddingWidth(token);
        }
        else
        {
            secondWidth = new PaddingWidth(token);
        }
    }

    /// <summary>
    /// Proper construct the current PadddingWidthPair object with the given tokens.
    /// </summary>
    /// <param name="firstToken">The first width Token to form the PadddingWidthPair object.</param>
    /// <param name="secondToken">The second width Token to form the PadddingWidthPair object.</param>
    private void Construct(CssTerm firstToken, CssTerm secondToken)
    {
        this.Construct(firstToken);
        this.Construct(secondToken);
    }
    /// <summary>
    /// Create a readble string that represent the content of the current object.
    /// </summary>
    protected override string FormatCss
    {
        get
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("{0} {1}", FirstValue, SecondValue);
            return sb.ToString();
        }
    }

    /// <summary>
    /// Get the horizontal value of the current object.
    /// </summary>
    public PaddingWidth FirstValue
    {
        get
        {
            return firstWith;
        }
    }

    /// <summary>
    /// Get the verical value of the current object.
    /// </summary>
    public PaddingWidth SecondValue
    {
        get
        {
            return secondWidth;
        }
    }
    /// <summary>
    /// Create a new PadddingWidthPair object with both values centered.
    /// </summary>
    static public PadddingWidthPair CreateDefault
    {
        get
        {
            return new PadddingWidthPair(
                PaddingWidth.CreateCenter(),
                PaddingWidth.CreateCenter());
        }
    }
    /// <summary>
    /// Holding the value of the horizontal direction.
    /// </summary>
    private PaddingWidth firstWith;
    /// <summary>
    /// Holding the value of the vertical direction.
    /// </summary>
    private PaddingWidth secondWidth;
}
