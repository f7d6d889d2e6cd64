using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class TableRowLayout : LayoutBase2
{
    private void LayoutTableCells()
    {
        int rowCount = LayoutContext.iub().Count;
        for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
        {
            LayoutNode row = LayoutContext.iub().iuu(rowIndex);
            int end = row.iub().Count - 1;
            // Walking backwards means iur(end) only removes the current index, so the indices
            // still to be visited keep their positions.
            while (end > -1)
            {
                LayoutNode cellNode = row.iub().iuu(end);
                CellLayout2 cellLayout = cellNode.iua().Identity() as CellLayout2;
                bool isCovered = cellLayout.pek();
                // Only a node whose iua() is a TableCell can report Continue, so a cell wrapped in
                // a ParagraphHolder never takes the emptying branch below.
                CellMerge vMerge = cellNode.iua() is TableCell
                    ? (cellNode.iua() as TableCell).CellFormat.VerticalMerge
                    : CellMerge.None;

                if (cellLayout.pes() || isCovered)
                {
                    if (HasHeaderRowAbove(rowIndex, end) || isCovered)
                    {
                        if (end - 1 >= 0 && isCovered)
                        {
                            CopyRightBorder(rowIndex, end);
                        }
                        LayoutContext.iub().iuu(rowIndex).iub().iur(end);
                    }
                    else if (vMerge == CellMerge.Continue)
                    {
                        // This is the same node as cellNode, and it stays in the row; one child is
                        // removed per pass.
                        LayoutNode mergedNode = LayoutContext.iub().iuu(rowIndex).iub().iuu(end);
                        if (mergedNode.iub().Count > 0)
                        {
                            // clear out the child paragraph of the cell
                            mergedNode.iub().iur(0);
                        }
                    }
                }
                else if (cellNode.iub().Count > 0)
                {
                    // Only cells that are neither flagged nor empty get their content aligned.
                    LayoutCellContent(cellNode);
                }
                end--;
            }
        }
    }

    /// <summary>
    /// Gives the left neighbour this cell's right-border style only when this cell has an explicit
    /// visible right border and the neighbour's right border is explicitly None or Cleared; each
    /// early return rejects one of these cases.
    /// </summary>
    private void CopyRightBorder(int rowIndex, int cellIndex)
    {
        IHasIdentity current = LayoutContext.iub().iuu(rowIndex).iub().iuu(cellIndex).iua();
        IHasIdentity previous = LayoutContext.iub().iuu(rowIndex).iub().iuu(cellIndex - 1).iua();
        Borders currentBorders = GetCellBorders(current);
        Borders previousBorders = GetCellBorders(previous);

        if (currentBorders.IsDefault && currentBorders.NoBorder)
            return;
        if (currentBorders.Right.IsDefault
            || currentBorders.Right.BorderType == BorderStyle.None
            || currentBorders.Right.BorderType == BorderStyle.Cleared)
            return;
        // A default right border on the neighbour is left alone; only one that is explicitly
        // hidden gets replaced.
        if (previousBorders.Right.IsDefault)
            return;
        if (previousBorders.Right.BorderType != BorderStyle.None
            && previousBorders.Right.BorderType != BorderStyle.Cleared)
            return;

        // BorderType, colour, width and spacing are copied to the neighbour.
        previousBorders.Right.BorderType = currentBorders.Right.BorderType;
        previousBorders.Right.Color = currentBorders.Right.Color;
        previousBorders.Right.LineWidth = currentBorders.Right.LineWidth;
        previousBorders.Right.Space = currentBorders.Right.Space;
    }

    /// <summary>
    /// Callers must pass either a TableCell or a ParagraphHolder whose cqq() is a TableCell.
    /// </summary>
    private static Borders GetCellBorders(IHasIdentity value)
    {
        if (value is ParagraphHolder)
            return ((value as ParagraphHolder).cqq() as TableCell).CellFormat.Borders;
        return (value as TableCell).CellFormat.Borders;
    }

    /// <summary>
    /// Computes a downward offset for the cell's first child and shifts it by that amount. Top or
    /// any other alignment leaves the offset at zero, so nothing moves.
    /// </summary>
    private void LayoutCellContent(LayoutNode cellNode)
    {
        RectangleF cellRectangle = cellNode.itw();
        LayoutNode content = cellNode.iub().iuu(0);
        float targetHeight = 0f;
        CellLayout2 contentLayout = content.iua().Identity() as CellLayout2;

        TableCell cell = null;
        if (cellNode.iua() is TableCell)
            cell = cellNode.iua() as TableCell;
        else if (cellNode.iua() is ParagraphHolder && (cellNode.iua() as ParagraphHolder).cqq() is TableCell)
            cell = (cellNode.iua() as ParagraphHolder).cqq() as TableCell;

        // Vertical-merge starts are measured with GetContentBounds, which adds the heights of
        // floating in-cell pictures; other cells use the child's own rectangle.
        RectangleF contentRectangle = (cell != null && cell.CellFormat.VerticalMerge == CellMerge.Start)
            ? GetContentBounds(content)
            : content.itw();

        if (cell != null && cell.HasShape)
        {
            // Both bounds start at the cell top, and GetVerticalBounds widens them. Example: a
            // cell spanning 100–160 with leaves spanning 90–140 gives limit 140 and a height of
            // 140 − 100 = 40. If the leaves reached 200, the limit would clamp to 160 and the
            // height would be 60. A height that is not positive keeps the earlier content height.
            float top = cellRectangle.Top;
            float bottom = cellRectangle.Top;
            GetVerticalBounds(cellNode, ref top, ref bottom);
            float limit = bottom > cellRectangle.Bottom ? cellRectangle.Bottom : bottom;
            float height = limit - Math.Max(cellRectangle.Top, top);
            contentRectangle.Height = height > cellRectangle.Height
                ? cellRectangle.Height
                : (height > 0f ? height : contentRectangle.Height);
        }

        // Cells with no TableCell count as horizontal. The flag decides whether the vertical
        // formulas subtract ipq().
        bool isHorizontal = cell == null || (cell.CellFormat.TextDirection == TextDirection.TopToBottom
            || cell.CellFormat.TextDirection == TextDirection.TopToBottomRotated);

        VerticalAlignment vAlignment = contentLayout.pfb();
        switch (vAlignment)
        {
            case VerticalAlignment.Middle:
                contentRectangle = AdjustRect(content, contentRectangle);
                // Centering applies only when the rounded cell height exceeds the rounded content
                // height plus ipx(). Example: cell 60, content 20 and ipx 4 give 60 > 24, so the
                // horizontal offset is (60 − 20) / 2 = 20.
                if (Math.Round((double)cellRectangle.Height) > Math.Round(contentRectangle.Height + contentLayout.__ne29c9c180c6279b0b02abd6a().ipx()))
                {
                    if (isHorizontal)
                        targetHeight = (cellRectangle.Height - contentRectangle.Height) / 2f;
                    else
                        targetHeight = (float)(cellRectangle.Height - contentLayout.__ne29c9c180c6279b0b02abd6a().ipq() - contentRectangle.Height) / 2f;
                    rhq = false;
                }
                break;
            case VerticalAlignment.Bottom:
                // Example: cell 60, ipx 4 and content 20 give an offset of 36. A negative result
                // still clears rhq, but the check below then stops any shift.
                if (isHorizontal)
                    targetHeight = (float)(cellRectangle.Height - contentLayout.__ne29c9c180c6279b0b02abd6a().ipx() - contentRectangle.Height);
                else
                    targetHeight = (float)(cellRectangle.Height - contentLayout.__ne29c9c180c6279b0b02abd6a().ipq() - contentRectangle.Height);
                rhq = false;
                break;
        }

        bool dontAlignWithShape = cell != null && cell.DontVertAlignCellWithSp;
        // There is no shift when the offset isn't positive, or when the cell has a shape and
        // DontVertAlignCellWithSp is set. A null cell makes dontAlignWithShape false, so cell is
        // never dereferenced here.
        if (targetHeight > 0f && (!dontAlignWithShape || !cell.HasShape))
        {
            content.ShiftLayout(0d, (double)targetHeight, true);
        }
        content.isl(RectangleF.Empty);
    }

    /// <summary>
    /// Under a LinesOnly grid, subtracts the padding that the grid adds to a paragraph line from
    /// the measured height. That line is found through iub().iuq() twice. Example: line height 30,
    /// isn() 12 and LinePitch 18 give an excess of 18 and a ratio of 1.0, which cnf compares with
    /// 0.5 at tolerance 0.005. If it passes, rect loses 18, less era() + erq() when erp() holds and
    /// era() is positive.
    /// </summary>
    private RectangleF AdjustRect(LayoutNode node, RectangleF rect)
    {
        if (node == null)
            return rect;

        TableCell cell = null;
        if (node.iua() is TableCell)
            cell = node.iua() as TableCell;
        else if (node.iua() is ParagraphHolder && (node.iua() as ParagraphHolder).cqq() is TableCell)
            cell = (node.iua() as ParagraphHolder).cqq() as TableCell;

        if (cell == null)
            return rect;

        Section section = cell.aow();
        if (section == null)
            return rect;
        if (section.PageSetup.PitchType != GridPitchType.LinesOnly)
            return rect;
        if (node.iub().iuq() == null)
            return rect;

        bool isParagraph = node.iub().iuq().iua() is Paragraph
            || (node.iub().iuq().iua() is ParagraphHolder
                && (node.iub().iuq().iua() as ParagraphHolder).cqq() is Paragraph);
        if (!isParagraph)
            return rect;

        LayoutNode line = node.iub().iuq().iub().iuq();
        if (line == null)
            return rect;
        // The negated comparison also rejects NaN, as well as zero and negative values.
        if (!(line.isn() > 0f))
            return rect;

        RectangleF lineBounds = line.itw();
        float excess = lineBounds.Height - line.isn();
        float pitchRatio = excess / section.PageSetup.LinePitch;
        if (FloatComparer.cnf((double)pitchRatio, 0.5, 0.005) <= 0)
            return rect;

        FontMetrics metrics = line.ish();
        if (metrics.erp() && metrics.era() > 0d)
        {
            excess -= (float)(metrics.era() + metrics.erq());
        }
        rect.Height = rect.Height - excess;
        return rect;
    }

    /// <summary>
    /// Recurses into nodes that have children, but treats Table nodes and childless nodes as
    /// leaves. Only leaf rectangles widen top and bottom, so a nested table counts as one block.
    /// </summary>
    private void GetVerticalBounds(LayoutNode node, ref float top, ref float bottom)
    {
        foreach (LayoutNode child in node.iub())
        {
            if (child.iub().Count != 0 && !(child.iua() is Table))
            {
                GetVerticalBounds(child, ref top, ref bottom);
            }
            else
            {
                top = Math.Min(top, child.itw().Top);
                bottom = Math.Max(bottom, child.itw().Bottom);
            }
        }
    }

    /// <summary>
    /// Null or non-cell nodes give an all-zero rectangle. Otherwise location and width stay the
    /// same, and the height of every non-inline DocPicture with LayoutInCell is added. Example: two
    /// pictures of height 30 make a cell of height 50 measure 110.
    /// </summary>
    private RectangleF GetContentBounds(LayoutNode cellNode)
    {
        if (cellNode == null)
            return default(RectangleF);

        bool isCell = cellNode.iua() is TableCell
            || (cellNode.iua() is ParagraphHolder && (cellNode.iua() as ParagraphHolder).cqq() is TableCell);
        if (!isCell)
            return default(RectangleF);

        RectangleF bounds = cellNode.itw();
        int count = cellNode.iub().Count;
        for (int i = 0; i < count; i++)
        {
            LayoutNode paragraphNode = cellNode.iub().iuu(i);
            if (!(paragraphNode.iua() is Paragraph))
                continue;
            if (paragraphNode.iub().Count <= 0)
                continue;

            // Pictures are looked for among the children of a Paragraph's first child when that
            // child is itself a Paragraph, and otherwise among the paragraph's own children.
            LayoutNode lineNode = paragraphNode.iub().iuu(0).iua() is Paragraph
                ? paragraphNode.iub().iuu(0)
                : paragraphNode;

            int childCount = lineNode.iub().Count;
            for (int j = 0; j < childCount; j++)
            {
                DocPicture picture = lineNode.iub().iuu(j).iua() as DocPicture;
                if (picture == null)
                    continue;
                if (picture.TextWrappingStyle == TextWrappingStyle.Inline)
                    continue;
                if (!picture.LayoutInCell)
                    continue;

                RectangleF pictureBounds = lineNode.iub().iuu(j).itw();
                bounds = new RectangleF(bounds.Location, new SizeF(bounds.Width, bounds.Height + pictureBounds.Height));
            }
        }
        return bounds;
    }
}
