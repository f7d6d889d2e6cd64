/*
 * Handles the text-shadow property, with TextShadowValue.Initial() as the initial value and
 * TextShadowValue doing the parsing of the token list. Header only guards against an empty list
 * before passing all tokens on.
 */
#region NameSpaces

using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

#endregion

internal class TextShadowParser : TypedProperty<TextShadowValue>
{

    #region Constructors (3)

    internal TextShadowParser(TokenReader token, IList<TokenReader> followingTokens)
        : base(PropertyType.TextShadow, token, followingTokens)
    { }

    internal TextShadowParser(TextShadowValue value)
        : base(PropertyType.TextShadow, value)
    { }

    private TextShadowParser()
    { }

    #endregion Constructors

    #region Methods (3)

    // Public Methods (1) 

    public static TextShadowParser CreateInitial()
    {
        return new TextShadowParser(TextShadowValue.Initial());
    }

    // Internal Methods (1) 

    internal override TextShadowValue Header(IList<TokenReader> followingTokens)
    {
        // An empty token list is rejected here using the property's LineInfo, since there is no
        // token to put in the exception.
        if (followingTokens.Count == 0)
        {
            throw new CssParseException(LineInfo);
        }
        return new TextShadowValue(followingTokens);
    }

    // Protected Methods (1) 

    protected override TypedProperty<TextShadowValue> CreateEmpty()
    {
        return new TextShadowParser();
    }

    #endregion Methods
}
