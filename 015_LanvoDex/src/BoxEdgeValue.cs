/*
 * Holds a two-part CSS value: a horizontal part and a vertical part, each a LengthValue. The
 * public constructor takes one or two tokens and sends each through Assign, which places it by
 * keyword kind or by position. It then fills any part still null with LengthValue.Center().
 * CreateEmpty uses the private constructor to build the same all-center state directly. The
 * inherited BuildText gets its text from FormatValue.
 */
using System.Collections.Generic;
using System.Text;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Implements a value made of a horizontal and a vertical part.
/// </summary>
internal class BoxEdgeValue : CssExpression
{
    #region Fields
    private LengthValue first;
    private LengthValue second;
    #endregion

    #region Constructors
    /// <summary>
    /// Creates an object based on the given expressions
    /// </summary>
    /// <param name="expressions"> List of expressions</param>
    internal BoxEdgeValue(IList<Token> expressions) : base(expressions[0])
    {
        // One or two tokens are accepted; a third token is reported as unexpected, and any tokens
        // after it are never looked at.
        if (expressions.Count == 1)
        {
            Assign(expressions[0]);
        }
        else if (expressions.Count == 2)
        {
            // Order matters for tokens without a keyword: "10px 20px" gives horizontal 10px and
            // vertical 20px. With "top 10px", top becomes the vertical part and 10px then takes
            // the horizontal part.
            Assign(expressions[0]);
            Assign(expressions[1]);
        }
        else
        {
            throw new UnexpectedTokenException(expressions[2]);
        }

        // Any part not set by a token defaults to center, so a lone "left" gives horizontal left
        // and vertical center.
        if (first == null)
        {
            first = LengthValue.Center();
        }

        if (second == null)
        {
            second = LengthValue.Center();
        }
    }

    private BoxEdgeValue(LengthValue first, LengthValue second) : base(Token.CreateEmpty())
    {
        this.first = first;
        this.second = second;
    }
    #endregion

    #region Properties
    /// <summary>
    /// Gets the horizontal part.
    /// </summary>
    public LengthValue First
    {
        get
        {
            return first;
        }
    }

    /// <summary>
    /// Gets the vertical part.
    /// </summary>
    public LengthValue Second
    {
        get
        {
            return second;
        }
    }

    /// <summary>
    /// Gets an object with both parts set to their initial values.
    /// </summary>
    public static BoxEdgeValue CreateEmpty
    {
        get
        {
            return new BoxEdgeValue(LengthValue.Center(), LengthValue.Center());
        }
    }
    #endregion

    #region Override methods
    protected override string BuildText()
    {
        return FormatValue;
    }

    protected string FormatValue
    {
        get
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendFormat("", First, Second);
            return builder.ToString();
        }
    }
    #endregion

    #region Private methods
    private static bool IsHorizontal(Token token)
    {
        return token.Kind == TokenType.KeywordLeft || token.Kind == TokenType.KeywordRight;
    }

    private static bool IsVertical(Token token)
    {
        return token.Kind == TokenType.KeywordTop || token.Kind == TokenType.KeywordBottom;
    }

    /// <summary>
    /// Left and right keywords always go to the horizontal part, and top and bottom to the vertical
    /// part. Any other token takes the horizontal part if it is still empty, and the vertical part
    /// otherwise.
    /// </summary>
    private void Assign(Token token)
    {
        if (IsHorizontal(token))
        {
            first = new LengthValue(token);
        }
        else if (IsVertical(token))
        {
            second = new LengthValue(token);
        }
        else if (first == null)
        {
            first = new LengthValue(token);
        }
        else
        {
            second = new LengthValue(token);
        }
    }
    #endregion
}
