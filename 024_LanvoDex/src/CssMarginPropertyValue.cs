/*
 * Builds a two-length value from one or two tokens, holding a first (horizontal) and a second
 * (vertical) slot. The public constructor passes each token to AddToken, then fills any slot still
 * null with CssLength2.CreateDefault(). CreateDefault builds both slots from defaults through the
 * private constructor. FormatPair writes the two slots separated by a space.
 */
using System.Collections.Generic;
using System.Text;

using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Represents a CSS value made of a horizontal and a vertical length.
/// Keywords 'left' and 'right' set the first length, 'top' and 'bottom' the second.
/// </summary>
class CssMarginPropertyValue : ValueNode
{
    private CssLength2 first;
    private CssLength2 second;

    #region Construction
    /// <summary>
    /// Creates instance of the class "CssMarginPropertyValue"
    /// </summary>
    /// <param name="tokenList">List of tockens.</param>
    internal CssMarginPropertyValue(IList<CssToken2> tokenList)
        : base(tokenList[0])
    {
        // At least one token is required, since the base constructor already reads tokenList[0].
        if (tokenList.Count == 1)
        {
            AddToken(tokenList[0]);
        }
        else if (tokenList.Count == 2)
        {
            AddToken(tokenList[0]);
            AddToken(tokenList[1]);
        }
        else
        {
            // More than two tokens is a syntax error reported at the third token.
            throw new CssSyntaxException(tokenList[2]);
        }

        // A lone "top" fills only second, and a lone plain length fills only first; the empty slot
        // gets a default rather than a copy of the other.
        if (first == null)
        {
            first = CssLength2.CreateDefault();
        }
        if (second == null)
        {
            second = CssLength2.CreateDefault();
        }
    }

    private CssMarginPropertyValue(CssLength2 firstLength, CssLength2 secondLength)
        : base(CssToken2.CreateEmpty())
    {
        first = firstLength;
        second = secondLength;
    }
    #endregion

    #region Public properties
    public CssLength2 First
    {
        get { return first; }
    }

    public CssLength2 Second
    {
        get { return second; }
    }

    /// <summary>
    /// Each access builds a new instance, so callers never share one.
    /// </summary>
    public static CssMarginPropertyValue CreateDefault
    {
        get { return new CssMarginPropertyValue(CssLength2.CreateDefault(), CssLength2.CreateDefault()); }
    }
    #endregion

    #region Private methods
    private static bool IsHorizontal(CssToken2 token)
    {
        return token.TokenType == TokenType.KeywordLeft
            || token.TokenType == TokenType.KeywordRight;
    }

    private static bool IsVertical(CssToken2 token)
    {
        return token.TokenType == TokenType.KeywordTop
            || token.TokenType == TokenType.KeywordBottom;
    }

    private void AddToken(CssToken2 token)
    {
        // Keywords go to their axis regardless of order, so "top left" sets second from top and
        // first from left; a keyword replaces a slot already filled.
        if (IsHorizontal(token))
        {
            first = new CssLength2(token);
            return;
        }

        if (IsVertical(token))
        {
            second = new CssLength2(token);
            return;
        }

        // Plain tokens fill in order: "1px 2px" gives first 1px and second 2px.
        if (first == null)
        {
            first = new CssLength2(token);
            return;
        }

        second = new CssLength2(token);
    }
    #endregion

    #region internal class

    protected override string FormatPair
    {
        get
        {
            StringBuilder builder;

            builder = new StringBuilder();
            // The text of each slot comes from CssLength2's string formatting.
            builder.AppendFormat("{0} {1}", First, Second);
            
            return builder.ToString();
        }
    }
    #endregion
}
