/*
 * Computes per-column spacing deltas and moves table layout on to the next page of the section.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class TableCellLayout
{
    private void ComputeSpacingDeltas()
    {
        int count = this.GetSectionLayouter().GetColumnCount();
        m_spacingDeltas = new double[count];
        m_columnShifts = new double[count];
        ArrayList offsets = this.GetColumnOffsets(m_table);
        // Each delta is the gap from the previous offset, and index 0 keeps the first offset
        // itself: offsets 10, 30, 55 with four columns give 10, 20, 25, 0.
        for (int i = m_spacingDeltas.Length - 1; i >= 1; i--)
        {
            if (i < offsets.Count)
            {
                m_spacingDeltas[i] = Convert.ToDouble(offsets[i]) - Convert.ToDouble(offsets[i - 1]);
            }
            else
            {
                m_spacingDeltas[i] = 0d;
            }
        }
        m_spacingDeltas[0] = Convert.ToDouble(offsets[0]);
    }

    private bool MoveToNextPage()
    {
        if (this.CurrentPageIndex() + 1 < this.GetSectionLayouter().GetPageCount())
        {
            // A row index of -1 makes row processing start again from the first row; on the last
            // page false is returned and nothing is reset.
            m_rowIndex = -1;
            this.ProcessTableRows();
            m_pageBlock = new LayoutBlock(this.GetSectionLayouter().Bounds(this.CurrentPageIndex()));
            m_pageBlock.Bounds(new RectangleF(this.LayoutGeometry.GetClientBounds().Location, default(SizeF)));
            return true;
        }
        return false;
    }
}
