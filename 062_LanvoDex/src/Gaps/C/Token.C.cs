// The CSS token under the names its callers use (the 024 CSS code names the token CssTokenReader
// or CssValue3 and reads its text and kind under several names).
using LanvoDex.General.Paper.Css.Parser;

internal partial class Token
{
    public TokenType Type
    {
        get { return this.Kind; }
    }

    public string Data
    {
        get { return this.Value; }
    }

    public SourceLocation Position
    {
        get { return this.Origin; }
    }

    public TokenType GetTokenType()
    {
        return this.Kind;
    }

    public string GetText()
    {
        return this.Value;
    }

    public string ToValue()
    {
        return this.Value;
    }

    public static Token Empty()
    {
        return CreateEmpty();
    }
    // Text and kind under the short names of the 024 CSS parsers (ContentValue, KeyframesParser,
    // KeywordValue, ScanTypeMatcher).
    internal string ᜄ()
    {
        return this.Value;
    }

    internal string xod()
    {
        return this.Value;
    }

    internal string zct()
    {
        return this.Value;
    }

    internal TokenType xog()
    {
        return this.Kind;
    }

    internal TokenType zcw()
    {
        return this.Kind;
    }
    // The members under the names of its twin 015 CssToken (joined: RenamedTypes.C.cs).
    public string RawText
    {
        get { return this.RawValue; }
    }

    public string Text
    {
        get { return this.NormalizedValue; }
    }

    public SourceRef Context
    {
        get { return this.Origin; }
    }

    // The empty token of a value built in code (024 names: BorderWidthValue, GeneratedClasses,
    // Left/RightColorValue, ResourceMap; their 015 twins pass Token.CreateEmpty()).
    public static Token CreateSynthetic()
    {
        return CreateEmpty();
    }

    public static Token Default
    {
        get { return CreateEmpty(); }
    }

    internal static Token zcy()
    {
        return CreateEmpty();
    }

    internal static Token wjy()
    {
        return CreateEmpty();
    }
}
