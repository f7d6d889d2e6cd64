/*
 * Parses the text-emphasis-position property into a TextEmphasisPositionPair. TypedValue checks
 * the token count and passes both tokens to the pair's constructor, which parses them. Initial
 * wraps the default pair, and CreateInstance gives the base class an empty instance.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class TextEmphasisPositionParser : TypedStyleProperty<TextEmphasisPositionPair>
{
    #region Constructor
    internal TextEmphasisPositionParser(TokenReader first, IList<TokenReader> tokens)
        : base(PropertyType.TextEmphasisPosition, first, tokens)
    {
    }

    private TextEmphasisPositionParser(TextEmphasisPositionPair value)
        : base(PropertyType.TextEmphasisPosition, value)
    {
    }

    private TextEmphasisPositionParser()
    {
    }
    #endregion

    #region Overrides
    internal override TextEmphasisPositionPair TypedValue(IList<TokenReader> tokens)
    {
        // Exactly two tokens are required. Any other count, including zero, throws at FirstToken
        // rather than at a specific token.
        if (tokens.Count != 2)
            throw new CssParseException(FirstToken);

        return new TextEmphasisPositionPair(tokens[0], tokens[1]);
    }

    /// <summary>
    /// Returns an empty instance built with the private parameterless constructor.
    /// </summary>
    protected override TypedStyleProperty<TextEmphasisPositionPair> CreateInstance()
    {
        return new TextEmphasisPositionParser();
    }
    #endregion

    internal static TextEmphasisPositionParser Initial
    {
        // Each access builds a new parser around a new default pair.
        get { return new TextEmphasisPositionParser(TextEmphasisPositionPair.Default); }
    }
}
