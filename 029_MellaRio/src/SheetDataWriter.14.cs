/*
 * Turns an ASP.NET TableCell's font, colors, border, alignment and wrap settings into a SheetShape
 * style, and searches the cells held in cellBlocks for text. The search methods share one pattern:
 * cellBlocks.Locate turns the start cell into a block number and an index within that block. The
 * scan then runs forward from the next cell, or backward from the previous one, and returns the
 * first match or null. The bounded searches also test each block's channel value against the
 * range's limits, and each cell's column, to skip or stop early.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Web.UI.WebControls;

internal partial class SheetDataWriter : IEnumerable
{
    /// <summary>
    /// Builds a new SheetShape tied to Workbook. Font settings go through ChildShapes(), borders
    /// through TextBody(), and fill and alignment directly on the shape. Enum values that the
    /// switches do not handle, such as BorderStyle.None or NotSet alignments, leave the shape's
    /// defaults untouched.
    /// </summary>
    private SheetShape BuildCellStyle(TableCell cell)
    {
        SheetShape shape = new SheetShape(Workbook);
        shape.ChildShapes().FontNameRaw(cell.Font.Name);
        shape.ChildShapes().IsBold(cell.Font.Bold);
        shape.ChildShapes().IsItalic(cell.Font.Italic);
        shape.ChildShapes().Outlined(cell.Font.Strikeout);
        // Underline is applied only when it is true, so a false value never overrides the default.
        if (cell.Font.Underline)
        {
            shape.ChildShapes().FontFamily(UnderlineStyle.Single);
        }
        // The font size is set only when the unit is not empty; for unit types ConvertToPoints
        // does not handle, the size falls back to 10.
        Unit fontUnit = cell.Font.Size.Unit;
        if (!fontUnit.IsEmpty)
        {
            shape.ChildShapes().FontSize(ConvertToPoints(cell.Font.Size.Unit, 10));
        }
        shape.ChildShapes().Color(cell.ForeColor);
        Color backColor = cell.BackColor;
        // An empty back color leaves the shape without a fill; otherwise the solid placement is
        // set before the background color.
        if (!backColor.IsEmpty)
        {
            shape.Placement(AlignmentCode.Solid);
            shape.BackgroundColor(cell.BackColor);
        }
        switch (cell.BorderStyle)
        {
            case BorderStyle.Dotted:
                shape.TextBody().SetBorder(ImageLayer.Dotted, cell.BorderColor);
                break;
            case BorderStyle.Dashed:
                shape.TextBody().SetBorder(ImageLayer.Dashed, cell.BorderColor);
                break;
            case BorderStyle.Solid:
                // Solid borders get a line weight from their width in points. A 1px border at 96
                // dpi is 1*72/96 = 0.75pt, which gives Medium; 4px at 96 dpi is 3pt, which gives
                // Thick; anything under 0.5pt gives Thin. An unhandled unit type falls back to 1,
                // which gives Medium.
                double width = ConvertToPoints(cell.BorderWidth, 1);
                ImageLayer lineStyle = ImageLayer.Medium;
                if (width < 0.5)
                {
                    lineStyle = ImageLayer.Thin;
                }
                else if (width > 2)
                {
                    lineStyle = ImageLayer.Thick;
                }
                shape.TextBody().SetBorder(lineStyle, cell.BorderColor);
                break;
            case BorderStyle.Double:
                shape.TextBody().SetBorder(ImageLayer.Double, cell.BorderColor);
                break;
        }
        switch (cell.HorizontalAlign)
        {
            case System.Web.UI.WebControls.HorizontalAlign.Left:
                shape.Category(Alignment7.Left);
                break;
            case System.Web.UI.WebControls.HorizontalAlign.Center:
                shape.Category(Alignment7.Center);
                break;
            case System.Web.UI.WebControls.HorizontalAlign.Right:
                shape.Category(Alignment7.Right);
                break;
            case System.Web.UI.WebControls.HorizontalAlign.Justify:
                shape.Category(Alignment7.Justify);
                break;
        }
        switch (cell.VerticalAlign)
        {
            case VerticalAlign.Top:
                shape.Kind(Alignment7.Top);
                break;
            case VerticalAlign.Middle:
                shape.Kind(Alignment7.Center);
                break;
            case VerticalAlign.Bottom:
                shape.Kind(Alignment7.Bottom);
                break;
        }
        // HasShadow is called only inside this branch, so the value passed to it is always true.
        if (cell.Wrap)
        {
            shape.HasShadow(cell.Wrap);
        }
        return shape;
    }

    /// <summary>
    /// Converts a Unit to points at 72 points per inch. Pixels scale by Workbook.GetDpi(), so 10px
    /// at 96 dpi gives 7.5. Pica and Percentage both multiply by 12, so 2 gives 24. For
    /// millimetres, 25.4 gives 72. Other unit types, such as Em and Ex, return defaultValue.
    /// </summary>
    private double ConvertToPoints(Unit unit, double defaultValue)
    {
        switch (unit.Type)
        {
            case UnitType.Pixel:
                return unit.Value * 72 / Workbook.GetDpi();
            case UnitType.Point:
                return unit.Value;
            case UnitType.Pica:
            case UnitType.Percentage:
                return unit.Value * 12;
            case UnitType.Inch:
                return unit.Value * 72;
            case UnitType.Mm:
                return unit.Value * 72 / 25.4;
            case UnitType.Cm:
                return unit.Value * 72 / 2.54;
            default:
                return defaultValue;
        }
    }

    /// <summary>
    /// Scans forward for the first cell whose HasFormula() is true and whose GetText() equals text
    /// under ordinal ==. The scan starts just after startCell, or at the very first cell when
    /// startCell is null.
    /// </summary>
    public Cell3 FindControlByValue(string text, Cell3 startCell)
    {
        // With no start cell, index -1 makes the inner loop begin at 0 in block 0. Otherwise
        // Locate overwrites both values, and the start cell itself is skipped.
        int startBlock = 0;
        int startIndex = -1;
        if (startCell != null)
        {
            cellBlocks.Locate(startCell.GetRow(), startCell.GetColumn(), out startBlock, out startIndex);
        }
        for (int blockIndex = startBlock; blockIndex < cellBlocks.Count; blockIndex++)
        {
            Track block = cellBlocks.GetBlock(blockIndex);
            // Only the start block begins after startIndex; every later block is read from index
            // 0.
            for (int index = blockIndex == startBlock ? startIndex + 1 : 0; index < block.Count(); index++)
            {
                Cell3 cell = block.GetItem(index);
                if (cell.HasFormula() && cell.GetText() == text)
                {
                    return cell;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Does a case-insensitive containment search by upper-casing both strings with the current
    /// culture. text must not be null, because ToUpper is called on it. An empty text matches the
    /// first formula cell with non-null text, since IndexOf("") returns 0.
    /// </summary>
    public Cell3 FindControlContaining(string text, Cell3 startCell)
    {
        // The search text is upper-cased once here rather than on every cell.
        text = text.ToUpper();
        int startBlock = 0;
        int startIndex = -1;
        if (startCell != null)
        {
            cellBlocks.Locate(startCell.GetRow(), startCell.GetColumn(), out startBlock, out startIndex);
        }
        for (int blockIndex = startBlock; blockIndex < cellBlocks.Count; blockIndex++)
        {
            Track block = cellBlocks.GetBlock(blockIndex);
            for (int index = blockIndex == startBlock ? startIndex + 1 : 0; index < block.Count(); index++)
            {
                Cell3 cell = block.GetItem(index);
                if (!cell.HasFormula())
                {
                    continue;
                }
                string cellText = cell.GetText();
                // Formula cells whose text is null are skipped instead of throwing.
                if (cellText != null && cellText.ToUpper().IndexOf(text) != -1)
                {
                    return cell;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Considers only cells whose ValueKind is String and compares their display text. If text
    /// contains '?' or '*', TextHelpers.CompareWildcard decides, with 0 meaning a match; otherwise
    /// the test is exact equality.
    /// </summary>
    public Cell3 FindControlByPattern(string text, Cell3 startCell)
    {
        int startBlock = 0;
        int startIndex = -1;
        if (startCell != null)
        {
            cellBlocks.Locate(startCell.GetRow(), startCell.GetColumn(), out startBlock, out startIndex);
        }
        // The check for wildcards runs once, before the scan, so every cell uses the same
        // comparison mode.
        bool hasWildcards = !(text.IndexOfAny(new char[2]
                {
                    '?',
                    '*'
                })
                == -1);
        for (int blockIndex = startBlock; blockIndex < cellBlocks.Count; blockIndex++)
        {
            Track block = cellBlocks.GetBlock(blockIndex);
            for (int index = blockIndex == startBlock ? startIndex + 1 : 0; index < block.Count(); index++)
            {
                Cell3 cell = block.GetItem(index);
                if (cell.ValueKind() != CellKind6.String)
                {
                    continue;
                }
                string displayText = cell.GetDisplayText();
                if (hasWildcards)
                {
                    if (TextHelpers.CompareWildcard(text, displayText, false) == 0)
                    {
                        return cell;
                    }
                }
                else if (cell.GetDisplayText() == text)
                {
                    return cell;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Forward search limited by block channel and cell column. It accepts only String cells whose
    /// display text equals text, and whose GetColumn() lies from range.EndRow to range.EndColumn
    /// inclusive.
    /// </summary>
    public Cell3 FindControlInBounds(string text, Cell3 startCell, CellRange7 range)
    {
        int startBlock = 0;
        int startIndex = -1;
        if (startCell != null)
        {
            cellBlocks.Locate(startCell.GetRow(), startCell.GetColumn(), out startBlock, out startIndex);
        }
        for (int blockIndex = startBlock; blockIndex < cellBlocks.Count; blockIndex++)
        {
            Track block = cellBlocks.GetBlock(blockIndex);
            // Returning here ends the whole search, so no block after the first one whose channel
            // exceeds range.StartColumn is ever examined.
            if (block.channel > range.StartColumn)
            {
                return null;
            }
            // Blocks whose channel is below range.StartRow are passed over, but the scan goes on
            // to later blocks.
            if (block.channel < range.StartRow)
            {
                continue;
            }
            for (int index = blockIndex == startBlock ? startIndex + 1 : 0; index < block.Count(); index++)
            {
                Cell3 cell = block.GetItem(index);
                if (cell.GetColumn() < range.EndRow || cell.GetColumn() > range.EndColumn)
                {
                    continue;
                }
                if (cell.ValueKind() != CellKind6.String)
                {
                    continue;
                }
                if (cell.GetDisplayText() == text)
                {
                    return cell;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// When reverse is false this delegates to FindControlInBounds. When reverse is true the blocks
    /// are walked from last to first, and the two channel tests swap roles. A channel below
    /// range.StartRow now ends the search, while a channel above range.StartColumn only skips that
    /// block.
    /// </summary>
    public Cell3 FindControlInBoundsDirected(string text, Cell3 startCell, CellRange7 range, bool reverse)
    {
        if (!reverse)
        {
            return FindControlInBounds(text, startCell, range);
        }
        // With no start cell, the backward scan starts at the last cell of the last block.
        if (startCell == null)
        {
            for (int blockIndex = cellBlocks.Count - 1; blockIndex >= 0; blockIndex--)
            {
                Track block = cellBlocks.GetBlock(blockIndex);
                if (block.channel < range.StartRow)
                {
                    return null;
                }
                if (block.channel > range.StartColumn)
                {
                    continue;
                }
                for (int index = block.Count() - 1; index >= 0; index--)
                {
                    Cell3 cell = block.GetItem(index);
                    if (cell.GetColumn() < range.EndRow || cell.GetColumn() > range.EndColumn)
                    {
                        continue;
                    }
                    if (cell.ValueKind() != CellKind6.String)
                    {
                        continue;
                    }
                    if (cell.GetDisplayText() == text)
                    {
                        return cell;
                    }
                }
            }
            return null;
        }
        int startBlock = 0;
        int startIndex = -1;
        // From a start cell, the scan begins at startIndex - 1 in its block, so the start cell is
        // excluded. If startIndex is 0, that block contributes nothing and the scan moves on to
        // the previous block's last cell.
        cellBlocks.Locate(startCell.GetRow(), startCell.GetColumn(), out startBlock, out startIndex);
        for (int blockIndex = startBlock; blockIndex >= 0; blockIndex--)
        {
            Track block = cellBlocks.GetBlock(blockIndex);
            if (block.channel < range.StartRow)
            {
                return null;
            }
            if (block.channel > range.StartColumn)
            {
                continue;
            }
            // Only the start block begins before the start cell; earlier blocks are read from
            // their last index downward.
            for (int index = blockIndex == startBlock ? startIndex - 1 : block.Count() - 1; index >= 0; index--)
            {
                Cell3 cell = block.GetItem(index);
                if (cell.GetColumn() < range.EndRow || cell.GetColumn() > range.EndColumn)
                {
                    continue;
                }
                if (cell.ValueKind() != CellKind6.String)
                {
                    continue;
                }
                if (cell.GetDisplayText() == text)
                {
                    return cell;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// When reverse is false this delegates to FindControlByPattern, which honours '?' and '*'. The
    /// backward paths below use exact display-text equality only, so the same pattern can match
    /// different cells depending on direction. Only String cells are compared in both directions.
    /// </summary>
    public Cell3 FindControlByNameDirected(string text, Cell3 startCell, bool reverse)
    {
        if (!reverse)
        {
            return FindControlByPattern(text, startCell);
        }
        // With no start cell, every cell is visited from the last block's last cell back to the
        // first cell.
        if (startCell == null)
        {
            for (int blockIndex = cellBlocks.Count - 1; blockIndex >= 0; blockIndex--)
            {
                Track block = cellBlocks.GetBlock(blockIndex);
                for (int index = block.Count() - 1; index >= 0; index--)
                {
                    Cell3 cell = block.GetItem(index);
                    if (cell.ValueKind() != CellKind6.String)
                    {
                        continue;
                    }
                    if (cell.GetDisplayText() == text)
                    {
                        return cell;
                    }
                }
            }
            return null;
        }
        int startBlock = 0;
        int startIndex = -1;
        // Locate gives the start cell's block and index, and scanning resumes just before it.
        // Because of this, calling the method again with the returned cell steps to the next
        // earlier match.
        cellBlocks.Locate(startCell.GetRow(), startCell.GetColumn(), out startBlock, out startIndex);
        for (int blockIndex = startBlock; blockIndex >= 0; blockIndex--)
        {
            Track block = cellBlocks.GetBlock(blockIndex);
            // As in the bounded reverse search, only the start block is entered at startIndex - 1;
            // earlier blocks start from their final index.
            for (int index = blockIndex == startBlock ? startIndex - 1 : block.Count() - 1; index >= 0; index--)
            {
                Cell3 cell = block.GetItem(index);
                if (cell.ValueKind() != CellKind6.String)
                {
                    continue;
                }
                if (cell.GetDisplayText() == text)
                {
                    return cell;
                }
            }
        }
        return null;
    }
}
