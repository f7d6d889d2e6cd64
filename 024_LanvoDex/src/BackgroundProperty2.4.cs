/*
 * Expands a background shorthand into separate attachment, color, image, repeat and position
 * declarations. ParseList walks the terms from left to right and sorts each one by token type into
 * a helper or case that appends one declaration. A position may consume a second term. Any entry
 * may also consume a following !important marker, which is then applied to that entry through
 * list.Find. CreateDefaultList supplies one default entry per sub-property.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BackgroundProperty2 : AnimationParserBase
{
    internal BackgroundProperty2(CssTerm term, IList<CssTerm> terms) : base(PropertyType.Background, term, terms)
    {
    }

    private BackgroundProperty2()
    {
    }

    protected override DeclarationList ParseList(IList<CssTerm> terms, DeclarationList list)
    {
        // index is passed by reference to the helpers, which move it past any extra terms they
        // consume. The loop's own increment then steps to the next unread term.
        int index = 0;
        while (index < terms.Count)
        {
            CssTerm term = terms[index];
            TokenType type = term.GetTokenType();

            // A plain identifier is always taken as a color. Keywords such as left or repeat
            // arrive with their own token types, so the switch below routes them instead.
            if (type == TokenType.Ident)
            {
                AddColor(terms, list, term, ref index);
            }
            else if (type == TokenType.Number)
            {
                AddPosition(terms, list, term, ref index);
            }
            else
            {
                switch (type)
                {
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
                        AddPosition(terms, list, term, ref index);
                        break;
                    case TokenType.Hexcolor:
                        AddColor(terms, list, term, ref index);
                        break;
                    case TokenType.Url:
                    case TokenType.KeywordNone:
                        list.Add(new BackgroundImageProperty(GetPropertyName(), new CssTerm[] { term }));
                        if (TermChecks.IsImportant(terms, index + 1))
                        {
                            list.Find(PropertyType.BackgroundImage).SetImportant(true);
                            index++;
                        }
                        break;
                    case TokenType.KeywordRepeat:
                    case TokenType.KeywordRepeatX:
                    case TokenType.KeywordRepeatY:
                    case TokenType.KeywordNoRepeat:
                        list.Add(new BackgroundRepeatProperty(GetPropertyName(), new CssTerm[] { term }));
                        if (TermChecks.IsImportant(terms, index + 1))
                        {
                            list.Find(PropertyType.BackgroundRepeat).SetImportant(true);
                            index++;
                        }
                        break;
                    case TokenType.KeywordScroll:
                    case TokenType.KeywordFixed:
                        list.Add(new AttachmentValue(GetPropertyName(), new CssTerm[] { term }));
                        if (TermChecks.IsImportant(terms, index + 1))
                        {
                            list.Find(PropertyType.BackgroundAttachment).SetImportant(true);
                            index++;
                        }
                        break;
                    default:
                        throw new CssParseException(term);
                }
            }
            index++;
        }

        // Raised only when no declaration ended up in the list, for example when both the term
        // list and the incoming list are empty.
        if (list.GetCount() == 0)
        {
            throw new CssParseException(GetPropertyName());
        }
        return list;
    }

    /// <summary>
    /// Appends a background-color entry for the term. If TermChecks.IsImportant reports the next
    /// position, the entry is flagged and index steps over that marker.
    /// </summary>
    private void AddColor(IList<CssTerm> terms, DeclarationList list, CssTerm term, ref int index)
    {
        list.Add(new ColorValue2(GetPropertyName(), new CssTerm[] { term }));
        if (TermChecks.IsImportant(terms, index + 1))
        {
            list.Find(PropertyType.BackgroundColor).SetImportant(true);
            index++;
        }
    }

    /// <summary>
    /// Builds a background-position entry of one or two terms, and takes a second term only when it
    /// is itself a position part. Example: for 10px 20% url(a), index 0 pairs 10px with 20% and
    /// moves index to 1. The loop then bumps index to 2, and url(a) becomes the image.
    /// </summary>
    private void AddPosition(IList<CssTerm> terms, DeclarationList list, CssTerm term, ref int index)
    {
        // A last term has no partner and no marker after it, so it becomes a single-term entry.
        if (index >= terms.Count - 1)
        {
            list.Add(new BackgroundPositionValue(GetPropertyName(), new CssTerm[] { term }));
            return;
        }

        CssTerm next = terms[index + 1];
        if (IsPositionPart(next.GetTokenType()))
        {
            list.Add(new BackgroundPositionValue(GetPropertyName(), new CssTerm[] { term, next }));
            index++;
        }
        else
        {
            list.Add(new BackgroundPositionValue(GetPropertyName(), new CssTerm[] { term }));
        }
        // This check runs after any pairing, so when a second term was consumed, the marker is
        // looked for after that second term.
        if (TermChecks.IsImportant(terms, index + 1))
        {
            list.Find(PropertyType.BackgroundPosition).SetImportant(true);
            index++;
        }
    }

    /// <summary>
    /// Accepts a bare number, the length units, percent and the five side keywords. A color, url or
    /// repeat keyword after a position term therefore starts a new entry.
    /// </summary>
    private static bool IsPositionPart(TokenType type)
    {
        switch (type)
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
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// One default per sub-property, in the order attachment, color, image, repeat, position.
    /// </summary>
    protected override DeclarationList CreateDefaultList()
    {
        DeclarationList list = new DeclarationList();
        list.Add(AttachmentValue.CreateDefault());
        list.Add(ColorValue2.CreateDefault());
        list.Add(BackgroundImageProperty.CreateDefault());
        list.Add(BackgroundRepeatProperty.CreateDefault());
        list.Add(BackgroundPositionValue.CreateDefault());
        return list;
    }

    protected override PropertyBase<IPropertyValue> CreateInstance()
    {
        return new BackgroundProperty2();
    }
}
