/*
 * Lays out the current item `oyb` in `LayoutContext`. When `oyb.itf()` holds inside a section, it
 * first takes back trailing nodes whose bounds `lhj` accepts, so they can be laid out again from a
 * recomputed rectangle. The plain path, LayoutCurrentItem, adds `oyb` to `iub()` and runs
 * LayoutElement and LayoutParagraph. It then calls ApplyBlockSpacing, which shrinks the
 * PageGeometry rectangle by the spacing a footnote, paragraph or table reserves. Both reflow
 * branches of LayoutBody clear the `oyd` rectangles that `lhj` accepts and call `isr(true)` before
 * passing a rectangle to `oxs`.
 */
using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class BodyLayoutPass : LayoutBase2
{
    protected void LayoutBody(LayoutBase2 owner)
    {
        // Without the `itf` flag, or outside a section, nothing is taken back and the item is laid
        // out in place.
        if (!oyb.itf())
        {
            LayoutCurrentItem(owner);
            return;
        }

        // The context counts as a section either directly or through a ParagraphHolder whose
        // `cqq()` is a Section.
        bool isSection = LayoutContext.iua() is Section;
        if (!isSection && LayoutContext.iua() is ParagraphHolder)
        {
            isSection = (LayoutContext.iua() as ParagraphHolder).cqq() is Section;
        }
        if (!isSection)
        {
            LayoutCurrentItem(owner);
            return;
        }

        List<LayoutNode> nodes = new List<LayoutNode>();
        // Because the scan runs from the end, the last node added is the match with the lowest
        // index.
        for (int i = LayoutContext.iub().Count - 1; i >= 0; i--)
        {
            if (oxl().GetActiveItem().lhj(LayoutContext.iub().iuu(i).itw()))
            {
                nodes.Add(LayoutContext.iub().iuu(i));
            }
        }

        if (nodes.Count <= 0)
        {
            // If nodes exist but none matched, `itg(false)` clears the flag and the item is laid
            // out normally.
            if (LayoutContext.iub().Count != 0)
            {
                oyb.itg(false);
                LayoutCurrentItem(owner);
                return;
            }

            // With an empty `iub()`, the state is reset and layout restarts at the context
            // location with size `tmn()` by `tmm()`.
            owu = default(LayoutState);
            List<RectangleF> coveredAreas = new List<RectangleF>();
            // Matches are collected first, then each is removed from `oyd` by value, so two equal
            // matching rectangles are both removed.
            for (int i = oyd.Count - 1; i >= 0; i--)
            {
                if (oxl().GetActiveItem().lhj(oyd[i]))
                {
                    coveredAreas.Add(oyd[i]);
                }
            }
            foreach (RectangleF area in coveredAreas)
            {
                oyd.Remove(area);
            }
            LayoutContext.isr(true);
            RectangleF contextBounds = LayoutContext.itw();
            oxs(new RectangleF(contextBounds.X, contextBounds.Y, (float)oxk().tmn(), (float)oxk().tmm()));
            return;
        }

        // Every node from the earliest match to the end is taken back, whether it matched or not.
        // For example, with five nodes and matches at 3 and 1, the list becomes 4, 3, 2, 1, so its
        // final element is the earliest node.
        int lastIndex = LayoutContext.iub().IndexOf(nodes[nodes.Count - 1]);
        nodes.Clear();
        for (int i = LayoutContext.iub().Count - 1; i >= lastIndex; i--)
        {
            nodes.Add(LayoutContext.iub().iuu(i));
        }

        // The freed height runs from the top of the earliest taken node down to the bottom of the
        // context.
        float height = LayoutContext.itw().Bottom - nodes[nodes.Count - 1].itw().Top;
        // Footnotes and `__nd4735e3a265e16eee03f5971` are released for `oyb`, and for each taken
        // node before that node is passed to `iut`.
        __nd4735e3a265e16eee03f5971(oyb, true);
        DetachFootnotes(oyb, true);
        foreach (LayoutNode node in nodes)
        {
            DetachFootnotes(node, true);
            __nd4735e3a265e16eee03f5971(node, true);
            LayoutContext.iub().iut(node);
        }

        IHasIdentity lastItem = nodes[nodes.Count - 1].iua();
        int position = -1;
        if (LayoutContext.iua() is Section)
        {
            position = (lastItem as DocumentBase).apm();
        }
        // In a section, the position comes from `apm()` of the earliest taken item. Otherwise, or
        // when that value is -1, the position steps back by the node count, so 10 with four nodes
        // gives 6.
        SetPosition(position > -1 ? position : GetPosition() - nodes.Count);

        LayoutNode previous = LayoutContext.iub().Count > 0
            ? LayoutContext.iub().iuu(LayoutContext.iub().Count - 1)
            : null;
        PointF lastLocation = nodes[nodes.Count - 1].itw().Location;

        Paragraph previousParagraph = null;
        if (previous != null)
        {
            if (previous.iua() is Paragraph)
            {
                previousParagraph = previous.iua() as Paragraph;
            }
            else if (previous.iua() is ParagraphHolder)
            {
                previousParagraph = (previous.iua() as ParagraphHolder).cqq() as Paragraph;
            }
        }

        float afterSpacing = previousParagraph != null ? previousParagraph.Format.AfterSpacing : 0f;
        // The new top sits below whatever entry is now last in `iub()`, plus its paragraph's after
        // spacing, and that spacing is also added to the freed height. With no such entry, the top
        // of the earliest taken node is reused.
        float top = previous != null ? previous.itw().Bottom + afterSpacing : lastLocation.Y;
        if (previousParagraph != null)
        {
            height += afterSpacing;
        }

        PointF origin = LayoutContext.itw().Location;
        float y = top;
        // With nothing left in the context, the top is kept from rising above the context's own
        // location.
        if (LayoutContext.iub().Count == 0 && lastLocation.Y < origin.Y)
        {
            y = origin.Y;
        }

        // `remaining` is the context height that was not freed, clamped at zero, and it is zero
        // outright when `itg()` holds.
        float remaining = LayoutContext.itg() ? 0f : LayoutContext.itw().Height - height;
        if (remaining <= 0f)
        {
            remaining = 0f;
        }

        // For example, a context height of 500 and a freed height of 200 give remaining 300; with
        // `tmo()` 700 and `lit()` 20, the new height is 380.
        SizeF size = new SizeF((float)oxk().tmn(), (float)(oxk().tmo() - remaining - oxl().GetActiveItem().lit()));
        RectangleF bounds = new RectangleF(new PointF(origin.X, y), size);
        owu = default(LayoutState);
        nodes.Clear();

        List<RectangleF> covered = new List<RectangleF>();
        for (int i = oyd.Count - 1; i >= 0; i--)
        {
            if (oxl().GetActiveItem().lhj(oyd[i]))
            {
                covered.Add(oyd[i]);
            }
        }
        foreach (RectangleF area in covered)
        {
            oyd.Remove(area);
        }
        LayoutContext.isr(true);
        oxs(bounds);
    }

    private void LayoutCurrentItem(LayoutBase2 owner)
    {
        // A section item whose identity flag is set resets the context bounds to a zero-size
        // rectangle at the item's location.
        bool isSection = oyb.iua() is Section;
        if (!isSection && oyb.iua() is ParagraphHolder)
        {
            isSection = (oyb.iua() as ParagraphHolder).cqq() is Section;
        }
        if (isSection && oyb.iua().Identity().__n5f9c4ab08cac7457e9111a30())
        {
            RectangleF itemBounds = oyb.itw();
            LayoutContext.isl(new RectangleF(itemBounds.Location, default(SizeF)));
        }
        // `oyb` joins `iub()` and `itd` receives `oyb.itc()` before element and paragraph layout
        // run, and block spacing is applied last.
        LayoutContext.iub().ius(oyb);
        if (oyb.iua() is Paragraph)
        {
            oyb.isl(oxv().__nd4735e3a265e16eee03f5971().__n4e07408562bedb8b60ce05c1());
        }
        LayoutContext.itd(oyb.itc());
        LayoutElement();
        LayoutParagraph(owner);
        ApplyBlockSpacing(oxl(), owner);
    }

    /// <summary>
    /// Only the first matching case applies, in the order footnote, paragraph, table. Each case
    /// lowers the PageGeometry height while keeping its location and width.
    /// </summary>
    protected virtual void ApplyBlockSpacing(FontResolver resolver, LayoutBase2 owner)
    {
        Footnote footnote = owner.oxm().iua() as Footnote;
        if (resolver.GetActiveItem().lho().Count > 0 && footnote != null && footnote.FootnoteType == FootnoteType.Footnote)
        {
            resolver.GetActiveItem().lho().iuq().SetParent(owner.oxm());
            float spacing = resolver.GetActiveItem().liu();
            // A single `lho()` entry adds 12: a `liu()` of 30 becomes 42, which takes an 800-high
            // page to 758 unless the footnote's paragraph is in a cell.
            if (resolver.GetActiveItem().lho().Count == 1)
            {
                spacing += 12f;
            }
            BlockSpacing contextSpacing = LayoutContext.iua().Identity() as BlockSpacing;
            contextSpacing.evk(contextSpacing.evj() + spacing);
            if (!footnote.OwnerParagraph.IsInCell)
            {
                RectangleF page = PageGeometry.tmj();
                PageGeometry.tmk(new RectangleF(page.Location, new SizeF(page.Width, page.Height - spacing)));
            }
            return;
        }

        var item = owner.oxm().iua();
        bool isParagraph = item is Paragraph
            || (item is ParagraphHolder && (item as ParagraphHolder).cqq() is Paragraph);
        // A paragraph, bare or inside a ParagraphHolder, reserves `evj()` only when `evf()` is set
        // and it is not in a cell.
        if (isParagraph && (item.Identity() as BlockSpacing).evf())
        {
            Paragraph paragraph = null;
            if (item is Paragraph)
            {
                paragraph = item as Paragraph;
            }
            else if (item is ParagraphHolder)
            {
                paragraph = (item as ParagraphHolder).cqq() as Paragraph;
            }
            if (paragraph != null && !paragraph.IsInCell)
            {
                RectangleF page = PageGeometry.tmj();
                PageGeometry.tmk(new RectangleF(page.Location, new SizeF(page.Width, page.Height - (item.Identity() as BlockSpacing).evj())));
            }
            return;
        }

        if (item is Table && (item.Identity() as BlockSpacing).evf())
        {
            RectangleF page = PageGeometry.tmj();
            PageGeometry.tmk(new RectangleF(page.Location, new SizeF(page.Width, page.Height - (item.Identity() as BlockSpacing).evj())));
        }
    }

    private bool ShouldLayoutAsFlow()
    {
        // Every item other than a text-box table flows, and a text-box table flows only when its
        // wrapping style is Inline.
        Table table = oyb.iua() as Table;
        if (table == null || !table.IsTextBox)
        {
            return true;
        }
        return table.TextBoxFormat.TextWrappingStyle == TextWrappingStyle.Inline;
    }
}
