using System;
using System.Collections;
using System.Collections.Generic;

internal abstract class CellValueEvaluator
{
    public static Operand GetAreaValue(AreaTag area, ParseContext context, ValueKind2 kind, int row, int column)
    {
        if (area == null)
        {
            return null;
        }
        int rowCount = area.Width();
        int columnCount = area.Length();
        if (row >= rowCount)
        {
            if (rowCount != 1)
            {
                return ErrorValue.tlz;
            }
            row = 0;
        }
        if (column >= columnCount)
        {
            if (columnCount != 1)
            {
                return ErrorValue.tlz;
            }
            column = 0;
        }
        return area.FindItem(row, column);
    }

    public static NumberConstant ParseNumber(string text, ParseContext context)
    {
        Annotation cell = RecordParser3.ResolveEntry(text, context.Options.GetWorkbook().Document());
        if (cell == null)
        {
            return null;
        }
        ValueKind8 kind = cell.GetKind();
        if (kind == ValueKind8.DateTime)
        {
            return context.CreateDateValue((DateTime)cell.GetValue());
        }
        if (kind == ValueKind8.Number)
        {
            return new NumberConstant((double)cell.GetValue());
        }
        return null;
    }

    public static NumberConstant ParseDate(string text, ParseContext context)
    {
        Annotation cell = RecordParser3.ResolveEntry(text, context.Options.GetWorkbook().Document());
        if (cell == null)
        {
            return null;
        }
        ValueKind8 kind = cell.GetKind();
        if (kind == ValueKind8.DateTime)
        {
            return context.CreateDateValue((DateTime)cell.GetValue());
        }
        return null;
    }

    public static ExpressionBase CreateCriteria(Operand criteria, ParseContext context)
    {
        int stringKey = 10;
        if (criteria != null)
        {
            criteria = criteria.Evaluate(context);
        }
        if (criteria == null)
        {
            ExpressionBase blankCheck = new ZeroCheck();
            blankCheck.SetRight(NumberConstant.Zero);
            return blankCheck;
        }
        if (criteria.GetNodeKind() != NodeKind5.Text)
        {
            ExpressionBase valueCheck = new ZeroCheck();
            valueCheck.SetRight(criteria);
            return valueCheck;
        }
        string text = ((TextValue)criteria).GetText();
        if (text.Equals(""))
        {
            ExpressionBase emptyCheck = new ZeroCheck();
            emptyCheck.SetRight(TextValue.Empty);
            return emptyCheck;
        }

        ExpressionBase check;
        int start = 0;
        switch (text[0])
        {
            case '<':
                if (text.Length > 1 && text[1] == '=')
                {
                    check = new NonPositiveCheck();
                    start = 2;
                }
                else if (text.Length > 1 && text[1] == '>')
                {
                    check = new NonZeroCheck();
                    start = 2;
                }
                else
                {
                    check = new NegativeValueToken();
                    start = 1;
                }
                break;
            case '=':
                check = new ZeroCheck();
                start = 1;
                break;
            case '>':
                if (text.Length > 1 && text[1] == '=')
                {
                    check = new NonNegativeCheck();
                    start = 2;
                }
                else
                {
                    check = new PositiveCheck();
                    start = 1;
                }
                break;
            default:
                check = new ZeroCheck();
                break;
        }

        if (start >= text.Length)
        {
            return check;
        }

        string operandText = text.Substring(start);
        Operand operand = ParseNumber(operandText, context);
        if (operand == null)
        {
            string upperText = operandText.ToUpper();
            if (upperText.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey)))
            {
                operand = BoolValue.True;
            }
            else if (upperText.Equals(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey)))
            {
                operand = BoolValue.False;
            }
            else
            {
                ErrorValue error = GetErrorValue(operandText);
                if (error.GetCode() != ErrorValue3.None)
                {
                    operand = error;
                }
                else
                {
                    TextValue pattern = new TextValue(operandText);
                    byte code = check.GetTokenCode();
                    if (code == 11 || code == 14)
                    {
                        pattern.CompilePattern(context);
                    }
                    operand = pattern;
                }
            }
        }
        check.SetRight(operand);
        return check;
    }

#if MELLARIO_UNSETTLED_CELLRECALC // EvaluationContext2 holds none of the recalculation members these use (llk, llq, lln, llg; llv is its HasFormula, cf. ReferenceFormula.EvaluateCell, out); nothing calls either method
    public static void PrepareContext(EvaluationContext2 evaluation, ParseContext context)
    {
        ParseContext copy = new ParseContext(context);
        evaluation.llk(copy);
    }

    public static Operand Evaluate(EvaluationContext2 evaluation, ParseContext context)
    {
        if (evaluation == null)
        {
            return null;
        }
        if (evaluation.llv() && evaluation.llq(context))
        {
            return evaluation.lln(new ParseContext(context));
        }
        return evaluation.llg(context);
    }
#endif

    public static Operand FromDateTime(DateTime value, ParseContext context)
    {
        return context.CreateDateValue(value);
    }

    public static Operand FromObject(object value, ParseContext context)
    {
        if (value == null)
        {
            return null;
        }
        if (value is ErrorValue3)
        {
            return CreateError((ErrorValue3)value);
        }
        TypeCode typeCode = Type.GetTypeCode(value.GetType());
        switch (typeCode)
        {
            case TypeCode.Boolean:
                if ((bool)value)
                {
                    return BoolValue.True;
                }
                return BoolValue.False;
            case TypeCode.Int32:
            {
                int number = (int)value;
                if (number != 0)
                {
                    return new NumberConstant(number);
                }
                return NumberConstant.Zero;
            }
            case TypeCode.Double:
            {
                double number = (double)value;
                if (number != 0d)
                {
                    return new NumberConstant(number);
                }
                return NumberConstant.Zero;
            }
            case TypeCode.DateTime:
                return FromDateTime((DateTime)value, context);
            case TypeCode.String:
            {
                ErrorValue error = GetErrorValue((string)value);
                if (error.GetCode() != ErrorValue3.None)
                {
                    return error;
                }
                return new TextValue((string)value);
            }
            default:
                return new TextValue(value.ToString());
        }
    }

    public static int Compare(Operand first, Operand second, ParseContext context, bool usePattern)
    {
        if (first != null)
        {
            first = first.Evaluate(context);
        }
        if (second != null)
        {
            second = second.Evaluate(context);
        }
        return Compare(first, second, usePattern);
    }

    public static int Compare(Operand first, Operand second, bool usePattern)
    {
        int stringKey = 10;
        if (first == null)
        {
            if (second != null)
            {
                return -CompareToEmpty(second);
            }
            return 0;
        }
        if (second == null)
        {
            return CompareToEmpty(first);
        }
        switch (second.GetNodeKind())
        {
            case NodeKind5.Boolean:
                return CompareToBoolean(first, ((BoolValue)second).GetFlag());
            case NodeKind5.Text:
                switch (first.GetNodeKind())
                {
                    case NodeKind5.Boolean:
                        return 1;
                    case NodeKind5.Text:
                        if (usePattern && ((TextValue)first).IsEqualText((TextValue)second))
                        {
                            return 0;
                        }
                        return string.Compare((string)first.GetValue(), (string)second.GetValue(), true);
                    case NodeKind5.Number:
                        return -1;
                    default:
                        ErrorLog.LogMessage(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey) + first.GetNodeKind());
                        return -1;
                }
            case NodeKind5.Number:
                return CompareToNumber(first, ((NumberConstant)second).GetNumber());
            default:
                ErrorLog.LogMessage(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey) + second.GetNodeKind());
                return -1;
        }
    }

    private static int CompareToNumber(Operand operand, double value)
    {
        int stringKey = 16;
        switch (operand.GetNodeKind())
        {
            case NodeKind5.Boolean:
            case NodeKind5.Text:
                return 1;
            case NodeKind5.Number:
            {
                double number = ((NumberConstant)operand).GetNumber();
                if (ApproximateMath.AreApproximatelyEqual(number, value))
                {
                    return 0;
                }
                if (number > value)
                {
                    return 1;
                }
                if (number < value)
                {
                    return -1;
                }
                return 0;
            }
            default:
                ErrorLog.LogMessage(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey) + operand.GetNodeKind());
                return -1;
        }
    }

    private static int CompareToBoolean(Operand operand, bool value)
    {
        int stringKey = 16;
        switch (operand.GetNodeKind())
        {
            case NodeKind5.Boolean:
                if (value == ((BoolValue)operand).GetFlag())
                {
                    return 0;
                }
                if (!value)
                {
                    return 1;
                }
                return -1;
            case NodeKind5.Text:
            case NodeKind5.Number:
                return -1;
            default:
                ErrorLog.LogMessage(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey) + operand.GetNodeKind());
                return -1;
        }
    }

    private static int CompareToEmpty(Operand operand)
    {
        int stringKey = 12;
        switch (operand.GetNodeKind())
        {
            case NodeKind5.Boolean:
                if (((BoolValue)operand).GetFlag())
                {
                    return 1;
                }
                return 0;
            case NodeKind5.Text:
            {
                string text = (string)operand.GetValue();
                if (text.Equals(""))
                {
                    return 0;
                }
                return 1;
            }
            case NodeKind5.Number:
            {
                double number = ((NumberConstant)operand).GetNumber();
                if (number < 0d)
                {
                    return -1;
                }
                if (number > 0d)
                {
                    return 1;
                }
                return 0;
            }
            default:
                ErrorLog.LogMessage(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey) + operand.GetNodeKind());
                return 1;
        }
    }

    public static bool MatchesCriteria(Operand value, ExpressionBase criteria, ParseContext context)
    {
        int stringKey = 18;
        Operand target = criteria.GetRight();
        if (target != null)
        {
            target = target.Evaluate(context);
        }
        if (value != null)
        {
            value = value.Evaluate(context);
        }
        byte code = criteria.GetTokenCode();
        if (value == null)
        {
            return MatchesEmpty(target, code);
        }
        if (target == null)
        {
            return code == 14;
        }

        switch (value.GetNodeKind())
        {
            case NodeKind5.Error:
                if (target.GetNodeKind() != NodeKind5.Error)
                {
                    return code == 14;
                }
                if (code == 11)
                {
                    return ((ErrorValue)target).GetCode() == ((ErrorValue)value).GetCode();
                }
                if (code == 14)
                {
                    return ((ErrorValue)target).GetCode() != ((ErrorValue)value).GetCode();
                }
                return false;
            case NodeKind5.Boolean:
                switch (target.GetNodeKind())
                {
                    case NodeKind5.Boolean:
                        break;
                    case NodeKind5.Text:
                    {
                        string text;
                        if (((BoolValue)value).GetFlag())
                        {
                            text = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey);
                        }
                        else
                        {
                            text = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey);
                        }
                        value = new TextValue(text);
                        break;
                    }
                    default:
                        return code == 14;
                }
                break;
            case NodeKind5.Text:
                switch (target.GetNodeKind())
                {
                    case NodeKind5.Text:
                        if (code == 11)
                        {
                            return ((TextValue)target).IsEqualText((TextValue)value);
                        }
                        if (code == 14)
                        {
                            return !((TextValue)target).IsEqualText((TextValue)value);
                        }
                        break;
                    case NodeKind5.Number:
                    {
                        if (code != 11)
                        {
                            return code == 14;
                        }
                        NumberConstant number = ParseNumber(((TextValue)value).GetText(), context);
                        if (number == null)
                        {
                            return false;
                        }
                        return ApproximateMath.AreApproximatelyEqual(number.GetNumber(), ((NumberConstant)target).GetNumber());
                    }
                    default:
                        return code == 14;
                }
                break;
        }

        if (value.GetNodeKind() != target.GetNodeKind())
        {
            return code == 14;
        }
        criteria.SetLeft(value, false);
        Operand result = criteria.Evaluate(context);
        if (result.GetNodeKind() != NodeKind5.Boolean)
        {
            return false;
        }
        return ((BoolValue)result).GetFlag();
    }

    private static bool MatchesEmpty(Operand target, byte code)
    {
        if (code == 11)
        {
            if (target == null)
            {
                return true;
            }
            if (target.GetNodeKind() != NodeKind5.Text)
            {
                return false;
            }
            return "".Equals(((TextValue)target).GetText());
        }
        if (code == 14)
        {
            if (target == null)
            {
                return false;
            }
            if (target.GetNodeKind() != NodeKind5.Text)
            {
                return true;
            }
            return !"".Equals(((TextValue)target).GetText());
        }
        return false;
    }

    public static bool ConvertsText(ArrayFlags flags)
    {
        return (flags & ArrayFlags.ConvertText) != 0;
    }

    public static bool ConvertsBoolean(ArrayFlags flags)
    {
        return (flags & ArrayFlags.ConvertBoolean) != 0;
    }

    public static bool TreatsEmptyAsZero(ArrayFlags flags)
    {
        return (flags & ArrayFlags.EmptyAsZero) != 0;
    }

    public static ErrorValue ReadNumbers(Operand[] operands, ParseContext context, int offset, double[] values, ArrayFlags flags)
    {
        for (int i = 0; i < values.Length; i++)
        {
            Operand operand = operands[i + offset];
            if (operand != null)
            {
                operand = operand.Evaluate(context);
            }
            if (operand == null)
            {
                if (!TreatsEmptyAsZero(flags))
                {
                    return ErrorValue.tme;
                }
                values[i] = 0d;
                continue;
            }
            if (operand.GetNodeKind() == NodeKind5.Error)
            {
                return (ErrorValue)operand;
            }
            NumberConstant number = operand.ToNumber(context, flags);
            if (number == null)
            {
                return ErrorValue.tme;
            }
            values[i] = number.GetNumber();
        }
        return null;
    }

    public static ErrorValue ReadBooleans(Operand[] operands, ParseContext context, int offset, bool[] values)
    {
        for (int i = 0; i < values.Length; i++)
        {
            Operand operand = operands[i + offset];
            if (operand != null)
            {
                operand = operand.Evaluate(context);
            }
            if (operand == null)
            {
                values[i] = false;
                continue;
            }
            if (operand.GetNodeKind() == NodeKind5.Error)
            {
                return (ErrorValue)operand;
            }
            BoolValue flag = operand.ToBoolean(context);
            if (flag == null)
            {
                return ErrorValue.tme;
            }
            values[i] = flag.GetFlag();
        }
        return null;
    }

    public static ErrorValue ReadTexts(Operand[] operands, ParseContext context, int offset, string[] values)
    {
        for (int i = 0; i < values.Length; i++)
        {
            Operand operand = operands[i + offset];
            if (operand != null)
            {
                operand = operand.Evaluate(context);
            }
            if (operand == null)
            {
                values[i] = "";
                continue;
            }
            if (operand.GetNodeKind() == NodeKind5.Error)
            {
                return (ErrorValue)operand;
            }
            TextValue text = operand.ToText(context);
            if (text == null)
            {
                return ErrorValue.tme;
            }
            values[i] = text.GetText();
        }
        return null;
    }

    public static ErrorValue ReadDates(Operand[] operands, ParseContext context, int offset, DateTime[] values, ArrayFlags flags)
    {
        for (int i = 0; i < values.Length; i++)
        {
            Operand operand = operands[i + offset];
            if (operand != null)
            {
                operand = operand.Evaluate(context);
            }
            if (operand == null)
            {
                if (!TreatsEmptyAsZero(flags))
                {
                    return ErrorValue.tlz;
                }
                values[i] = context.FromSerialNumber(0d);
                continue;
            }
            if (operand.GetNodeKind() == NodeKind5.Error)
            {
                return (ErrorValue)operand;
            }
            NumberConstant number = operand.ToNumber(context, ArrayFlags.ConvertText | ArrayFlags.ConvertBoolean | ArrayFlags.EmptyAsZero);
            if (number == null)
            {
                return ErrorValue.tme;
            }
            if (!context.IsValidDate(number.GetNumber()))
            {
                return ErrorValue.tly;
            }
            values[i] = context.FromSerialNumber(number.GetNumber());
        }
        return null;
    }

    public static ErrorValue ReadComplexNumbers(Operand[] operands, ParseContext context, int offset, ComplexNumber[] values)
    {
        string suffix = null;
        for (int i = 0; i < values.Length; i++)
        {
            Operand operand = operands[i + offset];
            if (operand != null)
            {
                operand = operand.Evaluate(context);
            }
            if (operand == null)
            {
                return ErrorValue.tly;
            }
            switch (operand.GetNodeKind())
            {
                case NodeKind5.Error:
                    return (ErrorValue)operand;
                case NodeKind5.Text:
                    try
                    {
                        values[i] = new ComplexNumber(((TextValue)operand).GetText());
                        if (suffix == null)
                        {
                            suffix = values[i].Units;
                        }
                        if (!suffix.Equals(values[i].Units))
                        {
                            return ErrorValue.tly;
                        }
                    }
                    catch
                    {
                        return ErrorValue.tly;
                    }
                    break;
                case NodeKind5.Number:
                    values[i] = new ComplexNumber(((NumberConstant)operand).GetNumber(), 0d);
                    break;
                default:
                    return ErrorValue.tly;
            }
        }
        return null;
    }

    public static ErrorValue ReadAreas(Operand[] operands, ParseContext context, int offset, AreaTag[] areas, ValueKind2 kind, int errorCode)
    {
        for (int i = 0; i < areas.Length; i++)
        {
            Operand operand = operands[i + offset];
            if (operand == null)
            {
                if (errorCode > 0)
                {
                    return CreateError(errorCode);
                }
                continue;
            }
            if (operand.GetNodeKind() == NodeKind5.Error)
            {
                return (ErrorValue)operand;
            }
            areas[i] = operand.ToArea(context, kind);
            if (areas[i].Kind() == 0)
            {
                return (ErrorValue)areas[i].FindItem(0, 0);
            }
        }
        return null;
    }

    public static ErrorValue ReadNumberLists(Operand[] operands, ParseContext context, int offset, double[][] lists, ArrayFlags flags, int errorCode, bool keepPositions, double fillValue)
    {
        for (int i = 0; i < lists.Length; i++)
        {
            Operand operand = operands[i + offset];
            if (operand == null)
            {
                if (errorCode > 0)
                {
                    return CreateError(errorCode);
                }
                continue;
            }
            if (operand.GetNodeKind() == NodeKind5.Error)
            {
                return (ErrorValue)operand;
            }
            AreaTag area = operand.ToArea(context, ValueKind2.Number);
            if (area.Kind() == 0)
            {
                return (ErrorValue)area.FindItem(0, 0);
            }
            double[] values = new double[area.Count()];
            if (keepPositions)
            {
                for (int j = 0; j < values.Length; j++)
                {
                    values[j] = fillValue;
                }
            }
            area.Reset();
            Operand result = CollectNumbers(area, values, context, flags, errorCode, keepPositions);
            if (result.GetNodeKind() == NodeKind5.Error)
            {
                return (ErrorValue)result;
            }
            if (errorCode == 0)
            {
                int count = (int)((NumberConstant)result).GetNumber();
                if (count < values.Length)
                {
                    double[] trimmed = new double[count];
                    Array.Copy(values, 0, trimmed, 0, count);
                    values = trimmed;
                }
            }
            lists[i] = values;
        }
        return null;
    }

    public static ErrorValue ReadNumberTables(Operand[] operands, ParseContext context, int offset, double[][][] tables, ArrayFlags flags, int errorCode, double fillValue)
    {
        for (int i = 0; i < tables.Length; i++)
        {
            Operand operand = operands[i + offset];
            if (operand == null)
            {
                if (errorCode > 0)
                {
                    return CreateError(errorCode);
                }
                continue;
            }
            if (operand.GetNodeKind() == NodeKind5.Error)
            {
                return (ErrorValue)operand;
            }
            AreaTag area = operand.ToArea(context, ValueKind2.Number);
            if (area.Kind() == 0)
            {
                return (ErrorValue)area.FindItem(0, 0);
            }
            double[][] table = new double[area.Width()][];
            int columnCount = area.Length();
            for (int row = 0; row < table.Length; row++)
            {
                table[row] = new double[columnCount];
                if (errorCode <= 0)
                {
                    for (int column = 0; column < columnCount; column++)
                    {
                        table[row][column] = fillValue;
                    }
                }
            }
            area.Reset();
            ErrorValue error = CollectNumberTable(area, table, context, flags, errorCode);
            if (error != null)
            {
                return error;
            }
            tables[i] = table;
        }
        return null;
    }

    public static Operand CollectNumbers(AreaTag area, double[] values, ParseContext context, ArrayFlags flags, int errorCode, bool keepPositions)
    {
        int count = 0;
        bool emptyAsZero = TreatsEmptyAsZero(flags);
        while (area.MoveNext())
        {
            Operand cell = area.Current().Evaluate(context);
            if (cell == null)
            {
                if (emptyAsZero)
                {
                    values[count++] = 0d;
                    continue;
                }
                if (errorCode > 0)
                {
                    return CreateError(errorCode);
                }
                if (keepPositions)
                {
                    count++;
                }
                continue;
            }
            if (cell.GetNodeKind() == NodeKind5.Error)
            {
                if (errorCode >= 0)
                {
                    return cell;
                }
                if (keepPositions)
                {
                    count++;
                }
                continue;
            }
            NumberConstant number = cell.ToNumber(context, flags);
            if (number != null)
            {
                values[count++] = number.GetNumber();
                continue;
            }
            if (errorCode > 0)
            {
                return CreateError(errorCode);
            }
            if (keepPositions)
            {
                count++;
            }
        }
        if (count < values.Length)
        {
            if (errorCode > 0)
            {
                if (!emptyAsZero)
                {
                    return CreateError(errorCode);
                }
                while (count < values.Length)
                {
                    values[count] = 0d;
                    count++;
                }
            }
            else if (keepPositions)
            {
                count = values.Length;
            }
        }
        return new NumberConstant(count);
    }

    public static ErrorValue CollectNumberTable(AreaTag area, double[][] table, ParseContext context, ArrayFlags flags, int errorCode)
    {
        int row = 0;
        int column = 0;
        bool emptyAsZero = TreatsEmptyAsZero(flags);
        while (area.MoveNext())
        {
            int cellRow = area.BaseOffset();
            int cellColumn = area.CurrentOffset();
            if (errorCode > 0)
            {
                if (cellRow != row)
                {
                    if (!emptyAsZero)
                    {
                        return CreateError(errorCode);
                    }
                    double[] line = table[row];
                    while (column < line.Length)
                    {
                        line[column] = 0d;
                        column++;
                    }
                    row++;
                    while (row < cellRow)
                    {
                        line = table[row];
                        for (column = 0; column < line.Length; column++)
                        {
                            line[column] = 0d;
                        }
                        row++;
                    }
                    column = 0;
                    if (cellColumn > 0)
                    {
                        line = table[cellRow];
                        while (column < cellColumn)
                        {
                            line[column] = 0d;
                            column++;
                        }
                    }
                }
                else if (cellColumn > column)
                {
                    if (!emptyAsZero)
                    {
                        return CreateError(errorCode);
                    }
                    double[] line = table[cellRow];
                    while (column < cellColumn)
                    {
                        line[column] = 0d;
                        column++;
                    }
                }
            }

            Operand cell = area.Current().Evaluate(context);
            if (cell == null)
            {
                if (emptyAsZero)
                {
                    table[cellRow][cellColumn] = 0d;
                    continue;
                }
                if (errorCode > 0)
                {
                    return CreateError(errorCode);
                }
                continue;
            }
            if (cell.GetNodeKind() == NodeKind5.Error)
            {
                if (errorCode >= 0)
                {
                    return (ErrorValue)cell;
                }
                continue;
            }
            NumberConstant number = cell.ToNumber(context, flags);
            if (number != null)
            {
                table[cellRow][cellColumn] = number.GetNumber();
            }
            else if (errorCode > 0)
            {
                return CreateError(errorCode);
            }
            column = cellColumn + 1;
            if (column == table[0].Length)
            {
                row++;
                column = 0;
            }
        }

        if (errorCode <= 0 || row >= table.Length)
        {
            return null;
        }
        if (!emptyAsZero)
        {
            return CreateError(errorCode);
        }
        double[] rest = table[row];
        while (column < rest.Length)
        {
            rest[column] = 0d;
            column++;
        }
        row++;
        while (row < table.Length)
        {
            rest = table[row];
            for (column = 0; column < rest.Length; column++)
            {
                rest[column] = 0d;
            }
            row++;
        }
        return null;
    }

    public static ErrorValue CollectOperandTable(AreaTag area, Operand[][] table, ParseContext context, ArrayFlags flags, int errorCode)
    {
        int row = 0;
        int column = 0;
        bool emptyAsZero = TreatsEmptyAsZero(flags);
        while (area.MoveNext())
        {
            int cellRow = area.BaseOffset();
            int cellColumn = area.CurrentOffset();
            if (errorCode > 0)
            {
                if (cellRow != row)
                {
                    if (!emptyAsZero)
                    {
                        return CreateError(errorCode);
                    }
                    Operand[] line = table[row];
                    while (column < line.Length)
                    {
                        line[column] = NumberConstant.Zero;
                        column++;
                    }
                    row++;
                    while (row < cellRow)
                    {
                        line = table[row];
                        for (column = 0; column < line.Length; column++)
                        {
                            line[column] = NumberConstant.Zero;
                        }
                        row++;
                    }
                    column = 0;
                    if (cellColumn > 0)
                    {
                        line = table[cellRow];
                        while (column < cellColumn)
                        {
                            line[column] = NumberConstant.Zero;
                            column++;
                        }
                    }
                }
                else if (cellColumn > column)
                {
                    if (!emptyAsZero)
                    {
                        return CreateError(errorCode);
                    }
                    Operand[] line = table[cellRow];
                    while (column < cellColumn)
                    {
                        line[column] = NumberConstant.Zero;
                        column++;
                    }
                }
            }

            Operand cell = area.Current().Evaluate(context);
            if (cell == null)
            {
                if (emptyAsZero)
                {
                    table[cellRow][cellColumn] = NumberConstant.Zero;
                    continue;
                }
                if (errorCode > 0)
                {
                    return CreateError(errorCode);
                }
                continue;
            }
            if (cell.GetNodeKind() == NodeKind5.Error)
            {
                if (errorCode >= 0)
                {
                    return (ErrorValue)cell;
                }
                continue;
            }
            NumberConstant number = cell.ToNumber(context, flags);
            if (number != null)
            {
                table[cellRow][cellColumn] = number;
            }
            else if (errorCode > 0)
            {
                return CreateError(errorCode);
            }
            column = cellColumn + 1;
            if (column == table[0].Length)
            {
                row++;
                column = 0;
            }
        }

        if (errorCode <= 0 || row >= table.Length)
        {
            return null;
        }
        if (!emptyAsZero)
        {
            return CreateError(errorCode);
        }
        Operand[] rest = table[row];
        while (column < rest.Length)
        {
            rest[column] = NumberConstant.Zero;
            column++;
        }
        row++;
        while (row < table.Length)
        {
            rest = table[row];
            for (column = 0; column < rest.Length; column++)
            {
                rest[column] = NumberConstant.Zero;
            }
            row++;
        }
        return null;
    }

    public static Operand RequireNumber(Operand operand, ParseContext context)
    {
        if (operand == null)
        {
            return ErrorValue.tme;
        }
        operand = operand.Evaluate(context);
        if (operand == null)
        {
            return ErrorValue.tme;
        }
        if (operand.GetNodeKind() != NodeKind5.Number)
        {
            return ErrorValue.tme;
        }
        return operand;
    }

    public static Operand DereferenceOrError(Operand operand, ParseContext context)
    {
        operand = Dereference(operand, context);
        if (operand != null)
        {
            return operand;
        }
        return ErrorValue.tmd;
    }

    public static Operand Dereference(Operand operand, ParseContext context)
    {
        if (operand == null)
        {
            return null;
        }
        switch (operand.GetNodeKind())
        {
            case NodeKind5.Error:
            case NodeKind5.Array:
                return operand;
            case NodeKind5.Reference:
            case NodeKind5.Area:
            case NodeKind5.Area3D:
            {
                if (operand.GetValueKind(context) != ValueKind2.Reference)
                {
                    return null;
                }
                Operand target = operand.Simplify(context);
                if (ReferenceEquals(target, operand))
                {
                    return null;
                }
                return DereferenceOrError(target, context);
            }
            default:
                return null;
        }
    }

    public static Operand[][] ToOperands(double[][] values)
    {
        Operand[][] result = new Operand[values.Length][];
        for (int i = 0; i < values.Length; i++)
        {
            double[] line = values[i];
            Operand[] operands = new Operand[line.Length];
            result[i] = operands;
            for (int j = 0; j < line.Length; j++)
            {
                operands[j] = new NumberConstant(line[j]);
            }
        }
        return result;
    }

    public static bool AreEqual(Operand[] first, Operand[] second)
    {
        if (first == null || first.Length < 1)
        {
            return second == null || second.Length <= 0;
        }
        if (second == null || second.Length < 1)
        {
            return false;
        }
        if (first.Length != second.Length)
        {
            return false;
        }
        for (int i = 0; i < first.Length; i++)
        {
            if (first[i] == null)
            {
                if (second[i] != null)
                {
                    return false;
                }
            }
            else if (!first[i].IsSameAs(second[i]))
            {
                return false;
            }
        }
        return true;
    }

    public static Operand FromNumber(double value)
    {
        if (double.IsNaN(value) || double.IsInfinity(value))
        {
            return ErrorValue.tly;
        }
        return new NumberConstant(value);
    }

    public static Operand[] Flatten(PlainTextFormat list)
    {
        ArrayList items = new ArrayList();
        AddOperands(items, list.GetLeft());
        AddOperands(items, list.GetRight());
        Operand[] result = new Operand[items.Count];
        for (int i = 0; i < result.Length; i++)
        {
            result[i] = (Operand)items[i];
        }
        return result;
    }

    public static void AddOperands(ArrayList items, Operand operand)
    {
        if (operand != null && operand.GetTokenCode() == 16)
        {
            PlainTextFormat list = (PlainTextFormat)operand;
            AddOperands(items, list.GetLeft());
            AddOperands(items, list.GetRight());
            return;
        }
        items.Add(operand);
    }

    public static bool IsArea(Operand operand)
    {
        switch (operand.GetNodeKind())
        {
            case NodeKind5.Area:
            case NodeKind5.Area3D:
            case NodeKind5.Array:
                return true;
            default:
                return false;
        }
    }

    internal static ErrorValue CreateError(ErrorValue3 code)
    {
        return new ErrorValue(code);
    }

    internal static ErrorValue CreateError(int code)
    {
        return new ErrorValue(CodeConverter.ByteToToken((byte)code));
    }

    internal static ErrorValue GetErrorValue(string text)
    {
        int stringKey = 17;
        if (text.Length == 0)
        {
            return ErrorValue.tmf;
        }
        if (text[0] != '#')
        {
            return ErrorValue.tmf;
        }
        if (LookupTables.LookupTable102 == null)
        {
            Dictionary<string, int> names = new Dictionary<string, int>(7);
            names.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 0);
            names.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 1);
            names.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 2);
            names.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 3);
            names.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 4);
            names.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 5);
            names.Add(MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey), 6);
            LookupTables.LookupTable102 = names;
        }
        int index;
        if (!LookupTables.LookupTable102.TryGetValue(text, out index))
        {
            return ErrorValue.tmf;
        }
        switch (index)
        {
            case 0:
                return ErrorValue.tmb;
            case 1:
                return ErrorValue.tlz;
            case 2:
                return ErrorValue.tma;
            case 3:
                return ErrorValue.tmc;
            case 4:
                return ErrorValue.tly;
            case 5:
                return ErrorValue.tmd;
            case 6:
                return ErrorValue.tme;
            default:
                return ErrorValue.tmf;
        }
    }
}
