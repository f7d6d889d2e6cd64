using System;
using System.Collections.Generic;
using System.Text;

using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

using LanvoDex.Graphics;
using LanvoDex.HtmlConverter.Convert;

/// <summary>
/// Represents a pair of lengths, one horizontal and one vertical.
/// </summary>
internal class MarginPair : CssValueBase
{
    /// <summary>
    /// Initializes a new instance of the <see cref="MarginPair"/> class.
    /// </summary>
    /// <param name="tokens">The <see cref="CssToken"/> tokens that represent this atom.</param>
    internal MarginPair(IList<CssToken> tokens)
        : base(tokens[0])
    {
        if (tokens.Count == 1)
        {
            this.ParseToken(tokens[0]);
        }
        else if (tokens.Count == 2)
        {
            this.ParseToken(tokens[0]);
            this.ParseToken(tokens[1]);
        }
        else
        {
            throw new CssParseException2(tokens[2]);
        }

        if (this.horizontal == null)
        {
            this.horizontal = LengthValue.CreateDefault();
        }

        if (this.vertical == null)
        {
            this.vertical = LengthValue.CreateDefault();
        }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="MarginPair"/> class.
    /// </summary>
    /// <param name="horizontal">The horizontal value.</param>
    /// <param name="vertical">The vertical value.</param>
    private MarginPair(LengthValue horizontal, LengthValue vertical)
        : base(CssToken.CreateEmpty())
    {
        this.horizontal = horizontal;
        this.vertical = vertical;
    }

    /// <summary>
    /// Determines whether the specified token is left or right token.
    /// </summary>
    /// <param name="token">The <see cref="CssToken"/> to test.</param>
    /// <returns>
    /// <c>true</c> if the specified token is left or right token; otherwise, <c>false</c>.
    /// </returns>
    private static bool IsLeftOrRight(CssToken token)
    {
        return token.Type == TokenType.KeywordLeft || token.Type == TokenType.KeywordRight;
    }

    /// <summary>
    /// Determines whether the specified token is top or bottom token.
    /// </summary>
    /// <param name="token">The <see cref="CssToken"/> to test.</param>
    /// <returns>
    /// <c>true</c> if the specified token is top or bottom token; otherwise, <c>false</c>.
    /// </returns>
    private static bool IsTopOrBottom(CssToken token)
    {
        return token.Type == TokenType.KeywordTop || token.Type == TokenType.KeywordBottom;
    }

    /// <summary>
    /// Parses the atom.
    /// </summary>
    /// <param name="token">The <see cref="CssToken"/> to parse.</param>
    private void ParseToken(CssToken token)
    {
        if (IsLeftOrRight(token))
        {
            this.horizontal = new LengthValue(token);
        }
        else if (IsTopOrBottom(token))
        {
            this.vertical = new LengthValue(token);
        }
        else
        {
            if (this.horizontal != null)
            {
                this.vertical = new LengthValue(token);
            }
            else
            {
                this.horizontal = new LengthValue(token);
            }
        }
    }

    private LengthValue horizontal;

    private LengthValue vertical;

    /// <summary>
    /// Gets the text representation of the atom.
    /// </summary>
    /// <value>
    /// A <see cref="string"/> that represents this atom property.
    /// </value>
    protected override string ToCssText
    {
        get
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendFormat(PdfNamedAction.b("ⁱ睭簦縷盒毢敥敬趡鯓⻢⻦", 7), this.HorizontalValue, this.VerticalValue);
            return builder.ToString();
        }
    }

    /// <summary>
    /// Gets the horizontal value.
    /// </summary>
    /// <value>The horizontal value.</value>
    public LengthValue HorizontalValue
    {
        get
        {
            return this.horizontal;
        }
    }

    /// <summary>
    /// Gets the vertical value.
    /// </summary>
    /// <value>The vertical value.</value>
    public LengthValue VerticalValue
    {
        get
        {
            return this.vertical;
        }
    }

    /// <summary>
    /// Gets a new instance holding default values.
    /// </summary>
    /// <value>The default <see cref="MarginPair"/>.</value>
    public static MarginPair CreateDefault
    {
        get
        {
            return new MarginPair(LengthValue.CreateDefault(), LengthValue.CreateDefault());
        }
    }
}
