/*
 * Binary reference and element-wise operators for formula nodes: each method evaluates the node's
 * two children, then combines them. EvaluateComparison joins two reference operands into one
 * bounding range, returned as a value grid, a check result or a bare CellAnchor. EvaluateArray
 * applies the operator code held in the node's first payload byte across jagged arrays or between
 * scalars, through CompareOperands. Errors found in an operand are returned before any shape work.
 */
using System;

internal partial class FormulaEvaluator7
{
    private object EvaluateComparison(DocumentNode node, Cell cell)
    {
        DocumentNode leftNode = (DocumentNode)node.Children()[0];
        DocumentNode rightNode = (DocumentNode)node.Children()[1];

        object left = ResolveValue(leftNode, cell);
        if (left is ErrorValue2)
        {
            return left;
        }

        object right = ResolveValue(rightNode, cell);
        if (right is ErrorValue2)
        {
            return right;
        }

        // With no cell, array mode is assumed.
        bool arrayMode = cell == null ? true : cell.IsArray();

        if (left is string)
        {
            if (!(right is string))
            {
                return null;
            }
            // Both strings must parse as cell addresses; otherwise the result is null rather than
            // an error.
            if (!FormulaTokenEncoder.IsValidReference((string)left) || !FormulaTokenEncoder.IsValidReference((string)right))
            {
                return null;
            }

            int firstRow, firstColumn, lastRow, lastColumn;
            FormatDetector.ParseCellAddress((string)left, out firstRow, out firstColumn);
            FormatDetector.ParseCellAddress((string)right, out lastRow, out lastColumn);

            // Orders the corners so the grid always runs from the smaller to the larger row and
            // column, whichever address came first.
            if (firstRow > lastRow)
            {
                int swap = lastRow;
                lastRow = firstRow;
                firstRow = swap;
            }
            if (firstColumn > lastColumn)
            {
                int swap = lastColumn;
                lastColumn = firstColumn;
                firstColumn = swap;
            }

            return BuildValueGridWithFlag(node, cell.Context().Worksheet(), cell, firstRow, lastRow, firstColumn, lastColumn, arrayMode);
        }

        if (!(left is CellAnchor) || !(right is CellAnchor))
        {
            return null;
        }

        CellAnchor start = (CellAnchor)left;
        CellAnchor end = (CellAnchor)right;
        // Ranges on different sheets cannot be joined, so this yields a reference error instead of
        // a range.
        if (start.SheetIndex != end.SheetIndex)
        {
            return ErrorValue2.Reference;
        }

        // The result is the bounding box of both ranges: rows 2–4 with columns 1–3, joined with
        // rows 5–6 and columns 0–2, gives rows 2–6 and columns 0–3.
        int top = Math.Min(start.Range.FirstRow, end.Range.FirstRow);
        int leftColumn = Math.Min(start.Range.FirstColumn, end.Range.FirstColumn);
        int bottom = Math.Max(start.Range.LastRow, end.Range.LastRow);
        int rightColumn = Math.Max(start.Range.LastColumn, end.Range.LastColumn);

        // A nested, unnamed node only checks that the box is well formed: 1 when both spans are
        // non-negative, a value error otherwise.
        if (node.Parent() != null && node.Name() == "")
        {
            if (rightColumn < leftColumn)
            {
                return ErrorValue2.Value;
            }
            if (bottom >= top)
            {
                return 1d;
            }
            return ErrorValue2.Value;
        }

        if (cell != null)
        {
            return BuildValueGridWithFlag(node, Context.Sheets().GetSheet(start.SheetIndex), cell, top, bottom, leftColumn, rightColumn, arrayMode);
        }

        // Without a cell to evaluate against, the joined range itself is returned for the caller
        // to resolve.
        CellAnchor range = default(CellAnchor);
        range.SheetIndex = start.SheetIndex;
        range.Range.FirstRow = top;
        range.Range.FirstColumn = leftColumn;
        range.Range.LastRow = bottom;
        range.Range.LastColumn = rightColumn;
        return range;
    }

    private object EvaluateArray(DocumentNode node, Cell cell)
    {
        DocumentNode leftNode = (DocumentNode)node.Children()[0];
        DocumentNode rightNode = (DocumentNode)node.Children()[1];

        object left;
        // Each operand is evaluated by its kind: references through EvaluateToken, values through
        // DispatchByType, arrays through Evaluate. Any other kind becomes null.
        switch (leftNode.Kind())
        {
            case OperandKind2.Reference:
                left = EvaluateToken(leftNode, cell);
                break;
            case OperandKind2.Value:
                left = DispatchByType(leftNode, cell);
                break;
            case OperandKind2.Array:
                left = Evaluate(leftNode, cell);
                break;
            default:
                left = null;
                break;
        }

        object right;
        switch (rightNode.Kind())
        {
            case OperandKind2.Reference:
                right = EvaluateToken(rightNode, cell);
                break;
            case OperandKind2.Value:
                right = DispatchByType(rightNode, cell);
                break;
            case OperandKind2.Array:
                right = Evaluate(rightNode, cell);
                break;
            default:
                right = null;
                break;
        }

        // The left array is checked first, so when both sides are arrays the result takes the
        // left's shape and the whole right value goes to each comparison.
        if (left is object[][])
        {
            object[][] leftRows = (object[][])left;
            object[][] result = new object[leftRows.Length][];
            // Every result row is as wide as the first left row; cells past a shorter row's end
            // stay null.
            int columnCount = leftRows[0].Length;
            for (int row = 0; row < leftRows.Length; row++)
            {
                object[] leftRow = leftRows[row];
                result[row] = new object[columnCount];
                if (leftRow != null)
                {
                    for (int column = 0; column < leftRow.Length; column++)
                    {
                        object item = leftRow[column];
                        result[row][column] = EvaluateOperand(item, right, node.Payload()[0]);
                    }
                }
                else
                {
                    // A missing left row compares null against the right once and fills the whole
                    // row with that result.
                    object value = EvaluateOperand(null, right, node.Payload()[0]);
                    for (int column = 0; column < columnCount; column++)
                    {
                        result[row][column] = value;
                    }
                }
            }
            return result;
        }

        // Only the right is an array here, so the scalar left is compared with each element and
        // the right's row lengths are kept.
        if (right is object[][])
        {
            object[][] rightRows = (object[][])right;
            object[][] result = new object[rightRows.Length][];
            for (int row = 0; row < rightRows.Length; row++)
            {
                object[] rightRow = rightRows[row];
                result[row] = new object[rightRow.Length];
                for (int column = 0; column < rightRow.Length; column++)
                {
                    object item = rightRow[column];
                    result[row][column] = EvaluateOperand(left, item, node.Payload()[0]);
                }
            }
            return result;
        }

        // In auto-fit sheets, blank or whitespace-only scalar strings count as zero; arrays have
        // already returned above.
        if (cell != null && cell.Context().Worksheet().IsAutoFit())
        {
            if (left != null && left is string && ((string)left).Trim() == "")
            {
                left = 0d;
            }
            if (right != null && right is string && ((string)right).Trim() == "")
            {
                right = 0d;
            }
        }

        bool strict = true;
        // Comparison is relaxed only when the parent node is unnamed.
        if (node.Parent() != null && node.Parent().Name() == "")
        {
            strict = false;
        }

        return CompareOperands(left, right, node.Payload()[0], strict);
    }

    /// <summary>
    /// Element-wise comparisons always run in strict mode, whatever the node's parent.
    /// </summary>
    private object EvaluateOperand(object left, object right, byte operatorCode)
    {
        return CompareOperands(left, right, operatorCode, true);
    }
}
