using System;
using System.Drawing;
using System.Text;

using MellaRio.Core.Spreadsheet.Collections;

internal class CellReferenceHelper
    {
        /// <summary>
        /// 25.4 mm = 1 inch.
        /// </summary>
        public const double MillimetersPerInch = 25.4;
        /// <summary>
        /// 2.54 cm = 1 inch.
        /// </summary>
        public const double CentimetersPerInch = 2.54;

        #region Methods

        internal static string[] SplitAmpersandParts(string text)
        {
            string[] result = new string[3];

            int section = 1;
            int sectionStart = 0;

            for (int index = 0; index < text.Length; index++)
            {
                if (text[index] != '&' || index + 1 >= text.Length)
                    continue;

                int nextSection;
                char nextChar = text[index + 1];
                switch (nextChar)
                {
                    case 'L':
                    case 'l':
                        nextSection = 0;
                        break;
                    case 'C':
                    case 'c':
                        nextSection = 1;
                        break;
                    case 'R':
                    case 'r':
                        nextSection = 2;
                        break;
                    default:
                        continue;
                }

                if (index - sectionStart > 0)
                    result[section] = text.Substring(sectionStart, index - sectionStart);

                section = nextSection;
                sectionStart = index + 2;
            }

            if (sectionStart < text.Length)
                result[section] = text.Substring(sectionStart);

            return result;
        }

        public static string ColorToDelimitedString(Color color, char separator)
        {
            StringBuilder stringBuilder = new StringBuilder(RecordTableEnumerator.b("", 16), 64);
            stringBuilder.Append(separator);
            stringBuilder.Append(color.R);
            stringBuilder.Append(separator);
            stringBuilder.Append(color.G);
            stringBuilder.Append(separator);
            stringBuilder.Append(color.B);
            return stringBuilder.ToString();
        }

        public static bool AllNull(object[] values)
        {
            for (int i = 0; i < values.Length; i++)
            {
                if (values[i] != null)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Converts the color to the string.
        /// </summary>
        /// <param name="color">
        /// The color.
        /// </param>
        /// <returns>
        /// </returns>
        public static string ColorToHex(Color color)
        {
            StringBuilder stringBuilder = new StringBuilder(8);
            stringBuilder.Append('#');
            stringBuilder.Append(NumberFormatter3.ardt(color.R));
            stringBuilder.Append(NumberFormatter3.ardt(color.G));
            stringBuilder.Append(NumberFormatter3.ardt(color.B));
            return stringBuilder.ToString();
        }

        public static double MillimetersToPoints(double millimeters)
        {
            return millimeters * 72.0 / 25.4;
        }

        public static string FormatRangeAddress(Cell3 cell)
        {
            FormulaDecoder3 formatter = new FormulaDecoder3(cell.Workbook2().Context().Owner());
            return formatter.DecodeRecord(cell);
        }

#if MELLARIO_CFRULE2_UNUSED // the conditional-format rule rendering FormulaRecord2.cs (out; twin FormulaCell3) - called by no file
        public static string[] GetFormulaOperands(FormulaRecord2 record)
        {
            record.RecomputeParsed();
            ReferenceFormatter2 formatter = new ReferenceFormatter2(record.Sheet.Book.Owner.Document());
            int count = record.Sheet.RangeCount;
            if (count == 0)
            {
                return null;
            }

            int[] anchor = record.Sheet.GetTopLeft();
            int firstRow = anchor[0];
            int firstColumn = anchor[1];
            string[] result = new string[2];

            if (record.ParsedFormula() != null)
            {
                byte[] parsed = record.ParsedFormula();
                result[0] = formatter.abdw(-1, parsed, firstRow, firstColumn, true);
            }

            if (record.AltParsedFormula() != null
                && (record.Kind() == MellaRio.ComparisonOperatorType.Between || record.Kind() == MellaRio.ComparisonOperatorType.NotBetween))
            {
                byte[] altParsed = record.AltParsedFormula();
                result[1] = formatter.abdw(-1, altParsed, firstRow, firstColumn, true);
            }

            return result;
        }
#endif

#if MELLARIO_VALIDATION_UNUSED // over the data validation RangeValue (out with NodeCollection) - called by no file
        public static string[] GetOperandPair(RangeValue value, SheetContext context)
        {
            int row = 0;
            int column = 0;
            value.GetAnchor(out row, out column);
            RecordSerializer formatter = new RecordSerializer(context.jsn().Sheets());
            int count = value.Rectangles.Count;
            if (count == 0)
            {
                return null;
            }

            string[] result = new string[2];

            if (value.Data != null)
            {
                byte[] data = value.Data;
                result[0] = formatter.SerializeRange(0, data, row, column, true);
            }

            if (value.AltData != null)
            {
                byte[] altData = value.AltData;
                result[1] = formatter.SerializeRange(0, altData, row, column, true);
            }

            return result;
        }
#endif

        // called by nothing built; the formula token bytes xtx() of a defined-name model that the built NameRecord (the BIFF record, Ptg[] Formula) does not hold
#if MELLARIO_FORMATNAMEREFERENCE_UNUSED
        public static string FormatNameReference(NameRecord name, Workbook2 workbook)
        {
            RecordSerializer formatter = new RecordSerializer(workbook.Sheets());
            if (name.xtx() != null)
            {
                return formatter.SerializeSpan(-1, -1, name.xtx(), 0, 0, true);
            }
            return null;
        }
#endif

        /// <summary>
        /// Converts the A1 style references of a formula to R1C1 style,
        /// relative to the specified row and column.
        /// </summary>
        public static string ConvertFormulaReferences(string formula, int row, int column)
        {
            if (formula.StartsWith(RecordTableEnumerator.b("", 13)))
            {
                if (formula.StartsWith(RecordTableEnumerator.b("", 13)))
                    return RecordTableEnumerator.b("", 13);
                if (formula.StartsWith(RecordTableEnumerator.b("", 13)))
                    return RecordTableEnumerator.b("", 13);
                if (formula.StartsWith(RecordTableEnumerator.b("", 13)))
                    return RecordTableEnumerator.b("", 13);
                if (formula.StartsWith(RecordTableEnumerator.b("", 13)))
                    return RecordTableEnumerator.b("", 13);
                if (formula.StartsWith(RecordTableEnumerator.b("", 13)))
                    return RecordTableEnumerator.b("", 13);
                if (formula.StartsWith(RecordTableEnumerator.b("", 13)))
                    return RecordTableEnumerator.b("", 13);
                if (formula.StartsWith(RecordTableEnumerator.b("", 13)))
                    return RecordTableEnumerator.b("", 13);
            }

            StringBuilder builder = new StringBuilder();
            int copyStart = 0;
            int lastConverted = -1;
            int index = 0;

            while (index < formula.Length)
            {
                char current = formula[index];
                if (current == '"')
                {
                    index++;
                    while (index < formula.Length && formula[index] != '"')
                        index++;
                }
                else if (char.IsDigit(current))
                {
                    bool isSheetPrefix = false;
                    int referenceStart = copyStart;
                    int referenceEnd = formula.Length - 1;

                    int next = index + 1;
                    while (next < formula.Length && char.IsDigit(formula[next]))
                        next++;

                    if (next < formula.Length)
                    {
                        if (formula[next] == '!')
                            isSheetPrefix = true;
                        referenceEnd = next - 1;
                    }

                    if (isSheetPrefix)
                    {
                        builder.Append(formula, copyStart, referenceEnd - copyStart + 2);
                        copyStart = referenceEnd + 2;
                        index = referenceEnd + 1;
                        lastConverted = index;
                    }
                    else
                    {
                        for (int previous = index - 1;
                             previous >= 0 && (char.IsLetter(formula, previous) || formula[previous] == '$');
                             previous--)
                        {
                            referenceStart = previous;
                        }

                        if (referenceStart != copyStart)
                            AppendAbsoluteColumns(builder, formula, copyStart, referenceStart - 1);

                        if ((referenceStart > 0 && formula[referenceStart - 1] == '_')
                            || (referenceEnd < formula.Length - 1 && formula[referenceEnd + 1] == '_'))
                        {
                            builder.Append(formula, referenceStart, referenceEnd - referenceStart + 1);
                        }
                        else
                        {
                            ConvertCellReference(builder, formula, referenceStart, referenceEnd, row, column);
                        }

                        index = referenceEnd;
                        copyStart = referenceEnd + 1;
                        lastConverted = referenceEnd;
                    }
                }

                index++;
            }

            if (lastConverted == formula.Length - 1)
                return builder.ToString();

            AppendAbsoluteColumns(builder, formula, lastConverted + 1, formula.Length - 1);
            return builder.ToString();
        }

        /// <summary>
        /// Converts the R1C1 style references of a formula to A1 style,
        /// relative to the specified row and column.
        /// </summary>
        public static string ConvertReferenceStyle(string formula, int row, int column)
        {
            StringBuilder builder = new StringBuilder();
            int copyStart = 0;
            int lastConverted = -1;
            int index = 0;

            while (index < formula.Length)
            {
                char current = formula[index];
                switch (current)
                {
                    case '"':
                    case '\'':
                        {
                            index++;
                            while (index < formula.Length)
                            {
                                if (formula[index] == current
                                    && (index + 1 >= formula.Length || formula[index + 1] != current))
                                {
                                    break;
                                }
                                index++;
                            }
                            break;
                        }
                    case 'R':
                    case 'r':
                        {
                            if (index > 0 && (char.IsLetter(formula[index - 1]) || formula[index - 1] == '_'))
                                break;

                            if (index + 1 < formula.Length && char.IsLetter(formula[index + 1])
                                && formula[index + 1] != 'C' && formula[index + 1] != 'c')
                                break;

                            if (index != copyStart)
                                builder.Append(formula, copyStart, index - copyStart);

                            int end = formula.Length - 1;
                            bool insideBracket = false;
                            for (int position = index + 1; position < formula.Length; position++)
                            {
                                char next = formula[position];
                                if (next == '[')
                                {
                                    insideBracket = true;
                                }
                                else if (next == ']')
                                {
                                    insideBracket = false;
                                }
                                else if (!insideBracket && !char.IsLetterOrDigit(next))
                                {
                                    end = position - 1;
                                    break;
                                }
                            }

                            if (insideBracket)
                                ThrowInvalidReference(formula, row, column);

                            ConvertRowReference(builder, formula, index, ref end, row, column);
                            index = end;
                            copyStart = end + 1;
                            lastConverted = end;
                            break;
                        }
                    case 'C':
                    case 'c':
                        {
                            if (index > 0 && char.IsLetter(formula[index - 1]))
                                break;

                            bool isColumn = index + 1 < formula.Length
                                && (char.IsDigit(formula[index + 1]) || formula[index + 1] == '[');
                            if (!isColumn)
                                isColumn = index + 2 < formula.Length
                                    && formula[index + 1] == ':' && formula[index + 2] == 'C';

                            if (isColumn && ConvertColumnReference(builder, formula, copyStart, ref index, row, column))
                            {
                                copyStart = index + 1;
                                lastConverted = index;
                            }
                            break;
                        }
                }

                index++;
            }

            if (lastConverted != formula.Length - 1)
                builder.Append(formula, lastConverted + 1, formula.Length - lastConverted - 1);

            return builder.ToString();
        }

        private static void AppendAbsoluteColumns(StringBuilder builder, string formula, int start, int end)
        {
            for (int index = start; index <= end; index++)
            {
                if (formula[index] == '$' && index != end && char.IsLetter(formula[index + 1]))
                {
                    int lettersEnd = end;
                    for (int position = index + 2; position <= end; position++)
                    {
                        if (!char.IsLetter(formula[position]))
                        {
                            lettersEnd = position - 1;
                            break;
                        }
                    }

                    int columnIndex = ColumnLettersToIndex(formula, index + 1, lettersEnd);
                    builder.Append('C');
                    builder.Append(columnIndex + 1);
                    index = lettersEnd;
                }
                else
                {
                    builder.Append(formula[index]);
                }
            }
        }

        private static void ConvertCellReference(StringBuilder builder, string formula, int start, int end, int row, int column)
        {
            bool absoluteRow = false;
            bool absoluteColumn = formula[start] == '$';
            if (absoluteColumn)
                start++;

            if (absoluteColumn && char.IsDigit(formula[start]))
            {
                builder.Append('R');
                builder.Append(formula, start, end - start + 1);
                return;
            }

            if (!char.IsLetter(formula[start]))
            {
                AppendAbsoluteColumns(builder, formula, start, end);
                return;
            }

            int lettersEnd = -1;
            int digitsStart = -1;
            for (int index = start + 1; index <= end; index++)
            {
                char current = formula[index];
                if (char.IsDigit(current))
                {
                    lettersEnd = index - 1;
                    digitsStart = index;
                    break;
                }
                if (current == '$')
                {
                    lettersEnd = index - 1;
                    absoluteRow = true;
                    digitsStart = index + 1;
                    break;
                }
            }

            if (lettersEnd == -1 || digitsStart == -1 || digitsStart > end || lettersEnd - start > 3)
            {
                AppendAbsoluteColumns(builder, formula, start, end);
                return;
            }

            builder.Append('R');
            int rowNumber = int.Parse(formula.Substring(digitsStart, end - digitsStart + 1));
            if (absoluteRow || row == -1)
            {
                builder.Append(rowNumber);
            }
            else
            {
                builder.Append('[');
                builder.Append(rowNumber - row - 1);
                builder.Append(']');
            }

            builder.Append('C');
            int columnIndex = ColumnLettersToIndex(formula, start, lettersEnd);
            if (absoluteColumn || column == -1)
            {
                builder.Append(columnIndex + 1);
            }
            else
            {
                builder.Append('[');
                builder.Append(columnIndex - column);
                builder.Append(']');
            }
        }

        /// <summary>
        /// Converts excel's address letter to c# column. Transform AA to 26 for example.
        /// </summary>
        /// <param name="text"></param>
        /// <param name="startIndex"></param>
        /// <param name="endIndex"></param>
        /// <returns></returns>
        private static int ColumnLettersToIndex(string text, int startIndex, int endIndex)
        {
            if (text == null)
            {
                throw new ApplicationException(RecordTableEnumerator.b("", 16) + text);
            }
            if (startIndex > endIndex || endIndex - startIndex > 1)
            {
                throw new ApplicationException(RecordTableEnumerator.b("", 16) + text);
            }

            int column = 0;

            for (int index = startIndex; index <= endIndex; index++)
            {
                char current = text[index];

                if (current >= 'A' && current <= 'Z')
                {
                    column = column * 26 + current - 65 + 1;
                }
                else
                {
                    if (current < 'a' || current > 'z')
                    {
                        throw new ApplicationException(RecordTableEnumerator.b("", 16) + text);
                    }

                    column = column * 26 + current - 97 + 1;
                }
            }

            if (column > 0)
            {
                column--;
            }

            return column;
        }

        private static bool ConvertColumnReference(StringBuilder builder, string formula, int start, ref int index, int row, int column)
        {
            bool insideBracket = false;
            bool isRange = false;
            int firstEnd = formula.Length - 1;
            int lastEnd = formula.Length - 1;
            bool hasBracket = false;
            int position = index + 1;

            while (position < formula.Length)
            {
                char current = formula[position];
                if (current == '[')
                {
                    insideBracket = true;
                    hasBracket = true;
                }
                else if (current == ']')
                {
                    insideBracket = false;
                }
                else if (!insideBracket)
                {
                    if (current == ':' && position + 1 < formula.Length
                        && (formula[position + 1] == 'C' || formula[position + 1] == 'c'))
                    {
                        firstEnd = position - 1;
                        position++;
                        isRange = true;
                    }
                    else if (!char.IsDigit(current))
                    {
                        lastEnd = position - 1;
                        if (!isRange)
                        {
                            firstEnd = position - 1;
                        }
                        break;
                    }
                }
                position++;
            }

            if (!hasBracket && !isRange && firstEnd + 1 < formula.Length && formula[firstEnd + 1] == '.')
            {
                return false;
            }

            if (start != index)
            {
                builder.Append(formula, start, index - start);
            }

            int value = 0;
            for (int part = 0; part < 2; part++)
            {
                bool absolute = true;
                if (part == 1)
                {
                    builder.Append(':');
                    if (!isRange)
                    {
                        AppendColumnName(builder, value);
                        index = lastEnd;
                        return true;
                    }
                    index = firstEnd + 2;
                    firstEnd = lastEnd;
                }

                int referenceStart = index;
                if (referenceStart != firstEnd && formula[referenceStart + 1] == '[')
                {
                    absolute = false;
                }

                try
                {
                    if (!absolute && column != -1)
                    {
                        value = column + int.Parse(formula.Substring(referenceStart + 2, firstEnd - referenceStart - 2));
                        if (value > 16383 || value < 0)
                        {
                            ThrowInvalidReference(formula, row, column);
                        }
                        AppendColumnName(builder, value);
                    }
                    else if (referenceStart == firstEnd)
                    {
                        if (column != -1)
                        {
                            AppendColumnName(builder, column);
                        }
                        else
                        {
                            builder.Append('A');
                        }
                    }
                    else
                    {
                        builder.Append('$');
                        if (absolute)
                        {
                            value = int.Parse(formula.Substring(referenceStart + 1, firstEnd - referenceStart)) - 1;
                        }
                        else
                        {
                            value = int.Parse(formula.Substring(referenceStart + 2, firstEnd - referenceStart - 2)) - 1;
                        }
                        if (value > 16383 || value < 0)
                        {
                            ThrowInvalidReference(formula, row, column);
                        }
                        AppendColumnName(builder, value);
                    }
                }
                catch (Exception)
                {
                    ThrowInvalidReference(formula, row, column);
                }
            }

            index = lastEnd;
            return true;
        }

        private static void ConvertRowReference(StringBuilder builder, string formula, int start, ref int end, int row, int column)
        {
            bool absoluteRow = true;
            bool absoluteColumn = true;
            int columnIndex = -1;

            for (int index = start; index <= end; index++)
            {
                if (formula[index] == 'C' || formula[index] == 'c')
                {
                    columnIndex = index;
                    break;
                }
            }

            int rowIndex = start;

            if (columnIndex != -1)
            {
                if (formula[rowIndex + 1] == '[')
                {
                    absoluteRow = false;
                }
                if (columnIndex != end && formula[columnIndex + 1] == '[')
                {
                    absoluteColumn = false;
                }

                try
                {
                    if (!absoluteColumn)
                    {
                        int columnValue = column + int.Parse(formula.Substring(columnIndex + 2, end - columnIndex - 2));
                        if (columnValue > 16383 || columnValue < 0)
                        {
                            ThrowInvalidReference(formula, row, column);
                        }
                        AppendColumnName(builder, columnValue);
                    }
                    else if (columnIndex == end)
                    {
                        if (column != -1)
                        {
                            AppendColumnName(builder, column);
                        }
                        else
                        {
                            builder.Append('A');
                        }
                    }
                    else
                    {
                        builder.Append('$');
                        int columnValue = int.Parse(formula.Substring(columnIndex + 1, end - columnIndex)) - 1;
                        if (columnValue > 16383 || columnValue < 0)
                        {
                            ThrowInvalidReference(formula, row, column);
                        }
                        AppendColumnName(builder, columnValue);
                    }

                    if (!absoluteRow)
                    {
                        int rowValue = row + int.Parse(formula.Substring(rowIndex + 2, columnIndex - rowIndex - 3)) + 1;
                        if (rowValue > 1048575 || rowValue < 1)
                        {
                            ThrowInvalidReference(formula, row, column);
                        }
                        builder.Append(rowValue);
                    }
                    else if (rowIndex + 1 == columnIndex)
                    {
                        if (row != -1)
                        {
                            builder.Append(row + 1);
                        }
                        else
                        {
                            builder.Append('1');
                        }
                    }
                    else
                    {
                        builder.Append('$');
                        int rowValue = int.Parse(formula.Substring(rowIndex + 1, columnIndex - rowIndex - 1));
                        if (rowValue > 1048575 || rowValue < 1)
                        {
                            ThrowInvalidReference(formula, row, column);
                        }
                        builder.Append(rowValue);
                    }
                }
                catch (Exception)
                {
                    ThrowInvalidReference(formula, row, column);
                }
                return;
            }

            if (end + 1 != formula.Length && formula[end + 1] == ':')
            {
                for (int part = 0; part < 2; part++)
                {
                    absoluteRow = true;
                    if (part == 1)
                    {
                        builder.Append(':');
                        rowIndex = end + 2;
                        bool insideBracket = false;
                        for (int position = rowIndex + 1; position < formula.Length; position++)
                        {
                            char current = formula[position];
                            if (current == '[')
                            {
                                insideBracket = true;
                            }
                            else if (current == ']')
                            {
                                insideBracket = false;
                            }
                            else if (!insideBracket && !char.IsDigit(current))
                            {
                                end = position - 1;
                                break;
                            }
                        }

                        if (rowIndex > end)
                        {
                            end = formula.Length - 1;
                        }
                    }

                    if (formula[rowIndex + 1] == '[' || formula[rowIndex + 1] == ':')
                    {
                        absoluteRow = false;
                    }

                    int rowNumber;
                    if (!absoluteRow && row != -1)
                    {
                        rowNumber = row + 1;
                        if (end > rowIndex + 2)
                        {
                            rowNumber += int.Parse(formula.Substring(rowIndex + 2, end - rowIndex - 2));
                        }
                    }
                    else
                    {
                        builder.Append('$');
                        rowNumber = 0;
                        if (end > rowIndex)
                        {
                            rowNumber = int.Parse(formula.Substring(rowIndex + 1, end - rowIndex));
                        }
                    }

                    if (rowNumber > 1048575 || rowNumber < 1)
                    {
                        ThrowInvalidReference(formula, row, column);
                    }
                    builder.Append(rowNumber);
                }
                return;
            }

            if (formula[rowIndex + 1] == '[' || rowIndex == end)
            {
                absoluteRow = false;
            }

            int value = 0;
            if (absoluteRow || row == -1)
            {
                builder.Append('$');
                if (end > rowIndex)
                {
                    value = int.Parse(formula.Substring(rowIndex + 1, end - rowIndex));
                }
            }
            else
            {
                value = row + 1;
                if (end > rowIndex + 2)
                {
                    value += int.Parse(formula.Substring(rowIndex + 2, end - rowIndex - 2));
                }
            }

            if (value > 1048575 || value < 1)
            {
                ThrowInvalidReference(formula, row, column);
            }
            builder.Append(value);
            builder.Append(':');
            if (absoluteRow || row == -1)
            {
                builder.Append('$');
            }
            builder.Append(value);
        }

        private static void AppendColumnName(StringBuilder builder, int column)
        {
            builder.Append(DateConverter.asib(column));
        }

        private static void ThrowInvalidReference(string formula, int row, int column)
        {

            throw new RecordException(ErrorCode.InvalidReference, DateConverter.asia(row, column) + ": " + formula);
        }

        /// <summary>
        /// Converts an A1 address string to R1C1 notation.
        /// For example: A2:B3
        /// It will be converted to R2C1:R3C2
        /// </summary>
        /// <param name="address">Specified string to be converted.</param>
        /// <param name="builder">Output string builder.</param>
        public static void ConvertA1ToR1C1(string address, StringBuilder builder)
        {
            int letterStart = -1;
            int digitStart = -1;
            int end = -1;

            for (int index = 0; index < address.Length; index++)
            {
                char current = address[index];
                if (current >= 'A' && current <= 'Z')
                {
                    if (letterStart == -1)
                        letterStart = index;
                }
                else if (current >= '0' && current <= '9')
                {
                    if (digitStart == -1)
                        digitStart = index;
                }
                else
                {
                    end = index;
                }

                if (index == address.Length - 1)
                    end = index + 1;

                if (letterStart != -1 && digitStart - letterStart > 0 && end - digitStart > 0)
                {
                    string rowText = address.Substring(digitStart, end - digitStart);
                    string columnText = address.Substring(letterStart, digitStart - letterStart);
                    builder.Append('R');
                    builder.Append(rowText);
                    builder.Append('C');
                    builder.Append(DateConverter.ashx(columnText) + 1);
                }

                if (current == ':')
                    builder.Append(current);

                if (end != -1)
                {
                    letterStart = -1;
                    digitStart = -1;
                    end = -1;
                }
            }
        }

        public static bool IsBlank(string text)
        {
            if (text == null)
                return true;
            else
                return text.Length == 0;
        }
        #endregion
    }
