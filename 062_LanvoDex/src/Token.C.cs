// The CSS token under the names its callers use (the 024 CSS code names the token CssTokenReader
// or CssValue3 and reads its text and kind under several names).
using LanvoDex.General.Paper.Css.Parser;

internal partial class CssToken
{
    // The members under the names of its twin 015 Token (out; alias Token = CssToken in RenamedTypes.Css.cs).
    public TokenType Kind
    {
        get { return this.Type; }
    }

    public SourceLocation Origin
    {
        get { return this.Context; }
    }

    public string RawValue
    {
        get { return this.RawText; }
    }

    public string NormalizedValue
    {
        get { return this.Text; }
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

    // The kind, text and place under the names of the CSS files that call the token TokenReader
    // (RenamedTypes.Css.cs): the enum converters' TryParse(TokenReader token, out T) switch on the
    // token's kind under these names; the selectors read its text, the cascade its place.
    internal TokenType Next()
    {
        return this.Kind;
    }

    internal TokenType NextToken()
    {
        return this.Kind;
    }

    internal TokenType GetNextToken()
    {
        return this.Kind;
    }

    internal TokenType Read()
    {
        return this.Kind;
    }

    internal TokenType NextTokenType()
    {
        return this.Kind;
    }

    internal TokenType ReadTokenType()
    {
        return this.Kind;
    }

    internal TokenType PeekTokenType()
    {
        return this.Kind;
    }

    internal TokenType CurrentTokenType()
    {
        return this.Kind;
    }

    internal TokenType CurrentType()
    {
        return this.Kind;
    }

    internal TokenType ᜅ()
    {
        return this.Kind;
    }

    internal TokenType TokenType
    {
        get { return this.Kind; }
    }

    internal string GetValue()
    {
        return this.Value;
    }

    internal string CurrentText()
    {
        return this.Value;
    }

    internal string ReadTokenString()
    {
        return this.Value;
    }

    internal string GetRawText()
    {
        return this.RawValue;
    }

    // The place in the style sheet (ordered by offset: StyleProperty.ComparePriority, as
    // CssProperty compares Reader().Origin); the style sheet is its Source().
    internal SourceLocation Index()
    {
        return this.Origin;
    }

    internal SourceLocation StyleSheet()
    {
        return this.Origin;
    }

    internal SourceLocation ParentStyleSheet()
    {
        return this.Origin;
    }

    // The empty token of a value built in code under these files' names.
    internal static Token Initial
    {
        get { return CreateEmpty(); }
    }

    internal static Token GetValueType()
    {
        return CreateEmpty();
    }

    internal static Token Create()
    {
        return CreateEmpty();
    }

    internal static Token CreateInvalid()
    {
        return CreateEmpty();
    }

    internal static Token ᜀ()
    {
        return CreateEmpty();
    }
}
