#if LANVODEX_HTML_DOM_GROUP // PrefixedName: out with the HTML DOM group (named by nothing the public front reaches)
internal class PrefixedName {
    private string localName;

    private string qualifiedName;

    private string namespaceUri;

    private string prefix;

    private DomDocument context;

    internal PrefixedName(string prefix, string localName, string namespaceUri, DomDocument context) {
        this.prefix = prefix;
        this.localName = localName;
        this.namespaceUri = namespaceUri;
        this.context = context;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public string LocalName() {
        return localName;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public string QualifiedName() {
        if (qualifiedName != null) {
            return qualifiedName;
        }

        if (prefix.Length <= 0) {
            qualifiedName = localName;
            return qualifiedName;
        }

        if (localName.Length <= 0) {
            qualifiedName = prefix;
            return qualifiedName;
        }

        string s = string.Concat(prefix, LanvoDex.Actions.PdfNamedAction.b("", 19), localName);
        System.Xml.XmlNameTable obj = context.GetNameTable();
        lock (obj) {
            if (qualifiedName == null) {
                qualifiedName = context.GetNameTable().Add(s);
            }

            return qualifiedName;
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string NamespaceUri() {
        if (namespaceUri == null) {
            namespaceUri = Context().LookupNamespaceUri(Prefix());
        }

        return namespaceUri;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public DomDocument Context() {
        return context;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string Prefix() {
        return prefix;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Prefix(string value) {
        prefix = value;
    }

    public bool TryQualify() {
        if (string.IsNullOrEmpty(Prefix())) {
            return true;
        }

        if (!string.IsNullOrEmpty(Context().GetNamespaceManager().LookupNamespace(Prefix()))) {
            if (context.GetOwner().__n5feceb66ffc86f38d952786c("xmlns", "")) {
                return true;
            }

            if (context.IsDefaultNamespace(NamespaceUri())) {
                return true;
            }
        }

        string name = string.Format("xmlns:{0}='{1}'", (object)prefix, (object)localName);
        localName = name;
        qualifiedName = name;
        prefix = "";
        namespaceUri = null;
        return false;
    }
}
#endif

#if LANVODEX_CSS_WORD_GROUP
internal static class CssGrammar {
    internal enum Use {
        Rules,
        Properties,
        AttributeSelector,
        PageRules,
        MediaRules,
        KeyframesRules,
        CounterStyleRule
    }


    private static System.Collections.Generic.Dictionary<LanvoDex.General.Paper.Css.Model.PropertyType, System.Collections.Generic.IList<TokenPattern>> propertyMatchers;

    public static CssTokenizer ParseByUse(CssTokenizer tokenizer, CssGrammar.Use use) {
        switch (use) {
        case CssGrammar.Use.Rules:
            ConfigureRules(tokenizer);
            break;
        case CssGrammar.Use.Properties:
            tokenizer.SetIncludeComments(true);
            ReadTokens(tokenizer, new LanvoDex.General.Paper.Css.Parser.TokenType[]
            {
                LanvoDex.General.Paper.Css.Parser.TokenType.Ident,
                LanvoDex.General.Paper.Css.Parser.TokenType.RigthCurlyBracket,
                LanvoDex.General.Paper.Css.Parser.TokenType.Comma,
                LanvoDex.General.Paper.Css.Parser.TokenType.Colon,
                LanvoDex.General.Paper.Css.Parser.TokenType.Semicolon,
                LanvoDex.General.Paper.Css.Parser.TokenType.Comment,
                LanvoDex.General.Paper.Css.Parser.TokenType.S
            });
            break;
        case CssGrammar.Use.AttributeSelector:
            ConfigureAttributeSelector(tokenizer);
            break;
        case CssGrammar.Use.PageRules:
            tokenizer.SetIncludeComments(true);
            ReadTokens(tokenizer, new LanvoDex.General.Paper.Css.Parser.TokenType[]
            {
                LanvoDex.General.Paper.Css.Parser.TokenType.Page,
                LanvoDex.General.Paper.Css.Parser.TokenType.PageRuleFirst,
                LanvoDex.General.Paper.Css.Parser.TokenType.PageRuleLeft,
                LanvoDex.General.Paper.Css.Parser.TokenType.PageRuleRight,
                LanvoDex.General.Paper.Css.Parser.TokenType.LeftCurlyBracket,
                LanvoDex.General.Paper.Css.Parser.TokenType.S
            });
            break;
        case CssGrammar.Use.MediaRules:
            tokenizer.SetIncludeComments(true);
            ReadTokens(tokenizer, new LanvoDex.General.Paper.Css.Parser.TokenType[]
            {
                LanvoDex.General.Paper.Css.Parser.TokenType.Media,
                LanvoDex.General.Paper.Css.Parser.TokenType.Colon,
                LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAll,
                LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBraille,
                LanvoDex.General.Paper.Css.Parser.TokenType.KeywordEmbossed,
                LanvoDex.General.Paper.Css.Parser.TokenType.KeywordHandheld,
                LanvoDex.General.Paper.Css.Parser.TokenType.KeywordPrint,
                LanvoDex.General.Paper.Css.Parser.TokenType.KeywordProjection,
                LanvoDex.General.Paper.Css.Parser.TokenType.KeywordScreen,
                LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSpeech,
                LanvoDex.General.Paper.Css.Parser.TokenType.KeywordTty,
                LanvoDex.General.Paper.Css.Parser.TokenType.KeywordTv,
                LanvoDex.General.Paper.Css.Parser.TokenType.Comma,
                LanvoDex.General.Paper.Css.Parser.TokenType.LeftCurlyBracket,
                LanvoDex.General.Paper.Css.Parser.TokenType.And,
                LanvoDex.General.Paper.Css.Parser.TokenType.Not,
                LanvoDex.General.Paper.Css.Parser.TokenType.Only,
                LanvoDex.General.Paper.Css.Parser.TokenType.LeftRoundBracket,
                LanvoDex.General.Paper.Css.Parser.TokenType.RigthRoundBracket,
                LanvoDex.General.Paper.Css.Parser.TokenType.Ident,
                LanvoDex.General.Paper.Css.Parser.TokenType.ValueEms,
                LanvoDex.General.Paper.Css.Parser.TokenType.ValueExs,
                LanvoDex.General.Paper.Css.Parser.TokenType.ValuePx,
                LanvoDex.General.Paper.Css.Parser.TokenType.ValueCm,
                LanvoDex.General.Paper.Css.Parser.TokenType.ValueMm,
                LanvoDex.General.Paper.Css.Parser.TokenType.ValueIn,
                LanvoDex.General.Paper.Css.Parser.TokenType.ValuePt,
                LanvoDex.General.Paper.Css.Parser.TokenType.ValuePc,
                LanvoDex.General.Paper.Css.Parser.TokenType.ValueDpi,
                LanvoDex.General.Paper.Css.Parser.TokenType.ValueDpcm,
                LanvoDex.General.Paper.Css.Parser.TokenType.AspectRatio,
                LanvoDex.General.Paper.Css.Parser.TokenType.Number,
                LanvoDex.General.Paper.Css.Parser.TokenType.S
            });
            break;
        case CssGrammar.Use.KeyframesRules:
            tokenizer.SetIncludeComments(true);
            ReadTokens(tokenizer, new LanvoDex.General.Paper.Css.Parser.TokenType[]
            {
                LanvoDex.General.Paper.Css.Parser.TokenType.Ident,
                LanvoDex.General.Paper.Css.Parser.TokenType.LeftCurlyBracket,
                LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFrom,
                LanvoDex.General.Paper.Css.Parser.TokenType.KeywordTo,
                LanvoDex.General.Paper.Css.Parser.TokenType.ValuePercent,
                LanvoDex.General.Paper.Css.Parser.TokenType.Comment,
                LanvoDex.General.Paper.Css.Parser.TokenType.S
            });
            break;
        case CssGrammar.Use.CounterStyleRule:
            tokenizer.SetIncludeComments(true);
            ReadTokens(tokenizer, new LanvoDex.General.Paper.Css.Parser.TokenType[]
            {
                LanvoDex.General.Paper.Css.Parser.TokenType.Ident,
                LanvoDex.General.Paper.Css.Parser.TokenType.String,
                LanvoDex.General.Paper.Css.Parser.TokenType.Number,
                LanvoDex.General.Paper.Css.Parser.TokenType.LeftCurlyBracket,
                LanvoDex.General.Paper.Css.Parser.TokenType.RigthCurlyBracket,
                LanvoDex.General.Paper.Css.Parser.TokenType.Comment,
                LanvoDex.General.Paper.Css.Parser.TokenType.Colon,
                LanvoDex.General.Paper.Css.Parser.TokenType.Semicolon,
                LanvoDex.General.Paper.Css.Parser.TokenType.Comma,
                LanvoDex.General.Paper.Css.Parser.TokenType.S
            });
            break;
        }

        return tokenizer;
    }

    public static CssTokenizer ParseCached(CssTokenizer tokenizer, CssPropertyDefinition definition) {
        if (!propertyMatchers.ContainsKey(definition.GetPropertyKind())) {
            System.Collections.Generic.IList<TokenPattern> value = new System.Collections.Generic.List<TokenPattern>();
            LanvoDex.General.Paper.Css.Parser.TokenType[] array = definition.GetAllowedTokens();
            for (int i = 0; i < array.Length; i++) {
                LanvoDex.General.Paper.Css.Parser.TokenType type = array[i];
                value.Add(TokenPattern.GetPattern(type));
            }

            value.Add(TokenPattern.GetPattern(LanvoDex.General.Paper.Css.Parser.TokenType.RigthCurlyBracket));
            value.Add(TokenPattern.GetPattern(LanvoDex.General.Paper.Css.Parser.TokenType.Comma));
            value.Add(TokenPattern.GetPattern(LanvoDex.General.Paper.Css.Parser.TokenType.Colon));
            value.Add(TokenPattern.GetPattern(LanvoDex.General.Paper.Css.Parser.TokenType.Semicolon));
            value.Add(TokenPattern.GetPattern(LanvoDex.General.Paper.Css.Parser.TokenType.Comment));
            value.Add(TokenPattern.GetPattern(LanvoDex.General.Paper.Css.Parser.TokenType.S));
            propertyMatchers.Add(definition.GetPropertyKind(), value);
        }

        tokenizer.ClearMatchers();
        tokenizer.SetIncludeComments(false);
        tokenizer.SetMatchers(propertyMatchers[definition.GetPropertyKind()]);
        return tokenizer;
    }

    public static void ReadTokens(CssTokenizer tokenizer, params LanvoDex.General.Paper.Css.Parser.TokenType[] types) {
        tokenizer.ClearMatchers();
        ParseTokens(tokenizer, types);
    }

    public static void ParseTokens(CssTokenizer tokenizer, params LanvoDex.General.Paper.Css.Parser.TokenType[] types) {
        for (int i = 0; i < types.Length; i++) {
            LanvoDex.General.Paper.Css.Parser.TokenType t = types[i];
            tokenizer.AddMatcher(TokenPattern.GetPattern(t));
        }
    }

    private static void ConfigureAttributeSelector(CssTokenizer tokenizer) {
        tokenizer.SetIncludeComments(true);
        ReadTokens(tokenizer, new LanvoDex.General.Paper.Css.Parser.TokenType[]
        {
            LanvoDex.General.Paper.Css.Parser.TokenType.Ident,
            LanvoDex.General.Paper.Css.Parser.TokenType.RigthSquareBracket,
            LanvoDex.General.Paper.Css.Parser.TokenType.Equal,
            LanvoDex.General.Paper.Css.Parser.TokenType.InList,
            LanvoDex.General.Paper.Css.Parser.TokenType.Hyphenated,
            LanvoDex.General.Paper.Css.Parser.TokenType.BeginsWith,
            LanvoDex.General.Paper.Css.Parser.TokenType.EndsWith,
            LanvoDex.General.Paper.Css.Parser.TokenType.Contains,
            LanvoDex.General.Paper.Css.Parser.TokenType.String,
            LanvoDex.General.Paper.Css.Parser.TokenType.Ampersand,
            LanvoDex.General.Paper.Css.Parser.TokenType.VerticalLine,
            LanvoDex.General.Paper.Css.Parser.TokenType.GreaterThanSign,
            LanvoDex.General.Paper.Css.Parser.TokenType.LessThanSign,
            LanvoDex.General.Paper.Css.Parser.TokenType.Tilde,
            LanvoDex.General.Paper.Css.Parser.TokenType.S
        });
    }

    private static void ConfigureRules(CssTokenizer tokenizer) {
        ReadTokens(tokenizer, new LanvoDex.General.Paper.Css.Parser.TokenType[]
        {
            LanvoDex.General.Paper.Css.Parser.TokenType.Attribute,
            LanvoDex.General.Paper.Css.Parser.TokenType.Class,
            LanvoDex.General.Paper.Css.Parser.TokenType.Id,
            LanvoDex.General.Paper.Css.Parser.TokenType.Comma,
            LanvoDex.General.Paper.Css.Parser.TokenType.Function,
            LanvoDex.General.Paper.Css.Parser.TokenType.LeftCurlyBracket,
            LanvoDex.General.Paper.Css.Parser.TokenType.RigthRoundBracket,
            LanvoDex.General.Paper.Css.Parser.TokenType.Plus,
            LanvoDex.General.Paper.Css.Parser.TokenType.GreaterThanSign,
            LanvoDex.General.Paper.Css.Parser.TokenType.Tilde,
            LanvoDex.General.Paper.Css.Parser.TokenType.Cdo,
            LanvoDex.General.Paper.Css.Parser.TokenType.Cdc,
            LanvoDex.General.Paper.Css.Parser.TokenType.Comment,
            LanvoDex.General.Paper.Css.Parser.TokenType.BadComment,
            LanvoDex.General.Paper.Css.Parser.TokenType.S,
            LanvoDex.General.Paper.Css.Parser.TokenType.Universal,
            LanvoDex.General.Paper.Css.Parser.TokenType.Type,
            LanvoDex.General.Paper.Css.Parser.TokenType.Pseudo,
            LanvoDex.General.Paper.Css.Parser.TokenType.Page,
            LanvoDex.General.Paper.Css.Parser.TokenType.Media,
            LanvoDex.General.Paper.Css.Parser.TokenType.Import,
            LanvoDex.General.Paper.Css.Parser.TokenType.Namespace,
            LanvoDex.General.Paper.Css.Parser.TokenType.Charset,
            LanvoDex.General.Paper.Css.Parser.TokenType.Keyframes,
            LanvoDex.General.Paper.Css.Parser.TokenType.CounterStyle,
            LanvoDex.General.Paper.Css.Parser.TokenType.FontFaceRule
        });
        tokenizer.SetIncludeComments(false);
    }

    public static void ParseMarginSymbols(CssTokenizer tokenizer) {
        ParseTokens(tokenizer, new LanvoDex.General.Paper.Css.Parser.TokenType[]
        {
            LanvoDex.General.Paper.Css.Parser.TokenType.TopLeftCornerSym,
            LanvoDex.General.Paper.Css.Parser.TokenType.TopLeftSym,
            LanvoDex.General.Paper.Css.Parser.TokenType.TopCenterSym,
            LanvoDex.General.Paper.Css.Parser.TokenType.TopRightSym,
            LanvoDex.General.Paper.Css.Parser.TokenType.TopRightCornerSym,
            LanvoDex.General.Paper.Css.Parser.TokenType.BottomLeftCornerSym,
            LanvoDex.General.Paper.Css.Parser.TokenType.BottomLeftSym,
            LanvoDex.General.Paper.Css.Parser.TokenType.BottomCenterSym,
            LanvoDex.General.Paper.Css.Parser.TokenType.BottomRightSym,
            LanvoDex.General.Paper.Css.Parser.TokenType.BottomRightCornerSym,
            LanvoDex.General.Paper.Css.Parser.TokenType.LeftTopSym,
            LanvoDex.General.Paper.Css.Parser.TokenType.LeftMiddleSym,
            LanvoDex.General.Paper.Css.Parser.TokenType.LeftBottomSym,
            LanvoDex.General.Paper.Css.Parser.TokenType.RightTopSym,
            LanvoDex.General.Paper.Css.Parser.TokenType.RightMiddleSym,
            LanvoDex.General.Paper.Css.Parser.TokenType.RightBottomSym
        });
    }

    static CssGrammar() {
        propertyMatchers = new System.Collections.Generic.Dictionary<LanvoDex.General.Paper.Css.Model.PropertyType, System.Collections.Generic.IList<TokenPattern>>();
    }
}
#endif

#if LANVODEX_CSS_WORD_GROUP
internal class UrlValueParser : ValueParser<string> {
    public override bool TryParse(Token token, out string value) {
        value = token.Value;
        if (token.Kind == LanvoDex.General.Paper.Css.Parser.TokenType.Url) {
            if (value.StartsWith(LanvoDex.Actions.PdfNamedAction.b("", 16))) {
                value = value.Substring(4);
            }
        }
        else if (token.Kind == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLocalUri) {
            if (value.StartsWith(LanvoDex.Actions.PdfNamedAction.b("", 16))) {
                value = value.Substring(6);
            }
        }

        if (value.EndsWith(LanvoDex.Actions.PdfNamedAction.b("", 16))) {
            value = value.Substring(0, value.Length - 1);
        }

        value = value.Trim(new[] { '\'', '"' });
        return true;
    }

    public override string Parse(Token token) {
        string lastString;
        if (!TryParse(token, out lastString)) {
            throw new UnexpectedTokenException(token);
        }

        return lastString;
    }
}
#endif

internal partial class UnexpectedTokenException : System.Exception {
    private readonly Token token;

    [System.Runtime.CompilerServices.SpecialName]
    public Token Token() {
        return token;
    }
}

#if LANVODEX_CSS_WORD_GROUP
internal class RegexAttributeMatcher : PseudoClassSelector {
    public RegexAttributeMatcher(Token token) : base(token) {
    }

    internal override bool Matches(MatchContext context) {
        if (!context.afst().GetBaseUri().Equals(LanvoDex.Actions.PdfNamedAction.b("", 8))) {
            return false;
        }

        if (!AttributeSequence.HasAttribute(context.afst(), LanvoDex.Actions.PdfNamedAction.b("", 8))) {
            return false;
        }

        string pattern = AttributeSequence.GetAttributeValue(context.afst(), LanvoDex.Actions.PdfNamedAction.b("", 8));
        if (string.IsNullOrEmpty(pattern)) {
            return false;
        }

        if (!AttributeSequence.HasAttribute(context.afst(), LanvoDex.Actions.PdfNamedAction.b("", 8))) {
            return true;
        }

        string input = AttributeSequence.GetAttributeValue(context.afst(), LanvoDex.Actions.PdfNamedAction.b("", 8));
        if (string.IsNullOrEmpty(input)) {
            return true;
        }

        try {
            var regex = new System.Text.RegularExpressions.Regex(pattern, System.Text.RegularExpressions.RegexOptions.None, System.TimeSpan.FromSeconds(1));
            return regex.Match(input).Success;
        }
        catch (System.ArgumentException exception) {
            StyleResolver.rbz(exception);
        }
        catch (System.Text.RegularExpressions.RegexMatchTimeoutException) {
        }

        return false;
    }
}
#endif

#if LANVODEX_CSS_WORD_GROUP
internal class ParentElementMatcher : PseudoClassSelector {
    public ParentElementMatcher(Token token) : base(token) {
    }

    internal override bool Matches(MatchContext context) {
        DomElement left = context.afst();
        if (left.GetParentNode() == null) {
            return false;
        }

        if (left.GetParentNode().GetNodeType() != LanvoDex.General.Paper.Dom.NodeType.Element) {
            return false;
        }

        DomElement right = left.GetParentNode() as DomElement;
        if (right.LastChildElement() == null) {
            return false;
        }

        return right.LastChildElement().Equals(left);
    }
}
#endif
