/// <summary>
/// Builds named TokenStream objects that list which CSS value token patterns a property accepts.
/// CreateNumber adds patterns chosen by NumberType flags, and CreateString, CreateIdent and
/// CreateAnyOf add fixed or caller-given sets. Patterns are added with PushBack in the order they
/// appear in each method.
/// </summary>
internal static class CssValues {
    public static TokenStream CreateNumber(string name, CssValues.NumberType type) {
        TokenStream stream = new TokenStream(name);
        // NumberType is a bit set, so each flag is tested on its own. For example, Number |
        // Percent (3) adds the nine number and length patterns and then the percent pattern, and
        // Auto alone (4) adds only the auto keyword. With 0, the stream is returned with no
        // patterns.
        if ((type & NumberType.Number) == NumberType.Number) {
            stream.PushBack(TokenPattern.GetPattern(LanvoDex.General.Paper.Css.Parser.TokenType.Number));
            stream.PushBack(TokenPattern.GetPattern(LanvoDex.General.Paper.Css.Parser.TokenType.ValueEms));
            stream.PushBack(TokenPattern.GetPattern(LanvoDex.General.Paper.Css.Parser.TokenType.ValueExs));
            stream.PushBack(TokenPattern.GetPattern(LanvoDex.General.Paper.Css.Parser.TokenType.ValuePx));
            stream.PushBack(TokenPattern.GetPattern(LanvoDex.General.Paper.Css.Parser.TokenType.ValueCm));
            stream.PushBack(TokenPattern.GetPattern(LanvoDex.General.Paper.Css.Parser.TokenType.ValueMm));
            stream.PushBack(TokenPattern.GetPattern(LanvoDex.General.Paper.Css.Parser.TokenType.ValueIn));
            stream.PushBack(TokenPattern.GetPattern(LanvoDex.General.Paper.Css.Parser.TokenType.ValuePt));
            stream.PushBack(TokenPattern.GetPattern(LanvoDex.General.Paper.Css.Parser.TokenType.ValuePc));
        }

        if ((type & NumberType.Percent) == NumberType.Percent) {
            stream.PushBack(TokenPattern.GetPattern(LanvoDex.General.Paper.Css.Parser.TokenType.ValuePercent));
        }

        if ((type & NumberType.Auto) == NumberType.Auto) {
            stream.PushBack(TokenPattern.GetPattern(LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAuto));
        }

        return stream;
    }
    
    public static TokenStream CreateString(string name) {
        TokenStream stream = new TokenStream(name);
        stream.PushBack(TokenPattern.GetPattern(LanvoDex.General.Paper.Css.Parser.TokenType.String));
        return stream;
    }
    
    public static TokenStream CreateIdent(string name) {
        TokenStream stream = new TokenStream(name);
        // This identifier pattern gets its own regex rather than the shared one. It needs a
        // letter, hyphen or underscore first, then any letters, digits, hyphens or underscores, so
        // "-x1" and "_a" qualify but "1a" does not start a match.
        stream.PushBack(new TokenPattern(LanvoDex.General.Paper.Css.Parser.TokenType.Ident, new System.Text.RegularExpressions.Regex("[\\-_a-zA-Z][\\-_a-zA-Z0-9]*")));
        stream.PushBack(TokenPattern.GetPattern(LanvoDex.General.Paper.Css.Parser.TokenType.S));
        stream.PushBack(TokenPattern.GetPattern(LanvoDex.General.Paper.Css.Parser.TokenType.Plus));
        stream.PushBack(TokenPattern.GetPattern(LanvoDex.General.Paper.Css.Parser.TokenType.Minus));
        stream.PushBack(TokenPattern.GetPattern(LanvoDex.General.Paper.Css.Parser.TokenType.Integer));
        return stream;
    }
    
    /// <summary>
    /// Each given type's shared pattern is added in argument order. A repeated type is added again,
    /// and an empty array gives a stream with no patterns.
    /// </summary>
    public static TokenStream CreateAnyOf(string name, params LanvoDex.General.Paper.Css.Parser.TokenType[] tokenTypes) {
        TokenStream stream = new TokenStream(name);
        foreach (LanvoDex.General.Paper.Css.Parser.TokenType tokenType in tokenTypes) {
            stream.PushBack(TokenPattern.GetPattern(tokenType));
        }

        return stream;
    }
    
    /// <summary>
    /// Values are distinct powers of two so they can be OR-ed into the single type argument of
    /// CreateNumber.
    /// </summary>
    internal enum NumberType : int {
        
        Number = 1,
        
        Percent = 2,
        
        Auto = 4
    }
}
