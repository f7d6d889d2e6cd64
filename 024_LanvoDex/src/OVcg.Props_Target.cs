/// <summary>
/// Parses a list-valued target property into one sub-declaration per token, each under this
/// property's name. ParseTokens walks the tokens in order and adds them to the list it is given.
/// KeywordParent, KeywordCurrent, KeywordRoot, KeywordNew, KeywordModal and String tokens become
/// TargetNameProperty, and KeywordFront, KeywordBack, KeywordAbove and KeywordBehind become
/// TargetPositionProperty. KeywordWindow, KeywordTab and KeywordNone become TargetNewProperty.
/// Repeated tokens each add their own declaration. Any other token type throws CssParseException
/// with that token, and declarations already added for earlier tokens stay in the list.
/// CreateDefaults returns the name and new defaults plus an Above position, and CreateEmpty returns
/// a blank instance from the private constructor.
/// </summary>
internal class TargetProperty : ListPropertyBase
{
    internal TargetProperty(TokenReader name, System.Collections.Generic.IList<TokenReader> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Target, name, values)
    {
    }

    private TargetProperty()
    {
    }

    protected override DeclarationList ParseTokens(System.Collections.Generic.IList<TokenReader> tokens, DeclarationList declarations)
    {
        foreach (TokenReader token in tokens)
        {
            var type = token.GetTokenType();

            switch (type)
            {
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordParent:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCurrent:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRoot:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNew:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordModal:
                case LanvoDex.General.Paper.Css.Parser.TokenType.String:
                    declarations.Add(new TargetNameProperty(NameToken(), new TokenReader[] { token }));
                    break;
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFront:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBack:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAbove:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBehind:
                    declarations.Add(new TargetPositionProperty(NameToken(), new TokenReader[] { token }));
                    break;
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordWindow:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordTab:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone:
                    declarations.Add(new TargetNewProperty(NameToken(), new TokenReader[] { token }));
                    break;
                default:
                    throw new CssParseException(token);
            }
        }

        return declarations;
    }

    protected override DeclarationList CreateDefaults()
    {
        var defaults = new DeclarationList();
        defaults.Add(TargetNameProperty.CreateDefault());
        defaults.Add(TargetNewProperty.CreateDefault());
        defaults.Add(TargetPositionProperty.Above());
        return defaults;
    }

    protected override TypedProperty<CommaSeparatedList> CreateEmpty()
    {
        return new TargetProperty();
    }
}
