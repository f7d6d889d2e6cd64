/*
 * Parses the terms of a target property into selector objects. Each term's token type picks a
 * relative, named or context selector, which is appended to a list the caller supplies, and any
 * other token stops parsing with ParseException2. Separate overrides supply a default list holding
 * one default selector of each kind, and a bare default instance.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css;
using LanvoDex.General.Paper.Css.Model;

internal class TargetProperty : CssPropertyParser
{
    internal TargetProperty(CssTerm term, System.Collections.Generic.IList<CssTerm> terms)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.Target, term, terms)
    {
    }

    private TargetProperty()
    {
    }

    /// <summary>
    /// Walks the terms in order and adds one selector per term, each wrapping only that term, so
    /// three keyword terms yield three selectors. The list passed in is changed in place and
    /// returned, not copied.
    /// </summary>
    protected override PropertyList CollectTargetSelectors(System.Collections.Generic.IList<CssTerm> terms, PropertyList targets)
    {
        CssTerm term;
        LanvoDex.General.Paper.Css.Parser.TokenType tokenType;
        foreach (CssTerm current in terms)
        {
            term = current;
            tokenType = term.GetTokenType();
            switch (tokenType)
            {
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAbove:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBehind:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFront:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBack:
                    targets.Add(new RelativeTargetSelector(this.GetPropertyType(), new[] { term }));
                    break;
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordParent:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCurrent:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRoot:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNew:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordModal:
                case LanvoDex.General.Paper.Css.Parser.TokenType.String:
                    targets.Add(new NamedTargetSelector(this.GetPropertyType(), new[] { term }));
                    break;
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordWindow:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordTab:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone:
                    targets.Add(new ContextTargetSelector(this.GetPropertyType(), new[] { term }));
                    break;
                // Any token outside the three groups throws here. Selectors already added for
                // earlier terms stay in targets, since the list is changed in place.
                default:
                    throw new ParseException2(term);
            }
        }

        return targets;
    }

    protected override PropertyList CreateDefaultTargets()
    {
        // The default order is named, context, relative, unlike the relative-first order of the
        // switch above.
        PropertyList targets = new PropertyList();
        targets.Add(NamedTargetSelector.CreateDefault());
        targets.Add(ContextTargetSelector.CreateDefault());
        targets.Add(RelativeTargetSelector.CreateDefault());
        return targets;
    }

    protected override CssProperty3<HandlerValue> CreateDefaultInstance()
    {
        return new TargetProperty();
    }
}
