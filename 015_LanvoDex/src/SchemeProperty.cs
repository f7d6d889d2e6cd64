/*
 * Defines four properties. FlexFlow splits its tokens into flex direction and flex wrap
 * components. Fit maps its enum and defaults to Fill. CueAfter accepts none or a url. BoxShadow
 * keeps all its tokens as a ValuePair. Each one builds its value in ParseValue or ParseValues and
 * supplies a bare instance through CreateInstance.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System.Collections.Generic;

internal class FlexFlowProperty : MultiValueProperty
{
    internal FlexFlowProperty(Token expression, IList<Token> original) : base(PropertyType.FlexFlow, expression, original) { }
    private FlexFlowProperty() { }
    protected override ComponentList ParseValues(IList<Token> expressions, ComponentList value)
    {
        // Tokens are classified one at a time in any order, so "wrap row" and "row wrap" add the
        // same components in different orders. A repeated keyword adds a second component of the
        // same kind.
        foreach (Token package in expressions)
        {
            switch (package.Kind)
            {
                case TokenType.KeywordRow:
                case TokenType.KeywordRowReverse:
                case TokenType.KeywordColumn:
                case TokenType.KeywordColumnReverse:
                    {
                        // Each direction keyword becomes its own FlexDirectionProperty, built from
                        // a one-token array.
                        value.Add(new FlexDirectionProperty(Reader(), new Token[]{package}));
                        break;
                    }
                case TokenType.KeywordWrap:
                case TokenType.KeywordWrapReverse:
                case TokenType.KeywordNowrap:
                    {
                        value.Add(new FlexWrapProperty(Reader(), new Token[]{package}));
                        break;
                    }
                // Any token that is not a direction or wrap keyword stops parsing with an
                // exception.
                default:
                    {
                        throw new UnexpectedTokenException(package);
                    }
            }
        }
        return value;
    }
    /// <summary>
    /// Returns a new ComponentList holding two entries, both added from
    /// FlexWrapProperty.CreateDefault.
    /// </summary>
    protected override ComponentList CreateItems()
    {
        ComponentList list = new ComponentList();
        list.Add(FlexWrapProperty.CreateDefault);
        list.Add(FlexWrapProperty.CreateDefault);
        return list;
    }
    protected override CssPropertyValue<ValueListFormatter> CreateInstance()
    {
        return new FlexFlowProperty();
    }
}
internal class FitProperty : CssStructValue<Fit>
{
    internal FitProperty(Token expression, IList<Token> original) : base(PropertyType.Fit, expression, original) { }
    internal FitProperty(Fit Fit) : base(PropertyType.Fit, Fit) { }
    private FitProperty() { }
    protected override CssPropertyValue<StructValue<Fit>> CreateInstance()
    {
        return new FitProperty();
    }
    /// <summary>
    /// Fill is the default here, the same value ObjectFitProperty.CreateFill uses for its enum.
    /// </summary>
    public static FitProperty CreateDefault()
    {
        return new FitProperty(Fit.Fill);
    }
}

internal class CueAfterProperty : CssPropertyValue<UrlValue>
{
    internal CueAfterProperty(Token expression, IList<Token> original) : base(PropertyType.CueAfter, expression, original) { }
    private CueAfterProperty() { }
    internal CueAfterProperty(UrlValue icon) : base(PropertyType.CueAfter, icon) { }
    /// <summary>
    /// The none keyword gives an empty UrlValue, the same value as the default. A Url token is kept
    /// only if UrlValueParser extracts a string from it.
    /// </summary>
    internal override UrlValue ParseValue(IList<Token> expressions)
    {
        DeclarationValues parser = new DeclarationValues(Reader(), expressions);
        Token detail = parser.FirstValue;
        if (detail.Kind == TokenType.KeywordNone)
        {
            return UrlValue.CreateEmpty();
        }
        if (detail.Kind == TokenType.Url)
        {
            string url;
            if (new UrlValueParser().TryParse(detail, out url))
            {
                return new UrlValue(detail, url);
            }
            // The url token was found but could not be parsed, so the exception carries that
            // token.
            throw new UnexpectedTokenException(detail);
        }
        // For any other token kind, the exception is built from Reader() rather than from the
        // token.
        throw new UnexpectedTokenException(Reader());
    }
    protected override CssPropertyValue<UrlValue> CreateInstance()
    {
        return new CueAfterProperty();
    }
    public static CueAfterProperty CreateDefault()
    {
        return new CueAfterProperty(UrlValue.CreateEmpty());
    }
}

internal class BoxShadowProperty : CssPropertyValue<ValuePair>
{
    internal BoxShadowProperty(Token expression, IList<Token> original) : base(PropertyType.BoxShadow, expression, original) { }
    internal BoxShadowProperty(ValuePair shadow) : base(PropertyType.BoxShadow, shadow) { }
    private BoxShadowProperty() { }
    /// <summary>
    /// Only an empty token list is rejected here. Any other tokens are handed to ValuePair without
    /// checks in this method.
    /// </summary>
    internal override ValuePair ParseValue(IList<Token> expressions)
    {
        if (expressions.Count == 0)
        {
            throw new UnexpectedTokenException(Reader());
        }
        else
        {
            return new ValuePair(expressions);
        }
    }
    protected override CssPropertyValue<ValuePair> CreateInstance()
    {
        return new BoxShadowProperty();
    }
    /// <summary>
    /// The default shadow comes from ValuePair.CreateZero.
    /// </summary>
    public static BoxShadowProperty CreateDefault()
    {
        return new BoxShadowProperty(ValuePair.CreateZero());
    }
}
