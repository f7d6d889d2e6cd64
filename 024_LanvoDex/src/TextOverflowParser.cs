/*
 * Handles the text-overflow property by turning its whole token list into a TextOverflowValues
 * list, whose initial value is a single clip entry. Header does no checking of its own;
 * TextOverflowValues checks each token and throws on any type it does not accept.
 */
#region NameSpaces

using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

#endregion

internal class TextOverflowParser : TypedProperty<TextOverflowValues>
{

    #region Constructors (3)

    internal TextOverflowParser(TokenReader token, IList<TokenReader> followingTokens)
        : base(PropertyType.TextOverflow, token, followingTokens)
    { }

    private TextOverflowParser()
    { }

    internal TextOverflowParser(TextOverflowValues value)
        : base(PropertyType.TextOverflow, value)
    { }

    #endregion Constructors

    #region Methods (3)

    // Public Methods (1) 

    public static TextOverflowParser CreateInitial()
    {
        return new TextOverflowParser(TextOverflowValues.CreateClip());
    }

    // Internal Methods (1) 

    internal override TextOverflowValues Header(IList<TokenReader> followingTokens)
    {
        // Every following token is passed on, not just the first, because the value may list
        // several entries.
        return new TextOverflowValues(followingTokens);
    }

    // Protected Methods (1) 

    protected override TypedProperty<TextOverflowValues> CreateEmpty()
    {
        return new TextOverflowParser();
    }

    #endregion Methods
}
