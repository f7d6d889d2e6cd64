/*
 * Holds a page margin declaration as two margin boxes built from one or two terms. The list
 * constructor sorts the terms into the first and second box with SetMarginBox, then fills any
 * empty slot with MarginBox.Default. As a result, both FirstMarginBox and SecondMarginBox are set
 * after that constructor runs. CssText writes the two boxes through a single format string.
 */
using System.Text;
using System.Collections.Generic;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Parser;

internal class PageMargins : CssDeclaration
{
    /// <summary>
    /// terms[0] is read by the base call before the count check, so the list must hold at least one
    /// term; a third term raises CssParseException pointing at that term.
    /// </summary>
    internal PageMargins(IList<CssTerm> terms)
        : base(terms[0])
    {
        if (terms.Count == 1)
        {
            SetMarginBox(terms[0]);
        }
        else if (terms.Count == 2)
        {
            SetMarginBox(terms[0]);
            SetMarginBox(terms[1]);
        }
        else
        {
            throw new CssParseException(terms[2]);
        }

        if (firstMarginBox == null)
        {
            firstMarginBox = MarginBox.Default;
        }

        if (secondMarginBox == null)
        {
            secondMarginBox = MarginBox.Default;
        }
    }

    private PageMargins(MarginBox first, MarginBox second)
        : base(CssTerm.Empty)
    {
        firstMarginBox = first;
        secondMarginBox = second;
    }

    private static bool IsHorizontal(CssTerm term)
    {
        return term.Type == TokenType.KeywordLeft || term.Type == TokenType.KeywordRight;
    }

    private static bool IsVertical(CssTerm term)
    {
        return term.Type == TokenType.KeywordTop || term.Type == TokenType.KeywordBottom;
    }

    /// <summary>
    /// Left and right keywords always take the first slot, and top and bottom the second,
    /// overwriting any earlier value; other terms fill the first slot if it is empty, else the
    /// second. Example: terms "x" then "left" set first to x, then left replaces it, so second
    /// falls back to the default.
    /// </summary>
    private void SetMarginBox(CssTerm term)
    {
        if (IsHorizontal(term))
        {
            firstMarginBox = new MarginBox(term);
            return;
        }

        if (IsVertical(term))
        {
            secondMarginBox = new MarginBox(term);
            return;
        }

        if (firstMarginBox == null)
        {
            firstMarginBox = new MarginBox(term);
        }
        else
        {
            secondMarginBox = new MarginBox(term);
        }
    }

    protected override string CssText
    {
        get
        {
            var builder = new StringBuilder();
            builder.AppendFormat(PdfNamedAction.b("", 12), FirstMarginBox, SecondMarginBox);
            return builder.ToString();
        }
    }

    public MarginBox FirstMarginBox
    {
        get { return firstMarginBox; }
    }

    public MarginBox SecondMarginBox
    {
        get { return secondMarginBox; }
    }

    /// <summary>
    /// Each access returns a new instance with both boxes set to MarginBox.Default.
    /// </summary>
    public static PageMargins CreateEmpty
    {
        get { return new PageMargins(MarginBox.Default, MarginBox.Default); }
    }

    private MarginBox firstMarginBox;

    private MarginBox secondMarginBox;
}
