/*
 * Splits a background shorthand value into per-longhand components in a single pass over the
 * terms, classifying each term by token type. Colors and plain identifiers become a color
 * component, and URLs or none become an image. Lengths, numbers, percentages and side keywords
 * become a position, repeat keywords a repeat, and scroll or fixed an attachment. A marker term
 * directly after a component flags that component and is consumed. Any other token type, or ending
 * with no components, raises a CssParseException. DefaultComponents supplies the five components
 * with their own defaults.
 */
#region Using
using System.Collections.Generic;
using System.Collections;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
#endregion

/// <summary>
/// Converts tokens to properties.
/// </summary>
internal class BackgroundProperty : ShorthandProperty
{
    #region Ctor
    internal BackgroundProperty(CssTerm token, IList<CssTerm> inheritedTokens) : base(PropertyType.Background, token, inheritedTokens) { }

    private BackgroundProperty() { }
    #endregion

    protected override AnimationItemList Parse(System.Collections.Generic.IList<CssTerm> terms, AnimationItemList items)
    {
        int index;
        CssTerm term, next;
        TokenType type;
        // Besides the loop step, index is also advanced inside the cases, so one iteration can
        // consume up to three terms: a term, its position partner and a following marker.
        for (index = 0; index < terms.Count; index++)
        {
            term = terms[index];
            type = term.GetTokenType();
            switch (type)
            {
                // Identifiers that have no keyword token type of their own fall here and are taken
                // as color values alongside hex colors.
                case TokenType.Ident:
                case TokenType.Hexcolor:
                    {
                        items.Add(new ColorComponent(GetToken(), new CssTerm[] { term }));
                        if (TermLookahead.IsMarkerAt(terms, index + 1))
                        {
                            // Find looks the component back up by its longhand type to flag it,
                            // and the extra index++ skips the marker so it is not classified as a
                            // value.
                            items.Find(PropertyType.BackgroundColor).SetMarked(true);
                            index++;
                        }
                        break;
                    }
                case TokenType.Url:
                case TokenType.KeywordNone:
                    {
                        items.Add(new ImageComponent(GetToken(), new CssTerm[] { term }));
                        if (TermLookahead.IsMarkerAt(terms, index + 1))
                        {
                            items.Find(PropertyType.BackgroundImage).SetMarked(true);
                            index++;
                        }
                        break;
                    }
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
                    {
                        // A position may span two terms. If the next term is also a position-type
                        // token, both go into one component. For example, [10px, top] gives one
                        // PositionComponent holding both terms, and index moves past top. On the
                        // last term there is no partner to check, so a single-term component is
                        // added.
                        if (index < terms.Count - 1)
                        {
                            next = terms[index + 1];
                            switch (next.GetTokenType())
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
                                    {
                                        items.Add(new PositionComponent(GetToken(), new CssTerm[] { term, next }));
                                        index++;
                                        break;
                                    }
                                default:
                                    {
                                        items.Add(new PositionComponent(GetToken(), new CssTerm[] { term }));
                                        break;
                                    }
                            }
                        }
                        else
                        {
                            items.Add(new PositionComponent(GetToken(), new CssTerm[] { term }));
                        }
                        // The marker check uses index after any pairing, so in [left, top, marker]
                        // the marker flags the paired position, not a lone left.
                        if (TermLookahead.IsMarkerAt(terms, index + 1))
                        {
                            items.Find(PropertyType.BackgroundPosition).SetMarked(true);
                            index++;
                        }
                        break;
                    }
                case TokenType.KeywordRepeat:
                case TokenType.KeywordRepeatX:
                case TokenType.KeywordRepeatY:
                case TokenType.KeywordNoRepeat:
                    {
                        items.Add(new RepeatComponent(GetToken(), new CssTerm[] { term }));
                        if (TermLookahead.IsMarkerAt(terms, index + 1))
                        {
                            items.Find(PropertyType.BackgroundRepeat).SetMarked(true);
                            index++;
                        }
                        break;
                    }
                case TokenType.KeywordScroll:
                case TokenType.KeywordFixed:
                    {
                        items.Add(new AttachmentComponent(GetToken(), new CssTerm[] { term }));
                        if (TermLookahead.IsMarkerAt(terms, index + 1))
                        {
                            items.Find(PropertyType.BackgroundAttachment).SetMarked(true);
                            index++;
                        }
                        break;
                    }
                default:
                    {
                        // An unrecognized token aborts the whole shorthand, and the error points
                        // at that term.
                        throw new CssParseException(term);
                    }
            }
        }
        // If the item list is still empty after the loop, for example because the term list was
        // empty, the error is raised against the property's own token instead of a term.
        if (items.ItemCount() == 0)
        {
            throw new CssParseException(GetToken());
        }
        return items;
    }

    /// <summary>
    /// Builds one default component for each of the five longhands that Parse can produce.
    /// </summary>
    protected override AnimationItemList DefaultComponents()
    {
        return new AnimationItemList() {
            AttachmentComponent.CreateDefault(),
            ColorComponent.CreateDefault(),
            ImageComponent.CreateDefault(),
            RepeatComponent.CreateDefault(),
            PositionComponent.CreateDefault(),
        };
    }

    /// <summary>
    /// Overrides the base hook with a blank instance of this type via the private constructor.
    /// </summary>
    protected override CssProperty<PropertyValue> CreateInstance()
    {
        return new BackgroundProperty();
    }
}
