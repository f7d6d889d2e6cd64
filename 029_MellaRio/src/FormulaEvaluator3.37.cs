/*
 * Evaluates a parsed formula tree for a cell by recursive descent and returns a scalar, an
 * ErrorValue, null or a jagged object[][] array. Evaluate first checks whether the cell's stored
 * data points to a different owning cell; if so it may evaluate that owner, spread its result with
 * FillArrayRange and return this cell's resolved value. Otherwise it dispatches on node kind, and
 * operator nodes are further dispatched on their first token byte to specialised evaluators that
 * call back into the same dispatch for their children. SetState installs the active flag and calc
 * state, and Reset clears the per-run collections, cache and position.
 */
using System;
using System.Collections;

/// <summary>
/// evaluates the parsed formula tree of a cell
/// </summary>
internal partial class FormulaEvaluator3
{
    #region fields

    internal DeliveryMode Mode;

    internal bool IsEnabled;

    private bool IsActive;

    /// <summary>
    /// Created empty in the constructor and emptied by Reset, so it is never null after
    /// construction.
    /// </summary>
    private ArrayList Pending;

    private Hashtable Lookup;

    private int[] Indexes;

    /// <summary>
    /// Set by SetState and set back to null by Reset.
    /// </summary>
    private CalcState Context;

    private int Position;

    /// <summary>
    /// the workbook the formulas belong to
    /// </summary>
    internal Workbook3 Context2;

    private bool IsDirty;

    /// <summary>
    /// Never created here, so it may be null; Reset clears it only when present.
    /// </summary>
    private Hashtable Cache;

    /// <summary>
    /// Taken from the book model once at construction; Reset does not refresh it.
    /// </summary>
    private int Version;

    private ArrayList Entries = new ArrayList();
    #endregion
    //-----------------------------
    #region constructors
    /// <summary>
    /// constructor
    /// </summary>
    /// <param name="workbook"></param>
    internal FormulaEvaluator3(Workbook3 workbook)
    {
        Context2 = workbook;
        Pending = new ArrayList();
        Lookup = new Hashtable();
        // Requires a non-null workbook whose BookModel is available; otherwise construction fails
        // here.
        Version = workbook.BookModel().GetVersion();
    }
    #endregion


    #region methord
    /// <summary>
    /// set the active flag and the calc state
    /// </summary>
    /// <param name="active"></param>
    /// <param name="state"></param>
    internal void SetState(bool active, CalcState state)
    {
        IsActive = active;
        Context = state;
    }

    /// <summary>
    /// clear the hash and list
    /// </summary>
    internal void Reset()
    {
        Pending.Clear();
        Lookup.Clear();
        Context = null;
        if (Cache != null)
        {
            Cache.Clear();
        }
        Position = 0;
        Indexes = null;
    }

    /// <summary>
    /// main method,for eval a formula node
    /// </summary>
    /// <param name="node">formula node</param>
    /// <param name="cell">coresponding cell</param>
    /// <returns></returns>
    internal object Evaluate(FormulaNode2 node, Cell3 cell)
    {
        object value = null;
        // With a null cell the owner check is skipped and only the node itself is evaluated.
        bool isFormula = cell != null && cell.IsFormula();
        if (isFormula)
        {
            byte[] data = cell.GetData();
            // Bytes 3–4 of the cell data are read as the owner row in platform byte order, and
            // byte 5 as the owner column.
            ushort row = BitConverter.ToUInt16(data, 3);
            byte column = data[5];
            // A mismatch with the cell's own position means another cell's formula covers this
            // one, so that owner decides the result.
            if (row != cell.GetRow() || column != cell.GetColumn())
            {
                Cell3 owner = cell.Workbook2().GetCell((int)row, (int)column, false);
                // Weight 0 parses and evaluates the owner. If parsing yields null, control breaks
                // out and this cell's own node is evaluated. Weight 1 yields Circular, weight 2
                // reads the already-stored value, and any other weight falls through to normal
                // evaluation.
                switch (owner.Weight())
                {
                    case 0:
                        FormulaNode2 ownerNode = Context2.GetFormulaSupport().GetCodec().ParseCellFormula(owner);
                        if (ownerNode != null)
                        {
                            value = Evaluate(ownerNode, owner);
                            FormulaCodec.FillArrayRange(value, owner);
                            // The owner's result has just been written across its range by
                            // FillArrayRange, so this cell returns its own slot rather than the
                            // whole value.
                            return cell.Resolve();
                        }
                        break;
                    case 1:
                        return ErrorValue.Circular;
                    case 2:
                        return cell.Resolve();
                }
            }
        }
        // Checked only after the owner test, so a covered cell with no node of its own can still
        // return the owner's value.
        if (node == null)
        {
            return null;
        }
        // Value and Function nodes share EvaluateValue; Missing and any unlisted kind leave the
        // result null.
        switch (node.GetKind())
        {
            case NodeKind.Reference:
                value = EvaluateReference(node, cell);
                break;
            case NodeKind.Operator:
                value = EvaluateOperand(node, cell);
                break;
            case NodeKind.Value:
            case NodeKind.Function:
                value = EvaluateValue(node, cell);
                break;
            case NodeKind.Missing:
                break;
        }
        return value;
    }

    /// <summary>
    /// eval an operator node by its token
    /// </summary>
    /// <param name="node"></param>
    /// <param name="cell"></param>
    /// <returns></returns>
    private object EvaluateOperand(FormulaNode2 node, Cell3 cell)
    {
        // Only the first token byte selects the handler; any other tokens on the node are ignored
        // here.
        byte token = node.GetTokens()[0];
        switch (token)
        {
            case 3:
            case 18:
                return EvaluateOperator(node, cell);
            case 4:
            case 19:
                return Evaluate2(node, cell);
            case 5:
                return EvaluateProduct(node, cell);
            case 6:
                return EvaluateOperation(node, cell);
            case 7:
                return EvaluateBinaryOperands(node, cell);
            case 8:
                return EvaluateConcatenation(node, cell);
            case 9:
            case 10:
            case 11:
            case 12:
            case 13:
            case 14:
                return EvaluateSequence(node, cell);
            case 15:
                return EvaluateIntersection(node, cell);
            case 16:
                return EvaluatePair(node, cell);
            case 17:
                return EvaluateRange(node, cell);
            case 20:
                return EvaluateNumeric(node, cell);
            case 21:
                // Token 21 evaluates its single child through the full Evaluate path and returns
                // that result unchanged.
                FormulaNode2 inner = (FormulaNode2)node.GetChildren()[0];
                return Evaluate(inner, cell);
            case 22:
            case 23:
            case 24:
            case 25:
            case 26:
            case 27:
            case 28:
            case 29:
            case 30:
            case 31:
            case 32:
            case 33:
            case 34:
            case 35:
                // Tokens 22 through 35 produce null without looking at any children.
                return null;
            case 36:
                return EvaluateReference(node, cell);
        }
        // Tokens 68 and 100, like 36, are handed to reference evaluation. Any token not matched
        // returns null.
        if (token == 68 || token == 100)
        {
            return EvaluateReference(node, cell);
        }
        return null;
    }

    /// <summary>
    /// eval the percent operator
    /// </summary>
    /// <param name="node"></param>
    /// <param name="cell"></param>
    /// <returns></returns>
    private object EvaluateNumeric(FormulaNode2 node, Cell3 cell)
    {
        FormulaNode2 operand = (FormulaNode2)node.GetChildren()[0];
        object value;
        // The child is dispatched directly by kind rather than through Evaluate, so the
        // covering-cell check is not repeated. Kinds other than Reference, Operator and Value give
        // null.
        switch (operand.GetKind())
        {
            case NodeKind.Reference:
                value = EvaluateReference(operand, cell);
                break;
            case NodeKind.Operator:
                value = EvaluateOperand(operand, cell);
                break;
            case NodeKind.Value:
                value = EvaluateValue(operand, cell);
                break;
            default:
                value = null;
                break;
        }
        if (value is ErrorValue)
        {
            return value;
        }
        // Converts the operand using the workbook's 1904 date setting; only a double result can be
        // divided.
        value = CellValueHelpers.FormatCellText(value, Context2.BookModel().IsDate1904());
        if (value == null)
        {
            // An empty operand counts as zero, so the result is 0d rather than an error.
            return 0d;
        }
        if (Type.GetTypeCode(value.GetType()) == TypeCode.Double)
        {
            // For example, an operand converting to 50d gives 0.5.
            return (double)value / 100d;
        }
        return ErrorValue.Value;
    }

    /// <summary>
    /// eval the union of two references
    /// </summary>
    /// <param name="node"></param>
    /// <param name="cell"></param>
    /// <returns></returns>
    private object EvaluatePair(FormulaNode2 node, Cell3 cell)
    {
        FormulaNode2 left = (FormulaNode2)node.GetChildren()[0];
        FormulaNode2 right = (FormulaNode2)node.GetChildren()[1];
        // The left side is evaluated first; an error there returns at once and the right side is
        // never evaluated.
        object leftValue = Evaluate(left, cell);
        if (leftValue is ErrorValue)
        {
            return leftValue;
        }
        object rightValue = Evaluate(right, cell);
        if (rightValue is ErrorValue)
        {
            return rightValue;
        }
        ArrayList values = new ArrayList();
        // Both sides are flattened into one list, so a 2-element left and a 3-element right
        // produce a single row of 5 values.
        CellValueHelpers.CollectFlatValues(values, leftValue);
        CellValueHelpers.CollectFlatValues(values, rightValue);
        object[][] result = new object[1][];
        result[0] = new object[values.Count];
        for (int i = 0; i < values.Count; i++)
        {
            result[0][i] = values[i];
        }
        return result;
    }

    /// <summary>
    /// eval a comparison,for single values or arrays
    /// </summary>
    /// <param name="node"></param>
    /// <param name="cell"></param>
    /// <returns></returns>
    private object EvaluateSequence(FormulaNode2 node, Cell3 cell)
    {
        FormulaNode2 left = (FormulaNode2)node.GetChildren()[0];
        FormulaNode2 right = (FormulaNode2)node.GetChildren()[1];
        object leftValue;
        // Same direct kind dispatch as EvaluateNumeric; each operand is evaluated once, before any
        // array check.
        switch (left.GetKind())
        {
            case NodeKind.Reference:
                leftValue = EvaluateReference(left, cell);
                break;
            case NodeKind.Operator:
                leftValue = EvaluateOperand(left, cell);
                break;
            case NodeKind.Value:
                leftValue = EvaluateValue(left, cell);
                break;
            default:
                leftValue = null;
                break;
        }
        object rightValue;
        switch (right.GetKind())
        {
            case NodeKind.Reference:
                rightValue = EvaluateReference(right, cell);
                break;
            case NodeKind.Operator:
                rightValue = EvaluateOperand(right, cell);
                break;
            case NodeKind.Value:
                rightValue = EvaluateValue(right, cell);
                break;
            default:
                rightValue = null;
                break;
        }
        byte token = node.GetTokens()[0];
        // A left array takes precedence: each element is compared against the whole right value,
        // even if the right value is also an array.
        if (leftValue is Array)
        {
            object[][] rows = (object[][])leftValue;
            object[][] result = new object[rows.Length][];
            // The output width is taken from the first row and applied to every row, including
            // rows that are null.
            int width = rows[0].Length;
            for (int l = 0; l < rows.Length; l++)
            {
                object[] items = rows[l];
                result[l] = new object[width];
                if (items != null)
                {
                    for (int s = 0; s < items.Length; s++)
                    {
                        result[l][s] = EvaluateCriteria(items[s], rightValue, token);
                    }
                }
                else
                {
                    // A null row is filled with the result of comparing null against the right
                    // value, computed once and repeated across the width.
                    object empty = EvaluateCriteria((object)null, rightValue, token);
                    for (int r = 0; r < width; r++)
                    {
                        result[l][r] = empty;
                    }
                }
            }
            return result;
        }
        if (rightValue is Array)
        {
            // Accessed through Array.GetValue, so each output row is sized to its own source row.
            // For example, 5 compared with {1,2;3,4} yields a 2x2 array of EvaluateCriteria(5,
            // item, token).
            Array rows = (Array)rightValue;
            object[][] result = new object[rows.Length][];
            for (int y = 0; y < rows.Length; y++)
            {
                Array items = (Array)rows.GetValue(y);
                result[y] = new object[items.Length];
                for (int x = 0; x < items.Length; x++)
                {
                    result[y][x] = EvaluateCriteria(leftValue, items.GetValue(x), token);
                }
            }
            return result;
        }
        // The empty-text rule applies only when both operands are scalars and a cell is available
        // to supply calc options.
        if (cell != null && cell.Workbook2().GetCalcOptions().EmptyTextAsZero())
        {
            // A whitespace-only string becomes 0d, so with this option on, "  " compared with 0
            // compares 0d with 0.
            if (leftValue != null && leftValue is string && ((string)leftValue).Trim() == "")
            {
                leftValue = 0d;
            }
            if (rightValue != null && rightValue is string && ((string)rightValue).Trim() == "")
            {
                rightValue = 0d;
            }
        }
        // The same token that selected this method is passed through, so EvaluateCriteria applies
        // the specific comparison.
        return EvaluateCriteria(leftValue, rightValue, token);
    }
    #endregion
}
