/*
 * Holds a background size as a cover flag, a contain flag or a pair of lengths, built either from
 * one or two tokens or from two given lengths. The token constructor settles the form once. After
 * that the value is read through the properties, and ToString checks the flags before it falls
 * back to the lengths.
 */
using LanvoDex.General.Paper.Css.Parser;
using System.Collections.Generic;
using System.Linq;
using System.Text;

/// <summary>
/// Represents a parsed background size style value.
/// </summary>
internal class BackgroundSizeProperty2 : DeclarationBase
{
    #region Fields

    /// <summary>
    /// Both lengths stay null when the value is a cover or contain keyword.
    /// </summary>
    private LengthValue _firstLength;
    private LengthValue _secondLength;

    private bool _isCover;
    private bool _isContain;

    #endregion

    #region ctor

    /// <summary>
    /// Creates a new background size style value from its tokens.
    /// </summary>
    internal BackgroundSizeProperty2(IList<CssTokenReader> tokens)
        : base(tokens[0])
    {
        // One token is a keyword or a single length. For example, "cover" sets only _isCover,
        // while a length such as 10px becomes FirstLength and SecondLength is set to zero.
        if (tokens.Count == 1)
        {
            CssTokenReader token = tokens[0];

            if (token.GetTokenType() == TokenType.KeywordCover)
            {
                _isCover = true;
                return;
            }

            if (token.GetTokenType() == TokenType.KeywordContain)
            {
                _isContain = true;
                return;
            }

            _firstLength = new LengthValue(tokens[0]);
            _secondLength = LengthValue.Zero();
            return;
        }

        // Two tokens are read as the first and the second length, with no keyword check.
        if (tokens.Count == 2)
        {
            _firstLength = new LengthValue(tokens[0]);
            _secondLength = new LengthValue(tokens[1]);
            return;
        }

        // Three or more tokens are rejected, and the exception points at the first surplus token.
        throw new UrlParseException(tokens[2]);
    }

    /// <summary>
    /// Creates a new background size style value.
    /// </summary>
    internal BackgroundSizeProperty2(LengthValue firstLength, LengthValue secondLength)
        : base(CssTokenReader.Empty())
    {
        _firstLength = firstLength;
        _secondLength = secondLength;
    }

    #endregion


    #region  Overrides
    protected override string ToString
    {
        get
        {
            var builder = new StringBuilder();

            if (IsCover)
            {
                builder.Append("");
            }
            else if (IsContain)
            {
                builder.Append("");
            }
            else
            {
                builder.AppendFormat("", FirstLength, SecondLength);
            }

            return builder.ToString();
        }
    }

    #endregion


    #region Methods

    /// <summary>
    /// Each access builds a new instance with both lengths zero and neither flag set.
    /// </summary>
    public static BackgroundSizeProperty2 CreateDefault
    {
        get { return new BackgroundSizeProperty2(LengthValue.Zero(), LengthValue.Zero()); }
    }

    #endregion

    #region Properties

    public LengthValue FirstLength
    {
        get { return _firstLength; }
    }

    public LengthValue SecondLength
    {
        get { return _secondLength; }
    }

    public bool IsCover
    {
        get { return _isCover; }
    }

    public bool IsContain
    {
        get { return _isContain; }
    }

    #endregion
}
