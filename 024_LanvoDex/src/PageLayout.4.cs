/*
 * Builds page sections from a page size and visible bound, and places laid-out fields as page
 * items. ApplyPageLayout checks whether the stored top or left margin has moved away from the
 * visible bound and resets two values in DocumentState. It then adds a closing paragraph when the
 * last run does not end in a carriage return, and records a new paper section. AddPageElement pads
 * a field's bounds by its line spacing before storing it. RunLayoutPasses repeats three passes up
 * to a fixed count.
 */
using System;
using LanvoDex = LanvoDex;
using System.Linq;
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;
using LanvoDex.General.Paper.Word.ToFlowDoucment.PageElement;

internal abstract class PageLayout : KeyFilter
{
    /// <summary>
    /// Multiplies line spacing when widening a field in CreateBounds.
    /// </summary>
    private readonly static float paddingThreshold = 1f;
    /// <summary>
    /// Tolerance, in the same units as the bound, for matching stored margins against the visible
    /// bound in IsMapped.
    /// </summary>
    private readonly static float fieldBoundsMargin = 30f;

    private static readonly float sd = 1.5f;

    /// <summary>
    /// Set only through SetSuspended, and when true it is one of the conditions that makes
    /// ApplyPageLayout add a new section.
    /// </summary>
    private bool suspended = false;

    internal PageLayout(Container element)
        : base(null, element)
    {

    }

    #region PageContent
    internal void ApplyPageLayout(SizeF s, RectangleF visibleBound)
    {
        bool flag = IsMapped(s, visibleBound);
        DocumentState.ksy(0f);
        DocumentState.ksv(0f);
        flag = true;
        EnsureTrailingParagraph();
        if (flag || DocumentState.ksz().hsw() == 0 || ProcessField(s) || suspended)
            SetRectOfPagePaper(s, visibleBound, flag);
    }

    /// <summary>
    /// Returns early if there are no sections or elements, if the last element is not a non-empty
    /// ElementList3, or if its last item is not a StyledRun. It also returns when that run's text
    /// has one character or fewer, or already ends in '\r'. Otherwise it appends a paragraph
    /// holding one regular run.
    /// </summary>
    private void EnsureTrailingParagraph()
    {
        if (DocumentState.ksz().hsw() == 0)
            return;
        if (DocumentState.ksw().hsw() == 0)
            return;
        ElementList3 lastList = DocumentState.ksv() as ElementList3;
        if (lastList == null || lastList.hsw() == 0)
            return;
        StyledRun lastRun = lastList.__n5feceb66ffc86f38d952786c(lastList.hsw() - 1) as StyledRun;
        if (lastRun == null)
            return;
        if (lastRun.__n5feceb66ffc86f38d952786c().Length <= 1)
            return;
        if (lastRun.__n5feceb66ffc86f38d952786c()[lastRun.__n5feceb66ffc86f38d952786c().Length - 1] == '\r')
            return;
        ElementList3 paragraph = new ElementList3(new FormatAttributes());
        paragraph.Add(new StyledRun(PdfNamedAction.b("", 15), SuperscriptStateEnum.Regular, new FormatAttributes(), 0));
        DocumentState.ksw().Add(paragraph);
    }

    /// <summary>
    /// Throws ArgumentException when block is null. Otherwise it processes the block into a new,
    /// empty ElementGroup and returns that result.
    /// </summary>
    internal override bool ProcessSection(Block2 block)
    {
        Element2 element = block as Element2;
        if (block == null)
            throw new ArgumentException(string.Concat(PdfNamedAction.b("", 2), ToString()));
        bool result = true;
        ElementGroup group = new ElementGroup();
        result &= xod(element, group);
        return result;
    }

    /// <summary>
    /// True when the stored section width or height does not approximately equal the requested
    /// size.
    /// </summary>
    private bool ProcessField(SizeF s)
    {
        float pageWidth = (float)DocumentState.ksw().hsx().anlz(FormatAttributeEnum.Width),
                                              pageHeight = (float)DocumentState.ksw().hsx().anlz(FormatAttributeEnum.Height);
        if (!SpatialRelations.ApproximatelyEqual(pageWidth, s.Width) || !SpatialRelations.ApproximatelyEqual(pageHeight, s.Height))
            return true;
        return false;
    }

    /// <summary>
    /// True when no section exists or TopMargin is unset. Otherwise it is true when top or left
    /// margin falls outside the 30-unit tolerance. For example, a stored top of 72 against a bound
    /// top of 90 still matches.
    /// </summary>
    private bool IsMapped(SizeF s, RectangleF b)
    {
        bool r;
        if (DocumentState.ksz().hsw() == 0)
            r = true;
        else if (!DocumentState.ksw().hsx().anly(FormatAttributeEnum.TopMargin))
            r = true;
        else
        {
            r = !SpatialRelations.ApproximatelyEqual((float)DocumentState.ksw().hsx().anlz(FormatAttributeEnum.TopMargin), b.Top, fieldBoundsMargin);
            r |= !SpatialRelations.ApproximatelyEqual((float)DocumentState.ksw().hsx().anlz(FormatAttributeEnum.LeftMargin), b.Left, fieldBoundsMargin);
        }
        return r;
    }

    private void SetRectOfPagePaper(SizeF s, RectangleF bound, bool mappedPage)
    {
        // Set New Width and Height
        FormatAttributes format = new FormatAttributes();
        format.anly(FormatAttributeEnum.Width, s.Width);
        format.anly(FormatAttributeEnum.Height, s.Height);
        if (mappedPage)
        {
            // Margins are distances from each page edge. For a 612 by 792 page with bound (72, 72,
            // 468, 648), the bottom margin is 792 - 720 = 72 and the right margin is 612 - 540 =
            // 72.
            format.anly(FormatAttributeEnum.TopMargin, FormatValues.hsp(bound.Top, 0f));
            format.anly(FormatAttributeEnum.BottomMargin, FormatValues.hsp(s.Height - bound.Bottom, 0f));
            format.anly(FormatAttributeEnum.LeftMargin, FormatValues.hsp(bound.Left, 0f));
            format.anly(FormatAttributeEnum.RightMargin, FormatValues.hsp(s.Width - bound.Right, 0f));
        }

        PaperFormat section = new PaperFormat(format);
        DocumentState.ksz().Add(section);
        DocumentState.ksy(section);
    }

    #endregion
    protected FormatAttributes CreateBounds(Block2 field)
    {
        FormatAttributes adf = new FormatAttributes();
        adf.anly(FormatAttributeEnum.Y, field.GetBounds().Y);
        // Height grows by 1.5 line spacings. For a height of 10 and a spacing of 12, it becomes
        // 28.
        adf.anly(FormatAttributeEnum.Height, field.GetBounds().Height + field.GetLineSpacing() * sd);
        adf.anly(FormatAttributeEnum.X, field.GetBounds().X);
        adf.anly(FormatAttributeEnum.Width, Math.Max(field.GetGap(), field.GetBounds().Width) + field.GetLineSpacing() * paddingThreshold);
        return adf;
    }

    protected void AddPageElement(LayoutElement field)
    {
        // The cast throws InvalidCastException for fields that are not Block2.
        FormatAttributes adf = CreateBounds((Block2)field);
        DocumentState.ksx().Add(new PageItem(field, false, true, field.GetFlagged(), adf));
        DocumentState.ksy(field.GetBounds().Bottom);
    }

    /// <summary>
    /// The changed flag is never reset, so the loop stops early only when its first iteration
    /// reports no change.
    /// </summary>
    internal static void RunLayoutPasses(ElementBase element, ElementGroup group)
    {
        int i = 0;

        bool changed = false;
        for (; i < LayoutPasses.xno(); i++)
        {
            changed |= LayoutPasses.xnn(element, group);

            changed |= LayoutHelper.aryp(element, group);

            changed |= LayoutPasses.xno(element, group);
            if (!changed)
                break;
            element.__n71ee45a3c0db9a9865f7313d();
        }//for

    }

    internal void SetSuspended(bool value)
    {
        suspended = value;
    }

}
