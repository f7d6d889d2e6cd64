/*
 * Adjusts vertical positions and routes floating, footnote and frame content while paragraphs and
 * tables are laid out. AdjustParagraphPosition sets a paragraph box's Y through ipz, using Y
 * values taken from PageGeometry.xne() or from csu. FitTable tries a split first, then a
 * wrap-around fallback, then a normal dispatch, and records the outcome in crw. The three walkers
 * descend LayoutBox3 children and hand the matching ones either to the current element nrt() or to
 * the second-to-last entry of nqx().
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Collections;
using WelriTec.Interface;
using Spire.Layouting;

internal partial class DocumentLayouter2 : TableLayoutBase
{
    private void AdjustParagraphPosition(LayoutItem item)
    {
        Paragraph paragraph = null;
        int count = 0;
        Break lastBreak = null;
        RectangleF bounds;
        DocumentObject lastChild;
        int keyIndex = 9;

        // A Paragraph item gets iop(true) first. A paragraph that is not top-level then takes the
        // geometry's Y directly, while a top-level one takes the Y that csu computes.
        if ((object)item is Paragraph)
        {
            ((object)item.__n6b86b273ff34fce19d6b804e() as LayoutBox).iop(true);
            if (!IsTopLevelParagraph((object)item as Paragraph))
            {
                LayoutBox box = (object)item.__n6b86b273ff34fce19d6b804e() as LayoutBox;
                bounds = PageGeometry.xne();
                box.ipz(bounds.Y);
            }
            else
            {
                bounds = this.csu((DocumentObject)((object)item as Paragraph), PageGeometry.xne());
                ((object)item.__n6b86b273ff34fce19d6b804e() as LayoutBox).ipz(bounds.Y);
            }
        }

        // Items that are not containers, or whose oyz() is not a Paragraph, stop here after any
        // adjustment above.
        if (!((object)item is LayoutContainer))
        {
            return;
        }
        LayoutContainer container = (object)item as LayoutContainer;
        if (!((object)container.oyz() is Paragraph))
        {
            return;
        }
        paragraph = (object)container.oyz() as Paragraph;
        count = paragraph.ChildObjects.Count;

        // The child checked is counted from the end, skipping as many trailing children as
        // __n5feceb66ffc86f38d952786c() returns. With 5 children and a value of 1 it is index 3.
        // The guard keeps that index non-negative.
        if (count > container.__n5feceb66ffc86f38d952786c())
        {
            // When the type-name string matches, the method returns here whether or not the box
            // was moved.
            if (paragraph.ChildObjects[count - 1 - container.__n5feceb66ffc86f38d952786c()].DocumentObjectType.ToString() == ColumnCollection.b("", keyIndex))
            {
                lastChild = paragraph.ChildObjects[count - 1 - container.__n5feceb66ffc86f38d952786c()];
                lastBreak = (object)lastChild as Break;
                // Only page and column breaks reset the paragraph box to the geometry's Y.
                if (lastBreak.BreakType == BreakType.PageBreak || lastBreak.BreakType == BreakType.ColumnBreak)
                {
                    LayoutBox paragraphBox = (object)paragraph.ft as LayoutBox;
                    bounds = PageGeometry.xne();
                    paragraphBox.ipz(bounds.Y);
                }
                return;
            }
        }

        // The final clamp runs only when scm() holds exactly two entries. It changes the box only
        // when its top exceeds bounds.Y.
        if (LayoutEngine().nrt().scm().Count != 2)
        {
            return;
        }
        float top = ((object)paragraph.ft as LayoutBox).ipy();
        bounds = PageGeometry.xne();
        if (top > bounds.Y)
        {
            LayoutBox paragraphBox = (object)paragraph.ft as LayoutBox;
            bounds = PageGeometry.xne();
            paragraphBox.ipz(bounds.Y);
        }
    }

    protected virtual void FitTable(TableLayoutBase layouter)
    {
        Table ownerTable = null;
        LayoutBox resultBox = null;

        // csf is taken from the layouter before any branch, so it is set even when the split
        // succeeds.
        csf = layouter.css();
        if (TrySplitTable(layouter))
        {
            return;
        }

        object owner = GeometryHelper.Container();
        // A table in a cell whose owner table both wraps text around and sets
        // DontBreakWrappedTables goes to __nef2d127de37b942baad06145 instead of normal dispatch.
        if (owner is TableCell)
        {
            ownerTable = (owner as TableCell).OwnerRow.OwnerTable;
            if (ownerTable.DontBreakWrappedTables && ownerTable.TableFormat.WrapTextAround)
            {
                __nef2d127de37b942baad06145(layouter);
                return;
            }
        }

        // With jtt false the state is NotFitted and nothing is dispatched. Otherwise the state
        // ends as Splitted even when csl() is not a LayoutBox, and in that case PrepareLayoutState
        // is skipped.
        if (!jtt)
        {
            crw = LayoutState.NotFitted;
            return;
        }

        DispatchLayout(jty());
        resultBox = (object)csl() as LayoutBox;
        if (resultBox != null)
        {
            PrepareLayoutState(layouter, resultBox);
        }
        crw = LayoutState.Splitted;
    }

    /// <summary>
    /// Returns true only for a Break that has an owner paragraph lying in a cell.
    /// </summary>
    private bool IsBreakInTableCell(LayoutItem item)
    {
        Break lineBreak = null;
        IParagraph ownerParagraph = null;

        if (!((object)item is Break))
        {
            return false;
        }
        lineBreak = (object)item as Break;
        if (lineBreak.OwnerParagraph == null)
        {
            return false;
        }
        ownerParagraph = lineBreak.OwnerParagraph;
        return ownerParagraph.IsInCell;
    }

    /// <summary>
    /// A child counts as floating if it is a text-box table drawn behind or in front of text, or a
    /// non-inline picture. Non-floating children are searched recursively, but a floating child's
    /// own children are not. The non-current branch indexes Count - 2 in nqx(), so it needs at
    /// least two entries.
    /// </summary>
    private void ApplyTextWrapping(LayoutBox3 box, bool useCurrent)
    {
        foreach (LayoutBox3 child in box.Children())
        {
            object owner = child.Container();
            bool floating = false;

            if (owner is Table && (owner as Table).IsTextBox)
            {
                Table textBox = owner as Table;
                if (textBox.TextBoxFormat.TextWrappingStyle == TextWrappingStyle.Behind
                    || textBox.TextBoxFormat.TextWrappingStyle == TextWrappingStyle.InFrontOfText)
                {
                    floating = true;
                }
            }
            if (!floating && owner is DocPicture && (owner as DocPicture).TextWrappingStyle != TextWrappingStyle.Inline)
            {
                floating = true;
            }

            if (!floating)
            {
                ApplyTextWrapping(child, useCurrent);
                continue;
            }

            if (useCurrent)
            {
                LayoutEngine().nrt().scn(child);
                LayoutEngine().nrt().sct(child);
            }
            else
            {
                LayoutEngine().nqx()[LayoutEngine().nqx().Count - 2].scn(child);
                LayoutEngine().nqx()[LayoutEngine().nqx().Count - 2].sct(child);
            }
        }
    }

    /// <summary>
    /// In the non-current branch, after the footnote is handed to the second-to-last element, scp()
    /// - 1 is passed to scq on the current element.
    /// </summary>
    private void ApplyFootnoteLayout(LayoutBox3 box, bool useCurrent)
    {
        foreach (LayoutBox3 child in box.Children())
        {
            if (!((object)child.Container() is Footnote))
            {
                ApplyFootnoteLayout(child, useCurrent);
                continue;
            }

            if (useCurrent)
            {
                LayoutEngine().nrt().scl(child);
            }
            else
            {
                LayoutEngine().nqx()[LayoutEngine().nqx().Count - 2].scl(child);
                ElementItem element = LayoutEngine().nrt();
                element.scq(element.scp() - 1);
            }
        }
    }

    /// <summary>
    /// Children that are not frame paragraphs go to ApplyTextWrapping with useCurrent fixed to
    /// true, whatever the argument, rather than recursing here.
    /// </summary>
    private void ApplyFrameLayout(LayoutBox3 box, bool useCurrent)
    {
        foreach (LayoutBox3 child in box.Children())
        {
            object owner = child.Container();
            if (!(owner is Paragraph) || !(owner as Paragraph).Format.IsFrame)
            {
                ApplyTextWrapping(child, true);
                continue;
            }

            if (useCurrent)
            {
                LayoutEngine().nrt().scq(child);
            }
            else
            {
                LayoutEngine().nqx()[LayoutEngine().nqx().Count - 2].scq(child);
            }
        }
    }

    /// <summary>
    /// Returns 0 when scm() has fewer than two entries. Otherwise it adds the larger of sdm() and
    /// the bottom margin to a top part. For example, sdk 50, top margin 72, sdm 30 and bottom
    /// margin 72 give 72 + 72 = 144.
    /// </summary>
    private float ComputeContentHeight()
    {
        ElementItem element = null;
        float top = 0f, bottom = 0f;
        float height;
        RectangleF bounds;

        height = 0f;
        if (LayoutEngine().nrt().scm().Count < 2)
        {
            return height;
        }
        element = LayoutEngine().nrt();

        // With more than two entries the top part is GeometryHelper.Bounds().Top. With exactly two
        // it is the larger of sdk() and the top margin.
        if (element.scm().Count > 2)
        {
            bounds = GeometryHelper.Bounds();
            height = bounds.Top;
        }
        else
        {
            top = element.sdk();
            if (top > element.sdd().Margins.Top)
            {
                height = top;
            }
            else
            {
                height = element.sdd().Margins.Top;
            }
        }

        bottom = element.sdm();
        if (bottom > element.sdd().Margins.Bottom)
        {
            height += bottom;
        }
        else
        {
            height += element.sdd().Margins.Bottom;
        }
        return height;
    }
}
