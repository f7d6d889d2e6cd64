/*
 * Splits the terms of a background shorthand into its component properties: color, position,
 * image, repeat and attachment. ParseValue walks the terms from left to right and picks a
 * component type from each term's token type. It adds that component to the list passed in and
 * marks it important when an important marker follows. A token type outside these groups, or input
 * that yields no component at all, raises ParseException. CreateDefaultValues supplies one default
 * for each of the five components, and CreateEmpty gives the base a blank instance.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System.Collections.Generic;

internal class BackgroundProperty2 : PropertyListBuilder
{
    internal BackgroundProperty2(CssTerm nameTerm, IList<CssTerm> terms) : base(PropertyType.Background, nameTerm, terms)
    {
    }

    private BackgroundProperty2()
    {
    }

    protected override ComponentList ParseValue(IList<CssTerm> terms, ComponentList components)
    {
        CssTerm term = default, nextTerm = default;
        TokenType type = default, nextType = default;
        // Branches below also advance index when they consume a second position term or an
        // important marker, so the loop's own increment then steps past the consumed term.
        for (int index = 0; index < terms.Count; index++)
        {
            term = terms[index];
            type = term.GetTokenType();
            switch (type)
            {
                // Any plain identifier or hex color becomes a background-color component holding
                // just that term.
                case TokenType.Ident:
                case TokenType.Hexcolor:
                    components.Add(new BackgroundColorProperty(GetNameTerm(), new CssTerm[] { term }));
                    // The check looks at the term after the one just used. On a match, the flag is
                    // set on the component of that type already in the list, and the marker term
                    // is skipped.
                    if (TermListHelper.IsImportantAt(terms, index + 1))
                    {
                        components.GetByType(PropertyType.BackgroundColor).SetImportant(true);
                        index++;
                    }
                    continue;
                case TokenType.Number:
                case TokenType.ValueEms:
                case TokenType.ValueExs:
                case TokenType.ValuePx:
                case TokenType.ValueCm:
                case TokenType.ValueMm:
                case TokenType.ValueIn:
                case TokenType.ValuePt:
                case TokenType.ValuePc:
                case TokenType.ValuePercent:
                case TokenType.KeywordLeft:
                case TokenType.KeywordCenter:
                case TokenType.KeywordRight:
                case TokenType.KeywordTop:
                case TokenType.KeywordBottom:
                    // A position term in the last slot has nothing to pair with, so it forms a
                    // position component on its own.
                    if (index >= terms.Count - 1)
                    {
                        components.Add(new BackgroundPositionProperty(GetNameTerm(), new CssTerm[] { term }));
                        continue;
                    }
                    nextTerm = terms[index + 1];
                    nextType = nextTerm.GetTokenType();
                    // Two position-like terms in a row form one component: for left top,
                    // KeywordTop follows KeywordLeft, both go into one position, and index moves
                    // onto top.
                    switch (nextType)
                    {
                        case TokenType.Number:
                        case TokenType.ValueEms:
                        case TokenType.ValueExs:
                        case TokenType.ValuePx:
                        case TokenType.ValueCm:
                        case TokenType.ValueMm:
                        case TokenType.ValueIn:
                        case TokenType.ValuePt:
                        case TokenType.ValuePc:
                        case TokenType.ValuePercent:
                        case TokenType.KeywordLeft:
                        case TokenType.KeywordCenter:
                        case TokenType.KeywordRight:
                        case TokenType.KeywordTop:
                        case TokenType.KeywordBottom:
                            components.Add(new BackgroundPositionProperty(GetNameTerm(), new CssTerm[] { term, nextTerm }));
                            index++;
                            break;
                        default:
                            components.Add(new BackgroundPositionProperty(GetNameTerm(), new CssTerm[] { term }));
                            break;
                    }
                    // This check runs after index may have moved onto the second position term, so
                    // with a pair it looks at the term after the pair.
                    if (TermListHelper.IsImportantAt(terms, index + 1))
                    {
                        components.GetByType(PropertyType.BackgroundPosition).SetImportant(true);
                        index++;
                    }
                    continue;
                // A url or the none keyword becomes the image component.
                case TokenType.Url:
                case TokenType.KeywordNone:
                    components.Add(new BackgroundImageProperty(GetNameTerm(), new CssTerm[] { term }));
                    if (TermListHelper.IsImportantAt(terms, index + 1))
                    {
                        components.GetByType(PropertyType.BackgroundImage).SetImportant(true);
                        index++;
                    }
                    continue;
                case TokenType.KeywordRepeat:
                case TokenType.KeywordRepeatX:
                case TokenType.KeywordRepeatY:
                case TokenType.KeywordNoRepeat:
                    components.Add(new BackgroundRepeatProperty(GetNameTerm(), new CssTerm[] { term }));
                    if (TermListHelper.IsImportantAt(terms, index + 1))
                    {
                        components.GetByType(PropertyType.BackgroundRepeat).SetImportant(true);
                        index++;
                    }
                    continue;
                case TokenType.KeywordScroll:
                case TokenType.KeywordFixed:
                    components.Add(new BackgroundAttachmentProperty(GetNameTerm(), new CssTerm[] { term }));
                    if (TermListHelper.IsImportantAt(terms, index + 1))
                    {
                        components.GetByType(PropertyType.BackgroundAttachment).SetImportant(true);
                        index++;
                    }
                    continue;
                default:
                    // The error is reported at the term that matched no component group.
                    throw new ParseException(term);
            }
        }
        // An empty term list never enters the loop, so it ends here with the error reported at the
        // property name.
        if (components.ItemCount() != 0)
        {
            return components;
        }
        throw new ParseException(GetNameTerm());
    }

    protected override ComponentList CreateDefaultValues()
    {
        // One default per component, covering attachment, color, image, repeat and position.
        ComponentList values = new ComponentList();
        values.Add(BackgroundAttachmentProperty.Default());
        values.Add(BackgroundColorProperty.Default());
        values.Add(BackgroundImageProperty.Default());
        values.Add(BackgroundRepeatProperty.Default());
        values.Add(BackgroundPositionProperty.Default());
        return values;
    }

    protected override CssProperty<CssParser> CreateEmpty()
    {
        return new BackgroundProperty2();
    }
}
