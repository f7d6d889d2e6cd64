/*
 * Four internal CSS property classes: two multi-value properties that sort tokens into typed
 * components, and two enum properties that hold a single enumerated value. Each class has a
 * token-based constructor that passes its PropertyType to the base class, plus a private
 * parameterless constructor that CreateFactory uses to return a blank instance of the same class.
 * The multi-value parsers append components to the list they are given and return that same list.
 * CreateDefaultParsers lists the same component kinds that parsing can produce.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Multi-value property whose tokens are split by TokenType into four groups, each becoming at most
/// one component.
/// </summary>
internal class BorderStyleParser : CssMultiValueProperty
{
    internal BorderStyleParser(CssToken token, IList<CssToken> tokens)
        : base(PropertyType.Background, token, tokens)
    {
    }

    private BorderStyleParser()
    {
    }

    /// <summary>
    /// An empty token list throws before any grouping. For example, [solid, #fff] puts #fff in
    /// colors and solid in styles, then appends SideItem(colors) and WidthItem(styles) in that
    /// fixed group order, whatever the input order.
    /// </summary>
    protected override ComponentList ParseBorderTokens(IList<CssToken> tokens, ComponentList components)
    {
        if (tokens.Count == 0)
        {
            throw new ParseException(itb());
        }

        IList<CssToken> colors = new List<CssToken>();
        IList<CssToken> lines = new List<CssToken>();
        IList<CssToken> styles = new List<CssToken>();
        IList<CssToken> skips = new List<CssToken>();

        // Indexed pass keeps each group's tokens in their input order.
        for (int i = 0; i < tokens.Count; i++)
        {
            CssToken token = tokens[i];
            TokenType type = token.wuv();
            switch (type)
            {
                case TokenType.Ident:
                case TokenType.Hexcolor:
                case TokenType.Color:
                    colors.Add(token);
                    break;
                case TokenType.KeywordNone:
                case TokenType.KeywordUnderline:
                case TokenType.KeywordOverline:
                case TokenType.KeywordLineThrough:
                case TokenType.KeywordBlink:
                    lines.Add(token);
                    break;
                case TokenType.KeywordDotted:
                case TokenType.KeywordDashed:
                case TokenType.KeywordSolid:
                case TokenType.KeywordDouble:
                case TokenType.KeywordWavy:
                    styles.Add(token);
                    break;
                case TokenType.KeywordObjects:
                case TokenType.KeywordSpaces:
                case TokenType.KeywordInk:
                case TokenType.KeywordEdges:
                    skips.Add(token);
                    break;
                // Any other token type aborts the whole parse with an exception carrying that
                // token; since components are added only after the loop, the list is left
                // untouched.
                default:
                    throw new ParseException(token);
            }
        }

        // Only non-empty groups produce a component, so a group with no tokens adds nothing rather
        // than an empty item.
        if (colors.Count != 0)
        {
            components.Add(new SideItem(itb(), colors));
        }
        if (lines.Count != 0)
        {
            components.Add(new StyleItem(itb(), lines));
        }
        if (styles.Count != 0)
        {
            components.Add(new WidthItem(itb(), styles));
        }
        if (skips.Count != 0)
        {
            components.Add(new ColorItem(itb(), skips));
        }
        return components;
    }

    /// <summary>
    /// Builds a fresh list of the four default components, in the same order the parse appends
    /// them.
    /// </summary>
    protected override ComponentList CreateDefaultParsers()
    {
        ComponentList list = new ComponentList();
        list.Add(SideItem.aejv());
        list.Add(StyleItem.ajjx());
        list.Add(WidthItem.ahrw());
        list.Add(ColorItem.ajjw());
        return list;
    }

    protected override CssProperty<CssPropertyValue> CreateFactory()
    {
        return new BorderStyleParser();
    }
}

/// <summary>
/// Enum property that can be built either from tokens or directly from an OverflowWrap value.
/// </summary>
internal class OverflowWrapParser : CssEnumProperty<OverflowWrap>
{
    internal OverflowWrapParser(CssToken token, IList<CssToken> tokens)
        : base(PropertyType.OverflowWrap, token, tokens)
    {
    }

    internal OverflowWrapParser(OverflowWrap value)
        : base(PropertyType.OverflowWrap, value)
    {
    }

    private OverflowWrapParser()
    {
    }

    protected override CssProperty<CssEnumValue<OverflowWrap>> CreateFactory()
    {
        return new OverflowWrapParser();
    }

    /// <summary>
    /// Builds an instance holding OverflowWrap.Normal through the value constructor.
    /// </summary>
    public static OverflowWrapParser CreateNormal()
    {
        return new OverflowWrapParser(OverflowWrap.Normal);
    }
}

internal class LineStackingParser : CssMultiValueProperty
{
    internal LineStackingParser(CssToken token, IList<CssToken> tokens)
        : base(PropertyType.LineStacking, token, tokens)
    {
    }

    private LineStackingParser()
    {
    }

    /// <summary>
    /// Unlike the border parser, each matching token becomes its own one-token component, so
    /// repeated keywords yield repeated components in input order. Tokens matching no case are
    /// passed over without error.
    /// </summary>
    protected override ComponentList ParseLineStackingTokens(IList<CssToken> tokens, ComponentList components)
    {
        if (tokens.Count == 0)
        {
            throw new ParseException(itb());
        }

        foreach (CssToken token in tokens)
        {
            switch (token.wuv())
            {
                case TokenType.KeywordInlineLineHeight:
                case TokenType.KeywordBlockLineHeight:
                case TokenType.KeywordMaxHeight:
                case TokenType.KeywordGridHeight:
                    components.Add(new LineStackingStrategyProperty(itb(), new CssToken[] { token }));
                    break;
                case TokenType.KeywordExcludeRuby:
                case TokenType.KeywordIncludeRuby:
                    components.Add(new SpacingItem(itb(), new CssToken[] { token }));
                    break;
                case TokenType.KeywordConsiderShifts:
                case TokenType.KeywordDisregardShifts:
                    components.Add(new ListItem(itb(), new CssToken[] { token }));
                    break;
            }
        }
        return components;
    }

    /// <summary>
    /// Three default components, one per keyword group recognized by the parse.
    /// </summary>
    protected override ComponentList CreateDefaultParsers()
    {
        ComponentList list = new ComponentList();
        list.Add(LineStackingStrategyProperty.DefaultLineStacking());
        list.Add(SpacingItem.ahsa());
        list.Add(ListItem.ajkg());
        return list;
    }

    protected override CssProperty<CssPropertyValue> CreateFactory()
    {
        return new LineStackingParser();
    }
}

/// <summary>
/// Enum property for JustifyContent, with token-based and value-based constructors like
/// OverflowWrapParser.
/// </summary>
internal class JustifyContentParser : CssEnumProperty<JustifyContent>
{
    internal JustifyContentParser(CssToken token, IList<CssToken> tokens)
        : base(PropertyType.JustifyContent, token, tokens)
    {
    }

    internal JustifyContentParser(JustifyContent value)
        : base(PropertyType.JustifyContent, value)
    {
    }

    private JustifyContentParser()
    {
    }

    protected override CssProperty<CssEnumValue<JustifyContent>> CreateFactory()
    {
        return new JustifyContentParser();
    }

    /// <summary>
    /// Builds an instance holding JustifyContent.FlexStart.
    /// </summary>
    public static JustifyContentParser CreateFlexStart()
    {
        return new JustifyContentParser(JustifyContent.FlexStart);
    }
}
