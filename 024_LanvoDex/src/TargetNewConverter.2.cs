using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

#pragma warning disable 1591

/// <summary>
/// Handles TargetNew representation and serialization.
/// </summary>
internal class TargetNewConverter : ValueConverter<LanvoDex.General.Paper.Css.Model.TargetNew>
{
    #region Public methods
    
    /// <summary>
    /// Converts a TargetNew value to its string representation.
    /// </summary>
    /// <param name="value">The TargetNew value to format.</param>
    /// <returns>The string representation.</returns>
    public override string Format(LanvoDex.General.Paper.Css.Model.TargetNew value)
    {
        int c = 19;
        switch (value)
        {
        case TargetNew.Tab:
            return LanvoDex.Actions.PdfNamedAction.b("氰", c);
        case TargetNew.Window:
            return LanvoDex.Actions.PdfNamedAction.b("洰", c);
        case TargetNew.None:
            return LanvoDex.Actions.PdfNamedAction.b("氰", c);
        }
        throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("欰", c));
    }

    /// <summary>
    /// Creates a TargetNew from its string representation.
    /// </summary>
    /// <param name="value">The text representation to convert.</param>
    /// <param name="result">The created TargetNew.</param>
    /// <returns>True if the text was recognized.</returns>
    public override bool TryParse(string value, out LanvoDex.General.Paper.Css.Model.TargetNew result)
    {
        int c = 10;
        string a = value.ToLower();
        if (a == null)
        {
            throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", c));
        }
        if (a == LanvoDex.Actions.PdfNamedAction.b("氰", c))
        {
            result = TargetNew.Window;
            return true;
        }
        if (a == LanvoDex.Actions.PdfNamedAction.b("洰", c))
        {
            result = TargetNew.Tab;
            return true;
        }
        if (a == LanvoDex.Actions.PdfNamedAction.b("猰", c))
        {
            result = TargetNew.None;
            return true;
        }
        throw new System.ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", c));
    }

    /// <summary>
    /// Creates a TargetNew from its token representation.
    /// </summary>
    /// <param name="token">The token that is the representation.</param>
    /// <param name="result">The created TargetNew.</param>
    /// <returns>True if the token was recognized.</returns>
    public override bool TryParseToken(CssTokenReader token, out LanvoDex.General.Paper.Css.Model.TargetNew result)
    {
        TokenType a = token.GetTokenType();
        if (a == TokenType.KeywordNone)
        {
            result = TargetNew.None;
            return true;
        }
        switch (a)
        {
            case TokenType.KeywordWindow:
                result = TargetNew.Window;
                return true;
            case TokenType.KeywordTab:
                result = TargetNew.Tab;
                return true;
        }
        result = TargetNew.Window;
        return false;
    }

    #endregion
}
#pragma warning restore 1591
