/*
 * Expands the background shorthand into its separate longhand declarations: color, image, repeat,
 * attachment and position. Parse walks the terms left to right and picks the longhand from each
 * term's token type. It lets position take one or two terms, and marks a longhand important when
 * the next term is an important marker. CreateDefaultDeclarations supplies all five longhands at
 * their defaults. IsPositionTerm must accept the same token types as the position case in Parse.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BackgroundProperty : CssListPropertyBase
{
    internal BackgroundProperty(CssTerm term, IList<CssTerm> listTerms)
        : base(PropertyType.Background, term, listTerms)
    {
    }

    private BackgroundProperty()
    {
    }

    #region Overrides of CssListPropertyBase

    protected override DeclarationList Parse(IList<CssTerm> listTerms, DeclarationList declarations)
    {
        // The loop variable is also moved forward inside the switch, to consume a paired position
        // term or an important marker, so no term is read twice.
        for (int index = 0; index < listTerms.Count; index++)
        {
            CssTerm term = listTerms[index];
            switch (term.GetTermType())
            {
                // Any plain identifier or hex colour is taken as a colour. Keywords the tokenizer
                // reports as their own types fall to the cases below.
                case TokenType.Ident:
                case TokenType.Hexcolor:
                    // Each longhand is built with the shorthand's Term, not the single term, so it
                    // shares the shorthand's origin.
                    declarations.Add(new BackgroundColorSingleProperty(Term, new CssTerm[] { term }));
                    // When the term after this one is an important marker, the longhand just added
                    // is flagged and the marker is skipped. For example, "red !important" gives a
                    // colour declaration marked important.
                    if (TermHelper.IsImportant(listTerms, index + 1))
                    {
                        declarations.GetProperty(PropertyType.BackgroundColor).SetImportant(true);
                        index++;
                    }
                    break;
                case TokenType.Url:
                case TokenType.KeywordNone:
                    declarations.Add(new BackgroundImageSingleProperty(Term, new CssTerm[] { term }));
                    if (TermHelper.IsImportant(listTerms, index + 1))
                    {
                        declarations.GetProperty(PropertyType.BackgroundImage).SetImportant(true);
                        index++;
                    }
                    break;
                case TokenType.KeywordRepeat:
                case TokenType.KeywordRepeatX:
                case TokenType.KeywordRepeatY:
                case TokenType.KeywordNoRepeat:
                    declarations.Add(new BackgroundRepeatSingleProperty(Term, new CssTerm[] { term }));
                    if (TermHelper.IsImportant(listTerms, index + 1))
                    {
                        declarations.GetProperty(PropertyType.BackgroundRepeat).SetImportant(true);
                        index++;
                    }
                    break;
                case TokenType.KeywordScroll:
                case TokenType.KeywordFixed:
                    declarations.Add(new BackgroundAttachmentSingleProperty(Term, new CssTerm[] { term }));
                    if (TermHelper.IsImportant(listTerms, index + 1))
                    {
                        declarations.GetProperty(PropertyType.BackgroundAttachment).SetImportant(true);
                        index++;
                    }
                    break;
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
                    // On the last term there is no partner to look at, so the position uses this
                    // one term alone.
                    if (index >= listTerms.Count - 1)
                    {
                        declarations.Add(new BackgroundPositionSingleProperty(Term, new CssTerm[] { term }));
                        break;
                    }
                    CssTerm nextTerm = listTerms[index + 1];
                    // Two position terms in a row make one position. For example, "left top" gives
                    // one declaration of two terms. In "10px 20px 30px", the first two are paired
                    // and 30px starts a second position declaration.
                    if (IsPositionTerm(nextTerm.GetTermType()))
                    {
                        declarations.Add(new BackgroundPositionSingleProperty(Term, new CssTerm[] { term, nextTerm }));
                        index++;
                    }
                    else
                    {
                        declarations.Add(new BackgroundPositionSingleProperty(Term, new CssTerm[] { term }));
                    }
                    // The important check runs after any pairing, so it looks at the term that
                    // follows the whole position.
                    if (TermHelper.IsImportant(listTerms, index + 1))
                    {
                        declarations.GetProperty(PropertyType.BackgroundPosition).SetImportant(true);
                        index++;
                    }
                    break;
                default:
                    // Any other token type rejects the whole shorthand at the offending term.
                    throw new CssParseException(term);
            }
        }
        // If nothing was added, for example when the term list is empty, parsing fails on the
        // shorthand's term.
        if (declarations.PropertyCount() == 0)
            throw new CssParseException(Term);
        return declarations;
    }

    /// <summary>
    /// Builds the fallback set, with one default declaration for each of the five longhands that
    /// Parse can produce.
    /// </summary>
    protected override DeclarationList CreateDefaultDeclarations()
    {
        DeclarationList declarations = new DeclarationList();
        declarations.Add(BackgroundAttachmentSingleProperty.Default);
        declarations.Add(BackgroundColorSingleProperty.Default);
        declarations.Add(BackgroundImageSingleProperty.Default);
        declarations.Add(BackgroundRepeatSingleProperty.Default);
        declarations.Add(BackgroundPositionSingleProperty.Default);
        return declarations;
    }

    protected override CssPropertyGeneric<CssPropertyValue> CreateInstance()
    {
        return new BackgroundProperty();
    }

    #endregion

    /// <summary>
    /// This lists the same token types as the position case in Parse. It decides whether a
    /// following term joins the current position.
    /// </summary>
    private static bool IsPositionTerm(TokenType tokenType)
    {
        switch (tokenType)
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
}
