/*
 * Part of a page layout class that chooses the starting line number for a page, finds the section
 * behind its layout nodes, and keeps per-page lists of cell layouts and shape entries in step with
 * layout changes. Line numbering prefers the section reported by the preceding calculator from
 * lhh() and falls back to searching this page's own node tree. Removing a footnote's layout
 * subtracts its height from the spacing of the owning paragraph and, inside a table, from the
 * spacing of its row and table too. Header and footer measurements read entries 0 and 1 of frames.
 */
#region Usings

using System;
using System.Collections.Generic;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

#endregion

internal partial class PageLayoutCalculator : IDisposable
{
    #region 共通

    /// <summary>
    /// Passes lik the section's start value in restart-per-page or no-restart mode; otherwise it
    /// passes the previous calculator's lij() value, so numbering continues across pages. With no
    /// predecessor the start value is used. Example: a start value of 0 becomes 1, so a
    /// restart-per-page section passes 1.
    /// </summary>
    internal void ApplyLineNumbering()
    {
        PageLayoutCalculator previous = lhh();
        Section sec = null;
        PageSetup setup = null;
        int startValue = 0;
        if (previous != null && previous.lil() != null)
        {
            sec = previous.lil();
        }
        else
        {
            sec = FindSection();
        }
        if (sec == null)
        {
            return;
        }
        setup = sec.PageSetup;
        // A step of zero returns before lik is called, so nothing is set for this page.
        if (setup.LineNumberingStep == 0)
        {
            return;
        }
        startValue = setup.LineNumberingStartValue;
        if (startValue == 0)
        {
            startValue = 1;
        }
        if (setup.LineNumberingRestartMode == LineNumberingRestartMode.RestartPage
            || setup.LineNumberingRestartMode == LineNumberingRestartMode.None)
        {
            lik(startValue);
            return;
        }
        if (previous != null)
        {
            lik(previous.lij());
            return;
        }
        lik(startValue);
    }

    /// <summary>
    /// Looks only at the node at index 2 of lhn(), so two or fewer nodes give null. It descends
    /// from that node's iub().iur(), and when the object found is not itself a section it returns
    /// that object's aow() result.
    /// </summary>
    private Section FindSection()
    {
        if (lhn().Count <= 2)
        {
            return null;
        }
        LayoutNode node = lhn().iuu(2);
        DocumentObject obj = FindDocumentObject(node.iub().iur());
        if (obj is Section)
        {
            return obj as Section;
        }
        if (obj == null)
        {
            return null;
        }
        return obj.aow();
    }

    /// <summary>
    /// Returns the first section, paragraph or table met, or a ParagraphHolder's cqq() result;
    /// otherwise it recurses into iub().iur() while children exist and gives null at a leaf.
    /// </summary>
    private DocumentObject FindDocumentObject(LayoutNode node)
    {
        if (node == null)
        {
            return null;
        }
        if (node.iua() is Section || node.iua() is Paragraph || node.iua() is Table)
        {
            return node.iua() as DocumentObject;
        }
        if (node.iua() is ParagraphHolder)
        {
            return (node.iua() as ParagraphHolder).cqq() as DocumentObject;
        }
        if (node.iub().Count > 0)
        {
            return FindDocumentObject(node.iub().iur());
        }
        return null;
    }

    /// <summary>
    /// Handles only the first lho() entry whose ity() is this node; with no match nothing changes.
    /// The entry's itw() height is subtracted from the paragraph's spacing and, for a paragraph in
    /// a cell, from its row's and table's spacing too, so all three totals drop by the same amount.
    /// </summary>
    internal void RemoveFootnoteLayout(LayoutNode node)
    {
        for (int i = 0; i < lho().Count; i++)
        {
            if (lho().iuu(i).ity() != node)
            {
                continue;
            }
            Paragraph paragraph = (node.iua() as Footnote).OwnerParagraph;
            BlockSpacing paragraphSpacing = paragraph.hk as BlockSpacing;
            paragraphSpacing.evk(paragraphSpacing.evj() - lho().iuu(i).itw().Height);
            if (paragraph.IsInCell)
            {
                BlockSpacing rowSpacing = (paragraph.Owner.Owner as TableRow).hk as BlockSpacing;
                rowSpacing.evk(rowSpacing.evj() - lho().iuu(i).itw().Height);
                BlockSpacing tableSpacing = (paragraph.Owner.Owner as TableRow).OwnerTable.hk as BlockSpacing;
                tableSpacing.evk(tableSpacing.evj() - lho().iuu(i).itw().Height);
            }
            // After the heights are adjusted, iur(i) is called on lho(), lhj receives lhq() minus
            // one, and the footnote's evi flag is set to false.
            lho().iur(i);
            lhj(lhq() - 1);
            ((node.iua() as Footnote).hk as BlockSpacing).evi(false);
            return;
        }
    }

    /// <summary>
    /// Each item is added to lia() at most once; it is also added to lib() unless IsSelected() is
    /// true.
    /// </summary>
    internal void RegisterItem(CellLayout item)
    {
        if (!lia().Contains(item))
        {
            lia().Add(item);
        }
        if (item.IsSelected())
        {
            return;
        }
        if (!lib().Contains(item))
        {
            lib().Add(item);
        }
    }

    /// <summary>
    /// Removes the first lid() entry whose est() equals this entry's est() before adding, so a
    /// node's older entry is replaced.
    /// </summary>
    internal void SetRegion(ShapeEntry entry)
    {
        RemoveRegion(entry.est());
        if (!lid().Contains(entry))
        {
            lid().Add(entry);
        }
    }

    /// <summary>
    /// Returns right after RemoveAt, so the cached count is never used once the list has shrunk.
    /// </summary>
    internal void RemoveRegion(LayoutNode node)
    {
        int count = lid().Count;
        for (int i = 0; i < count; i++)
        {
            ShapeEntry entry = lid()[i];
            if (entry.est().Equals(node))
            {
                lid().RemoveAt(i);
                return;
            }
        }
    }

    /// <summary>
    /// Matches an item's Owner() to the node's iua() by reference, removes the first match from
    /// lia() and from lib(), then stops.
    /// </summary>
    internal void UnregisterItem(LayoutNode node)
    {
        for (int i = 0; i < lia().Count; i++)
        {
            if (!ReferenceEquals(lia()[i].Owner(), node.iua()))
            {
                continue;
            }
            CellLayout item = lia()[i];
            lia().Remove(item);
            if (lib().Contains(item))
            {
                lib().Remove(item);
            }
            return;
        }
    }

    internal void AddPendingRegion(ShapeEntry entry)
    {
        if (!lic().Contains(entry))
        {
            lic().Add(entry);
        }
    }

    /// <summary>
    /// Unlike RemoveRegion, this compares est() with == and works on lic().
    /// </summary>
    internal void RemovePendingRegion(LayoutNode node)
    {
        int count = lic().Count;
        for (int i = 0; i < count; i++)
        {
            ShapeEntry entry = lic()[i];
            if (entry.est() == node)
            {
                lic().RemoveAt(i);
                return;
            }
        }
    }

    /// <summary>
    /// Unlike SetRegion, this leaves older entries for the same node in place.
    /// </summary>
    internal void AddRegion(ShapeEntry entry)
    {
        if (!lid().Contains(entry))
        {
            lid().Add(entry);
        }
    }

    internal float GetHeaderBottom()
    {
        if (frames.Count == 0)
        {
            return 0f;
        }
        RectangleF bounds = frames.iuu(0).itw();
        if (bounds.Height == 0f)
        {
            return 0f;
        }
        return frames.iuu(0).itw().Bottom;
    }

    internal float GetHeaderContentBottom()
    {
        if ((frames.iuu(0).iua() as HeaderFooter).Document.Settings.zje() == 15)
        {
            return GetHeaderBottom();
        }
        float bottom = 0f;
        foreach (LayoutNode child in frames.iuu(0).iub())
        {
            if (child.iua() is Table && (child.iua() as Table).TableFormat.WrapTextAround)
            {
                continue;
            }
            bottom = Math.Max(bottom, child.itw().Bottom);
        }
        return bottom;
    }

    /// <summary>
    /// Measures from the second frame's top to the page height; for example, a height of 842 and a
    /// top of 800 give 42. Returns 0 when there are fewer than two frames, or when the second has
    /// no positive height and no children.
    /// </summary>
    internal float GetFooterOffset()
    {
        if (frames.Count <= 1)
        {
            return 0f;
        }
        RectangleF bounds = frames.iuu(1).itw();
        if (bounds.Height <= 0f && frames.iuu(1).iub().Count <= 0)
        {
            return 0f;
        }
        return pageSetup.PageSize.Height - bounds.Top;
    }

    /// <summary>
    /// Returns the largest Bounds().Bottom among lia() items, skipping items whose Owner() is the
    /// given owner by reference. A null owner skips none, and an empty list gives 0.
    /// </summary>
    internal float GetMaxBottom(IHasIdentity owner)
    {
        float bottom = 0f;
        if (lia().Count <= 0)
        {
            return bottom;
        }
        lia().hjk();
        foreach (CellLayout item in lia())
        {
            if (owner != null && item.Owner() != null && ReferenceEquals(owner, item.Owner()))
            {
                continue;
            }
            bottom = Math.Max(bottom, item.Bounds().Bottom);
        }
        return bottom;
    }

    #endregion
}
