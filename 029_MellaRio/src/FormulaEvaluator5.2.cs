/*
 * Turns raw values and criteria text into expression operands, orders and matches operands of
 * different kinds, and reads function arguments into typed arrays, vectors and matrices. Criteria
 * text such as ">=5" becomes an operator node through ResolveReference, and IsEqualValue later
 * tests a cell value against that node by placing the value as the node's left child and reducing
 * it. The argument readers share one contract: each reduces its argument slots starting at an
 * offset, returns the first error it meets, and returns null once every slot is filled. Vector and
 * matrix readers require the caller to call Visit on the range before they iterate it with
 * MoveNext, and the Binding bit 4 decides whether empty cells become zero or cause an error. The
 * comparers rank numbers below text and text below booleans, and they treat an empty value as
 * equal to zero, false and "".
 */
using System;
using System.Collections;
using System.Collections.Generic;

internal abstract partial class FormulaEvaluator5
{
    /// <summary>
    /// Picks one element of a range and broadcasts single-row or single-column ranges. An index
    /// past the end maps to 0 when that dimension has size 1 and returns DivisionByZero otherwise.
    /// For example, a 1x3 range with row 5 and column 2 resolves (0,2), while a 2x3 range with row
    /// 2 returns the error. Negative indices are not checked here.
    /// </summary>
    public static Expression SliceValue(ArrayRange range, ParseContext context, ValueKind kind, int row, int column)
    {
        if (range == null)
            return null;
        int rows = range.RowCount;
        int columns = range.ColumnCount;
        if (row >= rows)
        {
            if (rows != 1)
                return ErrorPtg.DivisionByZero;
            row = 0;
        }
        if (column >= columns)
        {
            if (columns != 1)
                return ErrorPtg.DivisionByZero;
            column = 0;
        }
        return range.Resolve(row, column);
    }

    /// <summary>
    /// Parses text with the workbook culture. A date becomes its serial number through
    /// context.DateToNumber, a number becomes a DoubleConstant, and any other parsed type or
    /// unparsable text gives null.
    /// </summary>
    public static DoubleConstant ParseValue(string text, ParseContext context)
    {
        CellSpan span = CellParser.Parse(text, context.Workbook().Culture());
        if (span == null)
            return null;
        CellType2 type = span.Type();
        if (type == CellType2.DateTime)
            return context.DateToNumber((DateTime)span.Value());
        if (type == CellType2.Number)
            return new DoubleConstant((double)span.Value());
        return null;
    }

    /// <summary>
    /// Uses the same parse as ParseValue, but only a date gives a result; numbers and every other
    /// type give null.
    /// </summary>
    public static DoubleConstant ParseValueOrNull(string text, ParseContext context)
    {
        CellSpan span = CellParser.Parse(text, context.Workbook().Culture());
        if (span == null)
            return null;
        if (span.Type() == CellType2.DateTime)
            return context.DateToNumber((DateTime)span.Value());
        return null;
    }

    /// <summary>
    /// Builds the comparison node for a criteria expression. A null criterion gives an equality
    /// node against zero, a non-text criterion gives an equality node against itself, and empty
    /// text gives an equality node against the empty string. Any other text may start with an
    /// operator prefix that picks the node type, and the rest of the text becomes the right child.
    /// </summary>
    public static OperatorNode ResolveReference(Expression criteria, ParseContext context)
    {
        OperatorNode node;
        // Reduction can itself yield null, so the null test below is done after reducing.
        if (criteria != null)
            criteria = criteria.Reduce(context);
        if (criteria == null)
        {
            node = new EqualZeroToken();
            node.SetRightChild(DoubleConstant.Zero2, false);
            return node;
        }
        if (criteria.Kind != SlotKind.Text)
        {
            node = new EqualZeroToken();
            node.SetRightChild(criteria, false);
            return node;
        }
        string text = ((StringValue)criteria).Text();
        if (text.Equals(""))
        {
            node = new EqualZeroToken();
            node.SetRightChild(StringValue.empty, false);
            return node;
        }

        // start marks where the operand text begins once the operator prefix has been consumed.
        int start = 0;
        switch (text[0])
        {
            case '<':
                // A lone "<" takes this branch with start 1, which equals the length, so the node
                // is returned below with no right child.
                if (text.Length <= 1)
                {
                    node = new LessThanZeroToken();
                    start = 1;
                }
                else if (text[1] == '=')
                {
                    node = new LessOrEqualZeroToken();
                    start = 2;
                }
                else if (text[1] == '>')
                {
                    node = new NotEqualZeroToken();
                    start = 2;
                }
                else
                {
                    node = new LessThanZeroToken();
                    start = 1;
                }
                break;
            case '=':
                node = new EqualZeroToken();
                start = 1;
                break;
            case '>':
                // The length test keeps text[1] in range for a lone ">".
                if (text.Length > 1 && text[1] == '=')
                {
                    node = new GreaterOrEqualZeroToken();
                    start = 2;
                }
                else
                {
                    node = new GreaterThanZeroToken();
                    start = 1;
                }
                break;
            // Text with no recognised prefix is compared for equality as a whole, so "abc" keeps
            // start at 0 and becomes the operand "abc".
            default:
                node = new EqualZeroToken();
                break;
        }

        // Text that is only an operator, such as ">=" or "<>", returns a node with no right child;
        // IsEqualValue then sees a null operand and only priority 14 matches.
        if (start >= text.Length)
            return node;

        string operandText = text.Substring(start);
        // The operand is tried in a fixed order: number or date first, then TRUE or FALSE in any
        // case, then an error name, and finally plain text. For "<>abc" the node is NotEqual with
        // start 2, and "abc" ends up as a StringValue.
        Expression operand = ParseValue(operandText, context);
        if (operand == null)
        {
            string upper = operandText.ToUpper();
            if (upper.Equals("TRUE"))
            {
                operand = BoolValue.True;
            }
            else if (upper.Equals("FALSE"))
            {
                operand = BoolValue.False;
            }
            else
            {
                ErrorPtg error = ParseErrorName(operandText);
                if (error.GetErrorCode() != ErrorValue2.None)
                {
                    operand = error;
                }
                else
                {
                    StringValue value = new StringValue(operandText);
                    // Only nodes whose Priority is 11 or 14 have their text operand prepared with
                    // the context.
                    byte token = node.Priority;
                    if (token == 11 || token == 14)
                        value.Prepare(context);
                    operand = value;
                }
            }
        }
        node.SetRightChild(operand, false);
        return node;
    }

    /// <summary>
    /// Writes the cell into a new ParseContext built from the given one; that new context is not
    /// returned to the caller.
    /// </summary>
    public static void PushScope(Cell3 cell, ParseContext context)
    {
        ParseContext scope = new ParseContext(context);
        cell.WriteCell(scope);
    }

    /// <summary>
    /// A null cell gives null. A cell with a formula that CanSave accepts is loaded in a fresh
    /// context derived from the caller's, and any other cell gives its empty value.
    /// </summary>
    public static Expression EvaluateScope(Cell3 cell, ParseContext context)
    {
        if (cell == null)
            return null;
        if (cell.HasFormula() && cell.CanSave(context))
            return cell.LoadCell(new ParseContext(context));
        return cell.CreateEmptyValue(context);
    }

    public static Expression FromDate(DateTime date, ParseContext context)
    {
        return context.DateToNumber(date);
    }

    /// <summary>
    /// Maps a runtime object to an operand. ErrorValue is checked before the type code, a string
    /// that exactly matches an error name such as "#N/A" becomes that error, and an unlisted type
    /// falls back to its ToString text.
    /// </summary>
    public static Expression ConvertObject(object value, ParseContext context)
    {
        if (value == null)
            return null;
        if (value is ErrorValue)
            return FromErrorCode((ErrorValue)value);

        TypeCode code = Type.GetTypeCode(value.GetType());
        if (code == TypeCode.Boolean)
            return (bool)value ? BoolValue.True : BoolValue.False;
        if (code == TypeCode.Int32)
        {
            int number = (int)value;
            // A zero int returns the shared Zero2 instance instead of allocating a new constant;
            // the double case below does the same.
            if (number != 0)
                return new DoubleConstant(number);
            return DoubleConstant.Zero2;
        }
        switch (code)
        {
            case TypeCode.Double:
                double real = (double)value;
                if (real != 0d)
                    return new DoubleConstant(real);
                return DoubleConstant.Zero2;
            case TypeCode.DateTime:
                return FromDate((DateTime)value, context);
            case TypeCode.String:
                ErrorPtg error = ParseErrorName((string)value);
                if (error.GetErrorCode() != ErrorValue2.None)
                    return error;
                return new StringValue((string)value);
            default:
                return new StringValue(value.ToString());
        }
    }

    /// <summary>
    /// Reduces both sides first, so references and names are compared by their values; a side that
    /// reduces to null counts as empty.
    /// </summary>
    public static int CompareValues(Expression left, Expression right, ParseContext context, bool exact)
    {
        if (left != null)
            left = left.Reduce(context);
        if (right != null)
            right = right.Reduce(context);
        return CompareOperands(left, right, exact);
    }

    /// <summary>
    /// Returns a negative, zero or positive result for left against right. Null stands for an empty
    /// value, and the dispatch below runs on the kind of the right side.
    /// </summary>
    public static int CompareOperands(Expression left, Expression right, bool exact)
    {
        if (left == null)
        {
            // CompareWithEmpty measures its argument against empty, so the sign is flipped when
            // empty is on the left. For example, null against 5 gives -CompareWithEmpty(5), which
            // is -1.
            if (right != null)
                return -CompareWithEmpty(right);
            return 0;
        }
        if (right == null)
            return CompareWithEmpty(left);

        switch (right.Kind)
        {
            case SlotKind.Boolean:
                return CompareWithBoolean(left, ((BoolValue)right).Value4());
            case SlotKind.Text:
                switch (left.Kind)
                {
                    case SlotKind.Boolean:
                        return 1;
                    case SlotKind.Text:
                        // In exact mode, texts that IsSameAs reports as equal give 0 before the
                        // case-insensitive string.Compare, which uses the current culture.
                        if (exact && ((StringValue)left).IsSameAs((StringValue)right))
                            return 0;
                        return string.Compare((string)left.Value, (string)right.Value, true);
                    case SlotKind.Number:
                        return -1;
                    default:
                        // Unsupported kinds are traced and ordered as less than the right side.
                        DiagnosticHelper.Trace("Operator is not valid for string and " + left.Kind);
                        return -1;
                }
            case SlotKind.Number:
                return CompareWithNumber(left, ((DoubleConstant)right).Value5());
            default:
                DiagnosticHelper.Trace("Operator is not valid for " + right.Kind);
                return -1;
        }
    }

    /// <summary>
    /// Returns how value compares to number. Booleans and text rank above every number.
    /// </summary>
    private static int CompareWithNumber(Expression value, double number)
    {
        SlotKind kind = value.Kind;
        switch (kind)
        {
            case SlotKind.Boolean:
            case SlotKind.Text:
                return 1;
            case SlotKind.Number:
                double current = ((DoubleConstant)value).Value5();
                // Approximate equality is tested first, so numbers that differ only by rounding
                // count as equal before the strict comparisons run.
                if (NumericZalnenor.ApproxEquals(current, number))
                    return 0;
                if (current > number)
                    return 1;
                if (current < number)
                    return -1;
                // This is reached only when neither the greater nor the less test holds, for
                // example when one side is NaN.
                return 0;
            default:
                DiagnosticHelper.Trace("Operator is not valid for number and " + value.Kind);
                return -1;
        }
    }

    /// <summary>
    /// Returns how value compares to flag. Text and numbers rank below booleans, and false ranks
    /// below true, so value false against flag true gives -1.
    /// </summary>
    private static int CompareWithBoolean(Expression value, bool flag)
    {
        switch (value.Kind)
        {
            case SlotKind.Boolean:
                if (flag == ((BoolValue)value).Value4())
                    return 0;
                return flag ? -1 : 1;
            case SlotKind.Text:
            case SlotKind.Number:
                return -1;
            default:
                DiagnosticHelper.Trace("Operator is not valid for boolean and " + value.Kind);
                return -1;
        }
    }

    /// <summary>
    /// Compares a value against an empty cell. True gives 1 and false gives 0, empty text gives 0
    /// and other text gives 1, and numbers give their sign, so an empty cell equals zero, false and
    /// "".
    /// </summary>
    private static int CompareWithEmpty(Expression value)
    {
        switch (value.Kind)
        {
            case SlotKind.Boolean:
                return ((BoolValue)value).Value4() ? 1 : 0;
            case SlotKind.Text:
                string text = (string)value.Value;
                return text.Equals("") ? 0 : 1;
            case SlotKind.Number:
                double number = ((DoubleConstant)value).Value5();
                if (number < 0d)
                    return -1;
                if (number > 0d)
                    return 1;
                return 0;
            default:
                DiagnosticHelper.Trace("Operator is not valid for unknown and " + value.Kind);
                return 1;
        }
    }

    /// <summary>
    /// Tests a value against a criteria node from ResolveReference. Both the node's operand and the
    /// value are reduced first. Mismatched kinds usually match only under priority 14, and the
    /// remaining cases are decided by reducing the node itself.
    /// </summary>
    public static bool IsEqualValue(Expression value, OperatorNode criteria, ParseContext context)
    {
        Expression operand = criteria.RightChild();
        if (operand != null)
            operand = operand.Reduce(context);
        if (value != null)
            value = value.Reduce(context);
        // An empty value is decided by MatchesEmpty, which never calls the operator.
        if (value == null)
            return MatchesEmpty(operand, criteria.Priority);
        if (operand == null)
            return criteria.Priority == 14;

        switch (value.Kind)
        {
            // An error value matches only another error, compared by code under priority 11 or 14;
            // any other priority fails.
            case SlotKind.Error:
                if (operand.Kind != SlotKind.Error)
                    return criteria.Priority == 14;
                if (criteria.Priority == 11)
                    return ((ErrorPtg)operand).GetErrorCode() == ((ErrorPtg)value).GetErrorCode();
                if (criteria.Priority == 14)
                    return ((ErrorPtg)operand).GetErrorCode() != ((ErrorPtg)value).GetErrorCode();
                return false;
            case SlotKind.Boolean:
                switch (operand.Kind)
                {
                    case SlotKind.Boolean:
                        break;
                    case SlotKind.Text:
                        // A boolean compared with a text operand is turned into the text "TRUE" or
                        // "FALSE", so it then passes the kind check below and is reduced as text.
                        value = new StringValue(((BoolValue)value).Value4() ? "TRUE" : "FALSE");
                        break;
                    default:
                        return criteria.Priority == 14;
                }
                break;
            case SlotKind.Text:
                switch (operand.Kind)
                {
                    case SlotKind.Text:
                        byte token = criteria.Priority;
                        // Text against text under priority 11 or 14 uses IsSameAs directly; other
                        // priorities fall through to the operator.
                        if (token == 11)
                            return ((StringValue)operand).IsSameAs((StringValue)value);
                        if (token == 14)
                            return !((StringValue)operand).IsSameAs((StringValue)value);
                        break;
                    case SlotKind.Number:
                        // Text against a number is converted only under priority 11. For example,
                        // value "5" with criteria "=5" parses to 5, and ApproxEquals returns true.
                        if (criteria.Priority != 11)
                            return criteria.Priority == 14;
                        DoubleConstant number = ParseValue(((StringValue)value).Text(), context);
                        if (number == null)
                            return false;
                        return NumericZalnenor.ApproxEquals(number.Value5(), ((DoubleConstant)operand).Value5());
                    default:
                        return criteria.Priority == 14;
                }
                break;
        }

        if (value.Kind != operand.Kind)
            return criteria.Priority == 14;
        // The value is stored as the left child of the node that was passed in, so the same node
        // is overwritten on each call. Any result that is not a boolean counts as no match.
        criteria.SetLeftChild(value, false);
        Expression result = criteria.Reduce(context);
        if (result.Kind != SlotKind.Boolean)
            return false;
        return ((BoolValue)result).Value4();
    }

    /// <summary>
    /// Under priority 11 an empty value matches a null operand or empty text. Under priority 14 it
    /// matches any operand except null or empty text. Every other priority never matches an empty
    /// value.
    /// </summary>
    private static bool MatchesEmpty(Expression value, byte token)
    {
        if (token == 11)
        {
            if (value == null)
                return true;
            if (value.Kind != SlotKind.Text)
                return false;
            return "".Equals(((StringValue)value).Text());
        }
        if (token == 14)
        {
            if (value == null)
                return false;
            if (value.Kind != SlotKind.Text)
                return true;
            return !"".Equals(((StringValue)value).Text());
        }
        return false;
    }

    /// <summary>
    /// These three methods each test one bit of the Binding value cast to a byte. Bit 4 is the one
    /// the readers below use to let empty arguments count as zero.
    /// </summary>
    public static bool HasFlagOne(Binding binding)
    {
        return ((byte)binding & 1) != 0;
    }

    public static bool HasFlagTwo(Binding binding)
    {
        return ((byte)binding & 2) != 0;
    }

    public static bool HasFlagFour(Binding binding)
    {
        return ((byte)binding & 4) != 0;
    }

    /// <summary>
    /// Fills every slot of values from args starting at offset, so args needs at least offset +
    /// values.Length entries. An empty argument becomes 0 only when Binding bit 4 is set and gives
    /// NotAvailable otherwise. An error argument is returned as is, a failed ToNumber conversion
    /// gives NotAvailable, and null means every slot was filled.
    /// </summary>
    public static ErrorPtg ReadDoubles(Expression[] args, ParseContext context, int offset, double[] values, Binding binding)
    {
        for (int i = 0; i < values.Length; i++)
        {
            Expression item = args[i + offset];
            if (item != null)
                item = item.Reduce(context);
            if (item == null)
            {
                if (!HasFlagFour(binding))
                    return ErrorPtg.NotAvailable;
                values[i] = 0d;
                continue;
            }
            if (item.Kind == SlotKind.Error)
                return (ErrorPtg)item;
            DoubleConstant number = item.ToNumber(context, binding);
            if (number == null)
                return ErrorPtg.NotAvailable;
            values[i] = number.Value5();
        }
        return null;
    }

    /// <summary>
    /// Works like ReadDoubles, except that an empty argument always becomes false whatever the
    /// binding.
    /// </summary>
    public static ErrorPtg ReadBooleans(Expression[] args, ParseContext context, int offset, bool[] values)
    {
        for (int i = 0; i < values.Length; i++)
        {
            Expression item = args[i + offset];
            if (item != null)
                item = item.Reduce(context);
            if (item == null)
            {
                values[i] = false;
                continue;
            }
            if (item.Kind == SlotKind.Error)
                return (ErrorPtg)item;
            BoolValue flag = item.ToBoolean(context);
            if (flag == null)
                return ErrorPtg.NotAvailable;
            values[i] = flag.Value4();
        }
        return null;
    }

    /// <summary>
    /// Works like ReadDoubles, except that an empty argument always becomes "" and text is obtained
    /// through Lookup.
    /// </summary>
    public static ErrorPtg ReadStrings(Expression[] args, ParseContext context, int offset, string[] values)
    {
        for (int i = 0; i < values.Length; i++)
        {
            Expression item = args[i + offset];
            if (item != null)
                item = item.Reduce(context);
            if (item == null)
            {
                values[i] = "";
                continue;
            }
            if (item.Kind == SlotKind.Error)
                return (ErrorPtg)item;
            StringValue text = item.Lookup(context);
            if (text == null)
                return ErrorPtg.NotAvailable;
            values[i] = text.Text();
        }
        return null;
    }

    /// <summary>
    /// An empty argument becomes the date for serial 0 only when Binding bit 4 is set, and gives
    /// DivisionByZero otherwise.
    /// </summary>
    public static ErrorPtg ReadDates(Expression[] args, ParseContext context, int offset, DateTime[] values, Binding binding)
    {
        for (int i = 0; i < values.Length; i++)
        {
            Expression item = args[i + offset];
            if (item != null)
                item = item.Reduce(context);
            if (item == null)
            {
                if (!HasFlagFour(binding))
                    return ErrorPtg.DivisionByZero;
                values[i] = context.NumberToDate(0d);
                continue;
            }
            if (item.Kind == SlotKind.Error)
                return (ErrorPtg)item;
            // The number conversion here sets all three Binding bits instead of using the caller's
            // binding, and a serial that IsValidDate rejects gives NameError.
            DoubleConstant number = item.ToNumber(context, Binding.One | Binding.Two | Binding.Four);
            if (number == null)
                return ErrorPtg.NotAvailable;
            if (!context.IsValidDate(number.Value5()))
                return ErrorPtg.NameError;
            values[i] = context.NumberToDate(number.Value5());
        }
        return null;
    }

    /// <summary>
    /// Reads complex numbers, where text is parsed and numbers become a real part with a zero
    /// imaginary part. The first text value fixes the imaginary unit, and any later text with a
    /// different unit gives NameError. An empty argument, any other kind, and any exception thrown
    /// while parsing also give NameError.
    /// </summary>
    public static ErrorPtg ReadKeyedValues(Expression[] args, ParseContext context, int offset, ComplexNumber[] values)
    {
        string unit = null;
        for (int i = 0; i < values.Length; i++)
        {
            Expression item = args[i + offset];
            if (item != null)
                item = item.Reduce(context);
            if (item == null)
                return ErrorPtg.NameError;
            switch (item.Kind)
            {
                case SlotKind.Error:
                    return (ErrorPtg)item;
                case SlotKind.Text:
                    try
                    {
                        values[i] = new ComplexNumber(((StringValue)item).Text());
                        if (unit == null)
                            unit = values[i].ImaginaryUnit();
                        if (!unit.Equals(values[i].ImaginaryUnit()))
                            return ErrorPtg.NameError;
                    }
                    catch
                    {
                        return ErrorPtg.NameError;
                    }
                    break;
                case SlotKind.Number:
                    values[i] = new ComplexNumber(((DoubleConstant)item).Value5(), 0d);
                    break;
                default:
                    return ErrorPtg.NameError;
            }
        }
        return null;
    }

    /// <summary>
    /// Arguments are not reduced before the null check. An empty argument fails with FromInt(count)
    /// when count is positive and otherwise leaves its slot untouched.
    /// </summary>
    public static ErrorPtg ReadObjects(Expression[] args, ParseContext context, int offset, ArrayRange[] values, ValueKind kind, int count)
    {
        for (int i = 0; i < values.Length; i++)
        {
            Expression item = args[i + offset];
            if (item == null)
            {
                if (count > 0)
                    return FromInt(count);
                continue;
            }
            if (item.Kind == SlotKind.Error)
                return (ErrorPtg)item;
            values[i] = item.ToRange(context, kind);
            // A range of Kind 0 carries its error at position (0,0), and that error is returned.
            if (values[i].Kind == 0)
                return (ErrorPtg)values[i].Resolve(0, 0);
        }
        return null;
    }

    /// <summary>
    /// Converts each argument into a one-dimensional array of doubles sized to its range, with
    /// every slot prefilled with fillValue when fill is set.
    /// </summary>
    public static ErrorPtg ReadDoubleMatrix(Expression[] args, ParseContext context, int offset, double[][] values, Binding binding, int count, bool fill, double fillValue)
    {
        for (int i = 0; i < values.Length; i++)
        {
            Expression item = args[i + offset];
            if (item == null)
            {
                if (count > 0)
                    return FromInt(count);
                continue;
            }
            if (item.Kind == SlotKind.Error)
                return (ErrorPtg)item;
            ArrayRange range = item.ToRange(context, ValueKind.Number);
            if (range.Kind == 0)
                return (ErrorPtg)range.Resolve(0, 0);
            double[] line = new double[range.Size];
            if (fill)
            {
                for (int j = 0; j < line.Length; j++)
                    line[j] = fillValue;
            }
            // Visit must come before ReadVector, because ReadVector only advances the range with
            // MoveNext.
            range.Visit();
            item = ReadVector(range, line, context, binding, count, fill);
            if (item.Kind == SlotKind.Error)
                return (ErrorPtg)item;
            // When count is 0 the row is trimmed to the number of slots that ReadVector filled.
            // For example, a five-cell range that yields three numbers without fill becomes a
            // three-element array.
            if (count == 0)
            {
                int length = (int)((DoubleConstant)item).Value5();
                if (length < line.Length)
                {
                    double[] trimmed = new double[length];
                    Array.Copy(line, 0, trimmed, 0, length);
                    line = trimmed;
                }
            }
            values[i] = line;
        }
        return null;
    }

    /// <summary>
    /// Converts each argument into a rows-by-columns matrix. Cells are prefilled with fillValue
    /// only when count is not positive, because with a positive count ReadMatrix writes every cell
    /// with a value, writes zero, or fails.
    /// </summary>
    public static ErrorPtg ReadDoubleCube(Expression[] args, ParseContext context, int offset, double[][][] values, Binding binding, int count, double fillValue)
    {
        for (int i = 0; i < values.Length; i++)
        {
            Expression item = args[i + offset];
            if (item == null)
            {
                if (count > 0)
                    return FromInt(count);
                continue;
            }
            if (item.Kind == SlotKind.Error)
                return (ErrorPtg)item;
            ArrayRange range = item.ToRange(context, ValueKind.Number);
            if (range.Kind == 0)
                return (ErrorPtg)range.Resolve(0, 0);
            double[][] matrix = new double[range.RowCount][];
            int columns = range.ColumnCount;
            for (int row = 0; row < matrix.Length; row++)
            {
                matrix[row] = new double[columns];
                if (count > 0)
                    continue;
                for (int column = 0; column < columns; column++)
                    matrix[row][column] = fillValue;
            }
            range.Visit();
            ErrorPtg error = ReadMatrix(range, matrix, context, binding, count);
            if (error != null)
                return error;
            values[i] = matrix;
        }
        return null;
    }

    /// <summary>
    /// Reads a range into values and returns a DoubleConstant holding the number of slots used, or
    /// an error expression. A positive count is strict: an empty cell (unless Binding bit 4 is set)
    /// or a failed number conversion fails with FromInt(count). Count 0 returns cell errors and
    /// packs the values that are read together. A negative count also skips cell errors. When fill
    /// is set, a skipped cell still uses up its slot, so prefilled values stay in position.
    /// </summary>
    public static Expression ReadVector(ArrayRange range, double[] values, ParseContext context, Binding binding, int count, bool fill)
    {
        int index = 0;
        bool allowEmpty = HasFlagFour(binding);
        while (range.MoveNext())
        {
            Expression item = range.Current.Reduce(context);
            if (item == null)
            {
                // For example, with cells [1, empty, 3], count 0, no bit 4 and no fill, the result
                // is values[0]=1 and values[1]=3 and the method returns 2. With fill set, 3 lands
                // in values[2] and the method returns 3.
                if (allowEmpty)
                    values[index++] = 0d;
                else if (count > 0)
                    return FromInt(count);
                else if (fill)
                    index++;
            }
            else if (item.Kind == SlotKind.Error)
            {
                if (count >= 0)
                    return item;
                if (fill)
                    index++;
            }
            else
            {
                DoubleConstant number = item.ToNumber(context, binding);
                if (number != null)
                    values[index++] = number.Value5();
                else if (count > 0)
                    return FromInt(count);
                else if (fill)
                    index++;
            }
        }
        // Slots left at the end are handled by count. A count of 0 or less reports the full length
        // only with fill set. A positive count fails without bit 4 and pads with zeros when bit 4
        // is set.
        if (index < values.Length)
        {
            if (count <= 0)
            {
                if (fill)
                    index = values.Length;
            }
            else if (!allowEmpty)
            {
                return FromInt(count);
            }
            else
            {
                while (index < values.Length)
                {
                    values[index] = 0d;
                    index++;
                }
            }
        }
        return new DoubleConstant(index);
    }

    /// <summary>
    /// Stores each cell at its CurrentRow and CurrentColumn. When count is positive it tracks the
    /// next expected position in row and column, and any cells the range skipped are zeroed when
    /// Binding bit 4 is set or cause FromInt(count) otherwise.
    /// </summary>
    public static ErrorPtg ReadMatrix(ArrayRange range, double[][] values, ParseContext context, Binding binding, int count)
    {
        int row = 0;
        int column = 0;
        bool allowEmpty = HasFlagFour(binding);
        while (range.MoveNext())
        {
            int currentRow = range.CurrentRow;
            int currentColumn = range.CurrentColumn;
            if (count > 0)
            {
                // A jump to a later row zeroes the rest of the current row, every row in between,
                // and the columns before the new position in the new row.
                if (currentRow != row)
                {
                    if (!allowEmpty)
                        return FromInt(count);
                    double[] line = values[row];
                    for (; column < line.Length; column++)
                        line[column] = 0d;
                    for (row++; row < currentRow; row++)
                    {
                        line = values[row];
                        for (column = 0; column < line.Length; column++)
                            line[column] = 0d;
                    }
                    column = 0;
                    if (currentColumn > 0)
                    {
                        line = values[currentRow];
                        for (; column < currentColumn; column++)
                            line[column] = 0d;
                    }
                }
                else if (currentColumn > column)
                {
                    if (!allowEmpty)
                        return FromInt(count);
                    double[] line = values[currentRow];
                    for (; column < currentColumn; column++)
                        line[column] = 0d;
                }
            }

            // An empty cell does not advance the expected position. With a positive count and bit
            // 4, the gap fill for the next cell therefore writes zero over it again.
            Expression item = range.Current.Reduce(context);
            if (item == null)
            {
                if (allowEmpty)
                    values[currentRow][currentColumn] = 0d;
                else if (count > 0)
                    return FromInt(count);
                continue;
            }
            if (item.Kind == SlotKind.Error)
            {
                // Cell errors are returned when count is 0 or more and skipped when count is
                // negative.
                if (count >= 0)
                    return (ErrorPtg)item;
                continue;
            }
            DoubleConstant number = item.ToNumber(context, binding);
            if (number != null)
                values[currentRow][currentColumn] = number.Value5();
            else if (count > 0)
                return FromInt(count);
            // The expected position moves past the current cell and wraps to the next row at the
            // width of row 0.
            column = currentColumn + 1;
            if (column == values[0].Length)
            {
                row++;
                column = 0;
            }
        }

        // Cells after the last one visited are zeroed, or cause FromInt(count) without bit 4, only
        // when count is positive. For example, in a 2x2 matrix whose range yields only (0,0),
        // (0,1) and (1,0), bit 4 sets [1][1] to 0.
        if (count <= 0 || row >= values.Length)
            return null;
        if (!allowEmpty)
            return FromInt(count);
        double[] rest = values[row];
        for (; column < rest.Length; column++)
            rest[column] = 0d;
        for (row++; row < values.Length; row++)
        {
            rest = values[row];
            for (column = 0; column < rest.Length; column++)
                rest[column] = 0d;
        }
        return null;
    }

    /// <summary>
    /// Follows the same placement, gap and trailing rules as ReadMatrix but stores DoubleConstant
    /// operands, writing the shared Zero2 wherever ReadMatrix writes 0.
    /// </summary>
    public static ErrorPtg ReadOperandMatrix(ArrayRange range, Expression[][] values, ParseContext context, Binding binding, int count)
    {
        int row = 0;
        int column = 0;
        bool allowEmpty = HasFlagFour(binding);
        while (range.MoveNext())
        {
            int currentRow = range.CurrentRow;
            int currentColumn = range.CurrentColumn;
            if (count > 0)
            {
                if (currentRow != row)
                {
                    if (!allowEmpty)
                        return FromInt(count);
                    Expression[] line = values[row];
                    for (; column < line.Length; column++)
                        line[column] = DoubleConstant.Zero2;
                    for (row++; row < currentRow; row++)
                    {
                        line = values[row];
                        for (column = 0; column < line.Length; column++)
                            line[column] = DoubleConstant.Zero2;
                    }
                    column = 0;
                    if (currentColumn > 0)
                    {
                        line = values[currentRow];
                        for (; column < currentColumn; column++)
                            line[column] = DoubleConstant.Zero2;
                    }
                }
                else if (currentColumn > column)
                {
                    if (!allowEmpty)
                        return FromInt(count);
                    Expression[] line = values[currentRow];
                    for (; column < currentColumn; column++)
                        line[column] = DoubleConstant.Zero2;
                }
            }

            Expression item = range.Current.Reduce(context);
            if (item == null)
            {
                if (allowEmpty)
                    values[currentRow][currentColumn] = DoubleConstant.Zero2;
                else if (count > 0)
                    return FromInt(count);
                continue;
            }
            if (item.Kind == SlotKind.Error)
            {
                if (count >= 0)
                    return (ErrorPtg)item;
                continue;
            }
            DoubleConstant number = item.ToNumber(context, binding);
            if (number != null)
                values[currentRow][currentColumn] = number;
            else if (count > 0)
                return FromInt(count);
            column = currentColumn + 1;
            if (column == values[0].Length)
            {
                row++;
                column = 0;
            }
        }

        if (count <= 0 || row >= values.Length)
            return null;
        if (!allowEmpty)
            return FromInt(count);
        Expression[] rest = values[row];
        for (; column < rest.Length; column++)
            rest[column] = DoubleConstant.Zero2;
        for (row++; row < values.Length; row++)
        {
            rest = values[row];
            for (column = 0; column < rest.Length; column++)
                rest[column] = DoubleConstant.Zero2;
        }
        return null;
    }

    /// <summary>
    /// Any value that is not a number after reduction, including null before or after reducing,
    /// gives NotAvailable.
    /// </summary>
    public static Expression UnwrapValue(Expression value, ParseContext context)
    {
        if (value == null)
            return ErrorPtg.NotAvailable;
        value = value.Reduce(context);
        if (value == null)
            return ErrorPtg.NotAvailable;
        if (value.Kind != SlotKind.Number)
            return ErrorPtg.NotAvailable;
        return value;
    }

    /// <summary>
    /// Follows names and references until an array or an error is reached; if ResolveChain gives
    /// null, the result is NumberError.
    /// </summary>
    public static Expression ResolveFinal(Expression value, ParseContext context)
    {
        value = ResolveChain(value, context);
        if (value != null)
            return value;
        return ErrorPtg.NumberError;
    }

    /// <summary>
    /// Names, references and areas are followed only while ReferenceStatus is 0. Simplify returning
    /// the same instance stops the chain, which prevents endless recursion. Because ResolveFinal
    /// never returns null, a failure deeper in the chain arrives here already converted to
    /// NumberError.
    /// </summary>
    private static Expression ResolveChain(Expression value, ParseContext context)
    {
        if (value == null)
            return null;
        SlotKind kind = value.Kind;
        if (kind == SlotKind.Error)
            return value;
        switch (kind)
        {
            case SlotKind.Name:
            case SlotKind.Reference:
            case SlotKind.Area:
                if (value.ReferenceStatus(context) != 0)
                    return null;
                Expression next = value.Simplify(context);
                if (ReferenceEquals(next, value))
                    return null;
                return ResolveFinal(next, context);
            case SlotKind.Array:
                return value;
            default:
                return null;
        }
    }

    /// <summary>
    /// Wraps each double in a new DoubleConstant, including zeros, and keeps the length of every
    /// jagged row.
    /// </summary>
    public static Expression[][] WrapMatrix(double[][] values)
    {
        Expression[][] result = new Expression[values.Length][];
        for (int i = 0; i < values.Length; i++)
        {
            double[] row = values[i];
            Expression[] cells = new Expression[row.Length];
            result[i] = cells;
            for (int j = 0; j < row.Length; j++)
                cells[j] = new DoubleConstant(row[j]);
        }
        return result;
    }

    /// <summary>
    /// A null array and an empty array count as equal to each other. Otherwise the lengths must
    /// match, and elements are compared with IsSame, where a null slot equals only another null
    /// slot.
    /// </summary>
    public static bool ArraysEqual(Expression[] left, Expression[] right)
    {
        if (left == null || left.Length < 1)
            return right == null || right.Length <= 0;
        if (right == null || right.Length < 1)
            return false;
        if (left.Length != right.Length)
            return false;
        for (int i = 0; i < left.Length; i++)
        {
            if (left[i] != null)
            {
                if (!left[i].IsSame(right[i]))
                    return false;
            }
            else if (right[i] != null)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// NaN and infinities become NameError, and every other double becomes a constant.
    /// </summary>
    public static Expression FromDouble(double value)
    {
        if (double.IsNaN(value) || double.IsInfinity(value))
            return ErrorPtg.NameError;
        return new DoubleConstant(value);
    }

    /// <summary>
    /// Flattens nested nodes of Priority 16 from left to right into one array, so a tree shaped
    /// ((a,b),c) gives [a,b,c]. Null leaves are kept as null entries.
    /// </summary>
    public static Expression[] FlattenOperands(NameToken node)
    {
        ArrayList list = new ArrayList();
        CollectOperands(list, node.LeftChild());
        CollectOperands(list, node.RightChild());
        Expression[] result = new Expression[list.Count];
        for (int i = 0; i < result.Length; i++)
            result[i] = (Expression)list[i];
        return result;
    }

    public static void CollectOperands(ArrayList list, Expression node)
    {
        if (node != null && node.Priority() == 16)
        {
            NameToken pair = (NameToken)node;
            CollectOperands(list, pair.LeftChild());
            CollectOperands(list, pair.RightChild());
            return;
        }
        list.Add(node);
    }

    /// <summary>
    /// Returns true for reference, area and array kinds and false for every other kind; value must
    /// not be null.
    /// </summary>
    public static bool IsErrorValue(Expression value)
    {
        switch (value.Kind)
        {
            case SlotKind.Reference:
            case SlotKind.Area:
            case SlotKind.Array:
                return true;
            default:
                return false;
        }
    }

    internal static ErrorPtg FromErrorCode(ErrorValue2 code)
    {
        return new ErrorPtg(code);
    }

    /// <summary>
    /// The int is cast to a byte before ErrorConverter.FromCode, so only its low eight bits are
    /// used.
    /// </summary>
    internal static ErrorPtg FromInt(int code)
    {
        return new ErrorPtg(ErrorConverter.FromCode((byte)code));
    }

    /// <summary>
    /// Maps error text to its shared ErrorPtg. Empty text, text not starting with '#', and names
    /// missing from the table give NoError. The lookup uses the dictionary's default comparer, so
    /// it is exact and case-sensitive.
    /// </summary>
    internal static ErrorPtg ParseErrorName(string text)
    {
        if (text.Length == 0)
            return ErrorPtg.NoError;
        if (text[0] != '#')
            return ErrorPtg.NoError;
        // The name table is built on first use and kept in FunctionTable.ErrorNames for later
        // calls.
        if (FunctionTable.ErrorNames == null)
        {
            FunctionTable.ErrorNames = new Dictionary<string, int>(7)
            {
                { "#NULL!", 0 },
                { "#DIV/0!", 1 },
                { "#VALUE!", 2 },
                { "#REF!", 3 },
                { "#NAME?", 4 },
                { "#NUM!", 5 },
                { "#N/A", 6 }
            };
        }
        int index;
        if (!FunctionTable.ErrorNames.TryGetValue(text, out index))
            return ErrorPtg.NoError;
        // Each table index selects the matching shared ErrorPtg instance, so equal names always
        // return the same object.
        switch (index)
        {
            case 0:
                return ErrorPtg.NullError;
            case 1:
                return ErrorPtg.DivisionByZero;
            case 2:
                return ErrorPtg.ValueError;
            case 3:
                return ErrorPtg.ReferenceError;
            case 4:
                return ErrorPtg.NameError;
            case 5:
                return ErrorPtg.NumberError;
            case 6:
                return ErrorPtg.NotAvailable;
            default:
                return ErrorPtg.NoError;
        }
    }

    protected FormulaEvaluator5()
    {
    }
}
