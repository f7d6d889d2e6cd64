/*
 * Provides the static helpers that formula parsing and evaluation rely on. Quote-aware splitting
 * and searching break formula text apart without cutting inside quoted sheet names. ParseReference
 * and its two private helpers turn a sheet name, a sheet range or a bracketed workbook path into
 * indices in the context's name collection and reference table, adding entries when a lookup
 * fails, so those calls change the shared WorkbookContext. A family of coercion methods turns cell
 * values (null, booleans, numbers, dates, text, flat or jagged arrays, double matrices) into
 * doubles, matrices, flat arrays, dates or text, and most scalar paths end in ParseNumericText.
 * Per-function argument-kind tables and an A1-style address parser complete the set.
 */
using System;
using System.Collections;
using System.Text;
using System.Text.RegularExpressions;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Holds no fields, so every helper works only on its arguments and on the WorkbookContext passed
/// in.
/// </summary>
internal class FormulaHelper
{
    public FormulaHelper()
    {
    }

    /// <summary>
    /// Splits on the separator but keeps any single-quoted run whole, with its quotes kept in the
    /// piece. For example "'a,b',c" with ',' gives "'a,b'" and "c". An unclosed quote swallows the
    /// rest of the text into the last piece.
    /// </summary>
    internal static string[] SplitOutsideQuotes(string text, char separator)
    {
        // Without any single quote the result is the same as a plain Split, so the cheaper call
        // handles that case.
        if (text.IndexOf('\'') != -1)
        {
            char[] chars = text.ToCharArray();
            System.Collections.ArrayList list = new System.Collections.ArrayList();

            StringBuilder buffer = new StringBuilder(chars.Length);

            for (int i = 0; i < chars.Length; i++)
            {
                if (chars[i] == separator)
                {
                    list.Add(buffer.ToString());
                    // A fresh builder starts each piece, so the text already added to the list is
                    // not touched again.
                    buffer = new StringBuilder(chars.Length);
                }
                else if (chars[i] != '\'')
                    buffer.Append(chars[i]);
                else
                {
                    buffer.Append(chars[i]);
                    // Steps past the opening quote so the inner loop does not see it as the
                    // closing one.
                    i++;
                    while (i < chars.Length)
                    {
                        buffer.Append(chars[i]);
                        // The closing quote is appended before the break, and the outer loop's
                        // increment then moves past it.
                        if (chars[i] == '\'')
                            break;
                        i++;
                    }
                }
            }

            // The last piece is always added, even when empty, so a trailing separator yields a
            // trailing empty string, just as Split does.
            list.Add(buffer.ToString());

            string[] ret = new string[list.Count];

            for (int i = 0; i < list.Count; i++)
            {
                ret[i] = (string)list[i];
            }

            return ret;
        }
        return text.Split(separator);
    }

    /// <summary>
    /// Returns the position of the first separator that lies outside single quotes, or -1. For
    /// "'a!b'!C1" with '!', the scan jumps from the quote at 0 to the closing quote at 4 and
    /// returns 5.
    /// </summary>
    internal static int IndexOfOutsideQuotes(string text, char separator)
    {
        if (text.IndexOf('\'') != -1)
        {
            char[] chars = text.ToCharArray();
            for (int i = 0; i < chars.Length; i++)
            {
                if (chars[i] == separator)
                    return i;
                if (chars[i] == '\'')
                {
                    i++;
                    // If the quote is never closed, the scan runs to the end and the method
                    // returns -1.
                    while (i < chars.Length && chars[i] != '\'')
                        i++;
                }
            }
            return -1;
        }

        return text.IndexOf(separator);
    }

    internal static string EscapeQuotedText(string text)
    {
        text = text.Replace(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0));
        return text;
    }

    /// <summary>
    /// Scans backwards and treats both double and single quotes as enclosing, jumping to the
    /// previous quote of the same kind. For "A!'b!c'" with '!', the quote at 6 jumps back to the
    /// one at 2, and the method returns 1.
    /// </summary>
    internal static int LastIndexOfOutsideQuotes(string text, char separator)
    {
        for (int i = text.Length - 1; i >= 0; i--)
        {
            char current = text[i];
            if (current == '"' || current == '\'')
            {
                i--;
                while (i >= 0 && text[i] != current)
                    i--;
            }
            else if (current == separator)
                return i;
        }
        return -1;
    }

    /// <summary>
    /// Strips one pair of surrounding single quotes only when both the first and last characters
    /// are quotes. The text must be non-empty, because text[0] is read without a length check.
    /// </summary>
    internal static string UnquoteSheetName(string text)
    {
        if (text[0] == '\'' && text[text.Length - 1] == '\'')
        {
            text = text.Substring(1, text.Length - 2);
            text = text.Replace(RecordTableEnumerator.b("", 19), RecordTableEnumerator.b("", 19));
        }
        return text;
    }

    /// <summary>
    /// Resolves a reference prefix into {refIndex, bookIndex, firstSheet, lastSheet}. Workbook
    /// paths and sheet ranges are checked in the reference table first and registered if absent, so
    /// repeated calls reuse one entry per combination. The sheet fields stay -1 when the reference
    /// names a workbook.
    /// </summary>
    internal static int[] ParseReference(WorkbookContext context, string reference)
    {
        // An empty reference is handed to the name collection's AllocateSlot, and that result is
        // returned as is, in place of the four-element array.
        if (reference.Length == 0)
            return context.GetNames().AllocateSlot(context);

        reference = UnquoteSheetName(reference);
        int firstSheet = -1;
        int lastSheet = -1;
        // The reference starts out in the context's own book and is changed only when a workbook
        // path is resolved.
        int bookIndex = context.GetSelfBookIndex();
        int refIndex = -1;
        // The upper-case copy is used for the cache key and for sheet comparisons, so sheet
        // matching ignores case.
        string upperReference = reference.ToUpper();

        // This special form maps to sheet bounds 65535/65535 in the own book. It uses the same
        // look-up-then-register pattern as the range branch below.
        if (reference == RecordTableEnumerator.b("", 0) || reference == RecordTableEnumerator.b("", 0))
        {
            firstSheet = lastSheet = -1;
            refIndex = context.GetReferenceTable().LookupReference(bookIndex, 65535, 65535);
            if (refIndex == -1)
                refIndex = context.GetReferenceTable().RegisterReference((ushort)bookIndex, (ushort)65535, (ushort)65535);
        }
        else
        {
            // A cache hit holds {sheetIndex, refIndex} for a single sheet, so the first and last
            // sheet are the same.
            object cached = context.GetSheetIndexMap()[upperReference];
            if (cached != null)
            {
                int[] pair = (int[])cached;
                firstSheet = lastSheet = pair[0];
                refIndex = pair[1];
            }
            else
            {
                // A '[' marks a workbook path in brackets. "[Book.xlsx]Sheet1" gives path
                // "Book.xlsx". "C:\dir\[Book.xlsx]Sheet1" joins the text before the bracket with
                // the bracket's contents into "C:\dir\Book.xlsx". In both cases the sheet part is
                // "Sheet1".
                int openIndex = reference.LastIndexOf('[');
                if (openIndex != -1)
                {
                    string bookPath = null;
                    int closeIndex = reference.LastIndexOf(']');
                    if (openIndex == 0)
                        bookPath = reference.Substring(1, closeIndex - 1);
                    else
                        bookPath = reference.Substring(0, openIndex) + reference.Substring(openIndex + 1, closeIndex - openIndex - 1);
                    // Only the text after the last ']' is passed on as the sheet name within that
                    // workbook.
                    reference = reference.Substring(closeIndex + 1);
                    int[] external = ResolveExternalReference(context, bookPath, reference, true);
                    bookIndex = external[0];
                    refIndex = external[1];
                }
                else
                {
                    int separatorIndex = reference.IndexOf(RecordTableEnumerator.b("", 0));
                    // When the separator is missing, is the last character, or is followed by a
                    // slash or backslash, the whole text is resolved as a workbook path with no
                    // sheet.
                    if (separatorIndex == -1
                        || separatorIndex + 1 >= reference.Length
                        || reference[separatorIndex + 1] == '\\'
                        || reference[separatorIndex + 1] == '/')
                    {
                        int[] external = ResolveExternalReference(context, reference, null, false);
                        bookIndex = external[0];
                        refIndex = external[1];
                    }
                    else
                    {
                        // The upper-case text must split into exactly two names on ':', otherwise
                        // an invalid-reference exception is thrown.
                        string[] sheets = upperReference.Split(':');
                        if (sheets.Length != 2)
                            throw new CriteriaException(StatusCode.InvalidReference, RecordTableEnumerator.b("", 0));

                        bool foundFirst = false;
                        bool foundLast = false;
                        // Walks the sheets in workbook order and stops at the sheet matching the
                        // second name. If that sheet comes before the first name, foundFirst stays
                        // false. Because the first-name test runs first, two equal names never set
                        // foundLast.
                        for (int i = 0; i < context.Count; i++)
                        {
                            string sheetName = context.GetSheet(i).GetName().ToUpper();
                            if (sheetName == sheets[0])
                            {
                                foundFirst = true;
                                firstSheet = i;
                            }
                            else if (sheetName == sheets[1])
                            {
                                foundLast = true;
                                lastSheet = i;
                                break;
                            }
                        }

                        // Both names must exist and the range must not run backwards, or an
                        // invalid-reference exception is thrown.
                        if (!foundFirst || !foundLast || lastSheet < firstSheet)
                            throw new CriteriaException(StatusCode.InvalidReference, RecordTableEnumerator.b("", 0));

                        // Gets the existing entry for this book and sheet span, or registers a new
                        // one.
                        refIndex = context.GetReferenceTable().LookupReference(bookIndex, firstSheet, lastSheet);
                        if (refIndex == -1)
                            refIndex = context.GetReferenceTable().RegisterReference((ushort)bookIndex, (ushort)firstSheet, (ushort)lastSheet);
                    }
                }
            }
        }

        // Callers depend on this element order.
        return new int[] { refIndex, bookIndex, firstSheet, lastSheet };
    }

    /// <summary>
    /// Returns {bookIndex, refIndex} for a workbook path and optional sheet name. It first tries
    /// the workbook's own file, then a numeric index or a match among the existing name entries.
    /// Otherwise it appends a new External entry and registers a reference for it.
    /// </summary>
    private static int[] ResolveExternalReference(WorkbookContext context, string path, string sheetName, bool isExternal)
    {
        int bookIndex = 0;
        int refIndex = 0;
        NameCollection names = context.GetNames();

        // A path that the current workbook's file path ends with is treated as the own book, with
        // sheet markers 65534/65534.
        if (context.GetWorkbook().FilePath() != null && context.GetWorkbook().FilePath().EndsWith(path))
        {
            bookIndex = context.GetSelfBookIndex();
            refIndex = context.GetReferenceTable().kjh(bookIndex, 65534, 65534, true);
            return new int[] { bookIndex, refIndex };
        }

        // The path is encoded before it is compared with stored entry addresses and before it is
        // stored in a new entry.
        path = Hyperlink3.EncodeAddress(path, ValidationType.None);
        bool found = false;
        if (names != null)
        {
            // A purely numeric path is used directly as an index into the name collection rather
            // than matched against addresses.
            if (SpreadsheetUtilities.IsNumericLiteral(path))
            {
                bookIndex = int.Parse(path);
                Hyperlink3 entry = names.GetEntry(bookIndex);
                // FindSubAddress returns null when the entry's address does not match, which
                // leaves found false and leads to a new entry being appended.
                int[] position = FindSubAddress(context, entry, entry.Address(), sheetName, bookIndex);
                found = position != null;
                if (found)
                    refIndex = context.GetReferenceTable().kjh(bookIndex, position[0], position[1], true);
            }
            else
            {
                for (int i = 0; i < names.Count; i++)
                {
                    Hyperlink3 entry = names.GetEntry(i);
                    if (!entry.IsEmpty())
                        continue;
                    int[] position = FindSubAddress(context, entry, path, sheetName, i);
                    found = position != null;
                    if (found)
                    {
                        bookIndex = i;
                        refIndex = context.GetReferenceTable().kjh(i, position[0], position[1], true);
                        break;
                    }
                }
            }
        }

        if (found)
            return new int[] { bookIndex, refIndex };

        // When no name collection exists, one is created with an Internal entry first, so external
        // entries start at index 1.
        if (context.GetNames() == null)
        {
            context.SetNames(new NameCollection());
            Hyperlink3 selfEntry = new Hyperlink3();
            selfEntry.Kind(RecordKind2.Internal);
            context.GetNames().AddEntry(selfEntry);
        }

        Hyperlink3 externalEntry = new Hyperlink3();
        externalEntry.Kind(RecordKind2.External);
        externalEntry.Address(path);
        // The count before AddEntry is the index of the new entry, and it equals Count - 1 used in
        // the registrations below.
        bookIndex = context.GetNames().Count;
        context.GetNames().AddEntry(externalEntry);

        // Without a sheet name, the entry gets a single placeholder sub-address and sheet markers
        // 65534/65534. With a sheet name, that name becomes sub-address 0 and the reference spans
        // sheets 0 to 0.
        if (sheetName == null || sheetName == "")
        {
            externalEntry.SubAddresses(new string[] { RecordTableEnumerator.b("", 3) });
            refIndex = context.GetReferenceTable().RegisterReference((ushort)(context.GetNames().Count - 1), (ushort)65534, (ushort)65534);
        }
        else
        {
            externalEntry.SubAddresses(new string[] { sheetName });
            refIndex = context.GetReferenceTable().RegisterReference((ushort)(context.GetNames().Count - 1), (ushort)0, (ushort)0);
        }

        return new int[] { bookIndex, refIndex };
    }

    /// <summary>
    /// Returns {first, last} positions in the entry's sub-address list, or null when the entry's
    /// address differs from the path, ignoring case. A sheet name that is not found is appended as
    /// a new sub-address and registered, so the entry grows as needed.
    /// </summary>
    private static int[] FindSubAddress(WorkbookContext context, Hyperlink3 entry, string path, string sheetName, int bookIndex)
    {
        int first = 0;
        int last = 0;
        if (string.Compare(entry.Address(), path, true) != 0)
            return null;

        bool found = false;
        // With no sheet name, the book-level markers 65534/65534 are used. They are registered
        // first if the two-argument registration reports -1.
        if (sheetName == null || sheetName == "")
        {
            if (context.GetReferenceTable().RegisterReference((ushort)bookIndex, 65534) == -1)
                context.GetReferenceTable().RegisterReference((ushort)bookIndex, (ushort)65534, (ushort)65534);
            first = last = 65534;
            return new int[] { first, last };
        }

        // The name is upper-cased here, so any sub-address appended below is stored in upper case.
        sheetName = sheetName.ToUpper();
        // A single name sets first and last to its one matching position. For a "FIRST:LAST"
        // range, each half sets its own bound, and a match on either half counts as found.
        if (sheetName.IndexOf(':') == -1)
        {
            for (int i = 0; i < entry.SubAddresses().Length; i++)
            {
                if (entry.SubAddresses()[i].ToUpper() == sheetName.ToUpper())
                {
                    first = last = i;
                    found = true;
                    break;
                }
            }
        }
        else
        {
            string[] range = sheetName.Split(':');
            for (int i = 0; i < entry.SubAddresses().Length; i++)
            {
                if (entry.SubAddresses()[i].ToUpper() == range[0].ToUpper())
                {
                    first = i;
                    found = true;
                }
                if (entry.SubAddresses()[i].ToUpper() == range[1].ToUpper())
                {
                    last = i;
                    found = true;
                }
            }
        }

        // On no match, the name is appended at the end, and first becomes that new position while
        // last keeps the value left by the search.
        if (!found)
        {
            entry.AddSubAddress(sheetName);
            first = entry.SubAddresses().Length - 1;
            context.GetReferenceTable().RegisterReference((ushort)bookIndex, (ushort)first, (ushort)last);
        }

        return new int[] { first, last };
    }

    /// <summary>
    /// Returns true as soon as any listed punctuation character or a space appears, or when every
    /// character is a digit. For example "My Sheet" and "123" give true and "Sheet1" gives false.
    /// An empty string also gives true, because 0 digits equals length 0.
    /// </summary>
    public static bool ContainsUnquotedOperator(string text)
    {
        int digitCount = 0;
        for (int i = 0; i < text.Length; i++)
        {
            switch (text[i])
            {
                case ' ': case '!': case '#': case '$': case '%': case '&': case '\'':
                case '(': case ')': case '+': case ',': case '-': case '<': case '=':
                case '>': case '@': case '\\': case '{': case '|': case '}': case '~':
                    return true;
                case '0': case '1': case '2': case '3': case '4':
                case '5': case '6': case '7': case '8': case '9':
                    digitCount++;
                    break;
            }
        }
        return digitCount == text.Length;
    }

    /// <summary>
    /// Decides whether a node sits in a value-expecting position. With no parent, or a parent that
    /// is neither a function nor a parenthesis, it returns true. A parenthesis parent returns
    /// false. A function parent is looked up in the argument-kind table.
    /// </summary>
    internal static bool HasNumericToken(DocumentNode node)
    {
        DocumentNode parent = node.Parent();
        if (parent == null)
            return true;
        if (parent.Kind() != OperandKind2.Function && parent.Kind() != OperandKind2.Parenthesis)
            return true;
        if (parent.Kind() != OperandKind2.Function)
            return false;

        int index = 0;
        // Finds the node's position among its siblings. If the node is absent, the index ends at
        // Count, which falls through to the last-kind rule below.
        while (index < parent.Children().Count && parent.Children()[index] != node)
            index++;

        int functionIndex;
        // Three first-byte values carry the 16-bit function index at offset 1 and three others at
        // offset 2. BitConverter reads it in platform byte order, and any other first byte gives
        // false.
        switch (parent.Payload()[0])
        {
            case 33:
            case 65:
            case 97:
                functionIndex = BitConverter.ToUInt16(parent.Payload(), 1);
                break;
            case 34:
            case 66:
            case 98:
                functionIndex = BitConverter.ToUInt16(parent.Payload(), 2);
                break;
            default:
                return false;
        }

        OperandKind[] kinds = GetErrorArray(functionIndex, GridlineMode.Default);
        if (kinds == null)
            return false;
        // Positions past the end of the table reuse the last kind, so trailing repeated arguments
        // share one entry.
        if (index < kinds.Length)
            return kinds[index] == OperandKind.Value;
        return kinds[kinds.Length - 1] == OperandKind.Value;
    }

    /// <summary>
    /// Boxes each double into an object matrix of the same shape. Null rows stay null.
    /// </summary>
    internal static object[][] ToObjectMatrix(double[][] values)
    {
        object[][] result = new object[values.Length][];
        for (int i = 0; i < values.Length; i++)
        {
            if (values[i] == null)
                continue;
            result[i] = new object[values[i].Length];
            for (int j = 0; j < values[i].Length; j++)
                result[i][j] = values[i][j];
        }
        return result;
    }

    /// <summary>
    /// Reduces a value to one number. Null gives 0, errors pass through and booleans give 1 or 0
    /// unless ignoreText is set. Dates become serial numbers, and text is parsed as a number or, if
    /// it matches the pattern, as a date. Matrices and arrays are summed, for example {{1,2},{3,4}}
    /// gives 10.
    /// </summary>
    internal static object CoerceToNumber(Workbook2 workbook, object value, bool ignoreText)
    {
        if (value == null)
            return 0d;
        if (value is ErrorValue2)
            return value;

        TypeCode typeCode = Type.GetTypeCode(value.GetType());
        if (typeCode == TypeCode.Boolean)
        {
            // ignoreText also suppresses booleans, turning them into 0.
            if (ignoreText)
                return 0d;
            return (bool)value ? 1d : 0d;
        }

        switch (typeCode)
        {
            case TypeCode.Int16:
                return (double)(short)value;
            case TypeCode.Int32:
                return (double)(int)value;
            case TypeCode.Double:
                return (double)value;
            case TypeCode.DateTime:
                return FormatDetector.ToSerialDate((DateTime)value, workbook.Document().IsReadOnly());
            case TypeCode.String:
                {
                    if (ignoreText)
                        return 0d;
                    string text = (string)value;
                    // Text that passes the numeric check goes to double.Parse, which uses the
                    // current culture.
                    if (SpreadsheetUtilities.IsNumericCandidate(text))
                        return double.Parse(text);
                    string pattern = RecordTableEnumerator.b("", 16);
                    // Text that fails both the numeric check and the date pattern gives the
                    // #VALUE-style error without attempting DateTime.Parse.
                    if (!Regex.IsMatch(text, pattern, RegexOptions.IgnoreCase))
                        return ErrorValue2.Value;
                    try
                    {
                        DateTime date = DateTime.Parse(text);
                        return FormatDetector.ToSerialDate(date, workbook.Document().IsReadOnly());
                    }
                    catch
                    {
                        return ErrorValue2.Value;
                    }
                }
        }

        if (value is double[][])
        {
            double total = 0d;
            double[][] matrix = (double[][])value;
            // The width comes from the first row, so that row must be non-null and every later
            // non-null row at least as wide.
            int width = matrix[0].Length;
            for (int i = 0; i < matrix.Length; i++)
            {
                if (matrix[i] == null)
                    continue;
                for (int j = 0; j < width; j++)
                    total += matrix[i][j];
            }
            return total;
        }

        if (!(value is Array))
            return 0d;

        double sum = 0d;
        // Sums doubles at the top level and one level down. Other items, including errors, are
        // ignored.
        foreach (object item in (Array)value)
        {
            if (item is double)
                sum += (double)item;
            else if (item is Array)
            {
                foreach (object inner in (Array)item)
                {
                    if (inner is double)
                        sum += (double)inner;
                }
            }
        }
        return sum;
    }

    /// <summary>
    /// Always produces a double matrix and never an error. An existing double[][] is returned as
    /// the same instance. Arrays take their shape from the first element, non-double cells become
    /// 0, and a scalar that does not parse becomes a single 0.
    /// </summary>
    internal static double[][] ToDoubleMatrix(object value, bool useAlternateDates)
    {
        double[][] result;
        if (value is double[][])
            return (double[][])value;

        if (value is Array)
        {
            // The array must be non-empty, because element 0 decides between the jagged and flat
            // layouts.
            object firstItem = ((Array)value).GetValue(0);
            if (firstItem is Array)
            {
                Array rows = (Array)value;
                Array row = (Array)firstItem;
                int rowCount = rows.Length;
                // The column count comes from the first row, so a shorter later row makes GetValue
                // throw.
                int columnCount = row.Length;
                result = new double[rowCount][];
                for (int i = 0; i < rowCount; i++)
                {
                    result[i] = new double[columnCount];
                    row = (Array)rows.GetValue(i);
                    for (int j = 0; j < columnCount; j++)
                    {
                        object cellValue = row.GetValue(j);
                        if (cellValue is double)
                            result[i][j] = (double)cellValue;
                    }
                }
            }
            else
            {
                Array items = (Array)value;
                int length = items.Length;
                result = new double[1][];
                result[0] = new double[length];
                for (int i = 0; i < length; i++)
                {
                    object item = items.GetValue(i);
                    if (item is double)
                        result[0][i] = (double)item;
                }
            }
            return result;
        }

        // Scalars pass through ParseNumericText. An error result is turned into a 1x1 matrix
        // holding 0.
        result = new double[1][];
        object parsed = ParseNumericText(value, useAlternateDates);
        if (parsed is double)
            result[0] = new double[] { (double)parsed };
        else
            result[0] = new double[1];
        return result;
    }

    internal static object ToNumericArray(object value, bool useAlternateDates)
    {
        if (value == null)
            return null;
        if (value is ErrorValue2)
            return value;
        if (value is double[][])
            return value;

        double[][] result;
        if (value is Array)
        {
            object firstItem = ((Array)value).GetValue(0);
            if (!(firstItem is Array))
            {
                result = new double[1][];
                // A flat array is cast directly, so it must already be a double[]; any other
                // element type throws InvalidCastException.
                result[0] = (double[])value;
                return result;
            }

            Array rows = (Array)value;
            Array row = (Array)firstItem;
            int rowCount = rows.Length;
            int columnCount = row.Length;
            result = new double[rowCount][];
            for (int i = 0; i < rowCount; i++)
            {
                result[i] = new double[columnCount];
                row = (Array)rows.GetValue(i);
                for (int j = 0; j < columnCount; j++)
                {
                    object cellValue = row.GetValue(j);
                    if (cellValue is double)
                        result[i][j] = (double)cellValue;
                }
            }
            return result;
        }

        object parsed = ParseNumericText(value, useAlternateDates);
        if (parsed is ErrorValue2)
            return parsed;
        result = new double[1][];
        result[0] = new double[] { (double)parsed };
        return result;
    }

    /// <summary>
    /// Pairs up the numeric values found at the same positions of two arrays and returns {double[]
    /// left, double[] right}. Scalars are wrapped as 1x1. A single-row or single-column right
    /// operand is transposed to match a left column or left row. Shape mismatches return the N/A
    /// error.
    /// </summary>
    internal static object MapArrayPairs(object first, object second, WorkbookOptions2 options)
    {
        if (first == null)
            return null;
        if (first is ErrorValue2)
            return first;

        object[][] left = null;
        if (first is object[][])
            left = (object[][])first;
        else
            left = new object[][] { new object[] { first } };

        if (second == null)
            return null;
        if (second is ErrorValue2)
            return second;

        object[][] right = null;
        if (second is object[][])
            right = (object[][])second;
        else
            right = new object[][] { new object[] { second } };

        int rowCount = left.Length;
        int columnCount = left[0].Length;

        if (rowCount != 1)
        {
            // A left column of N rows and a right single row of N values becomes a column. For
            // example {{1},{2},{3}} against {{4,5,6}} turns the right side into {{4},{5},{6}}. A
            // right row of a different length returns N/A.
            if (right.Length == 1 && left[0].Length == 1)
            {
                if (right[0].Length != rowCount)
                    return ErrorValue2.NotAvailable;
                object[][] column = new object[rowCount][];
                for (int i = 0; i < rowCount; i++)
                    column[i] = new object[] { right[0][i] };
                right = column;
            }
        }
        else if (right.Length != 1 && right[0].Length == 1)
        {
            object[][] rowValues = new object[1][];
            rowValues[0] = new object[right.Length];
            for (int i = 0; i < right.Length; i++)
            {
                if (right[i] != null)
                    rowValues[0][i] = right[i][0];
            }
            right = rowValues;
        }

        // Only the row count and first-row widths are compared, so later rows are assumed to be as
        // wide as the first.
        if (left.Length != right.Length || left[0].Length != right[0].Length)
            return ErrorValue2.NotAvailable;

        ArrayList leftValues = new ArrayList();
        ArrayList rightValues = new ArrayList();
        for (int i = 0; i < rowCount; i++)
        {
            // Null rows and cells are skipped. The first error met in row-major order is returned
            // immediately, and only positions where both sides hold doubles are kept.
            if (left[i] == null || right[i] == null)
                continue;
            for (int j = 0; j < columnCount; j++)
            {
                if (left[i][j] == null || right[i][j] == null)
                    continue;
                if (left[i][j] is ErrorValue2)
                    return left[i][j];
                if (right[i][j] is ErrorValue2)
                    return right[i][j];
                if (left[i][j] is double && right[i][j] is double)
                {
                    leftValues.Add(left[i][j]);
                    rightValues.Add(right[i][j]);
                }
            }
        }

        double[] leftNumbers = new double[leftValues.Count];
        double[] rightNumbers = new double[rightValues.Count];
        for (int i = 0; i < leftValues.Count; i++)
        {
            leftNumbers[i] = (double)leftValues[i];
            rightNumbers[i] = (double)rightValues[i];
        }
        return new object[] { leftNumbers, rightNumbers };
    }

    /// <summary>
    /// Flattens its input into a row-major double[]. An element at row i, column j lands at i *
    /// width + j, so in a 2x3 matrix [1][2] goes to index 5. Errors come back as the error object,
    /// and a scalar becomes a one-element array.
    /// </summary>
    internal static object ApplyElementwise(object value, Cell cell, bool useAlternateDates, bool skipErrors)
    {
        if (value is ErrorValue2)
            return value;

        if (value is double[][])
        {
            double[][] matrix = (double[][])value;
            // Width comes from the first row, and null rows leave their slots as 0.
            int width = matrix[0].Length;
            double[] flat = new double[matrix.Length * width];
            for (int i = 0; i < matrix.Length; i++)
            {
                if (matrix[i] == null)
                    continue;
                for (int j = 0; j < matrix[i].Length; j++)
                    flat[i * width + j] = matrix[i][j];
            }
            return flat;
        }

        if (value is Array)
        {
            object firstItem = ((Array)value).GetValue(0);
            // A flat array is returned as the same instance after a cast, so it must already be a
            // double[].
            if (!(firstItem is Array))
                return (double[])value;

            Array rows = (Array)value;
            Array row = (Array)firstItem;
            int rowCount = rows.Length;
            int columnCount = row.Length;
            double[] result = new double[rowCount * columnCount];
            for (int i = 0; i < rowCount; i++)
            {
                row = (Array)rows.GetValue(i);
                for (int j = 0; j < columnCount; j++)
                {
                    object item = row.GetValue(j);
                    // Non-double cells stay 0. An error cell stops the flattening and is returned
                    // unless skipErrors is set, in which case it stays 0.
                    if (item is double)
                        result[i * columnCount + j] = (double)item;
                    else if (item is ErrorValue2 && !skipErrors)
                        return item;
                }
            }
            return result;
        }

        object parsed = ParseNumericText(value, useAlternateDates);
        if (parsed is ErrorValue2)
            return parsed;
        return new double[] { (double)parsed };
    }

    /// <summary>
    /// Appends the numbers in a value to the caller's list and returns null. The only other result
    /// is an error object, from a top-level error or a scalar that fails to parse. Inside jagged
    /// object arrays only double cells are added, so errors and text there are skipped silently.
    /// </summary>
    internal static object CollectValues(ArrayList list, object value, Cell cell, bool useAlternateDates)
    {
        if (value is ErrorValue2)
            return value;

        if (value is double[][])
        {
            double[][] matrix = (double[][])value;
            int width = matrix[0].Length;
            for (int i = 0; i < matrix.Length; i++)
            {
                if (matrix[i] == null)
                    continue;
                for (int j = 0; j < width; j++)
                    list.Add(matrix[i][j]);
            }
            return null;
        }

        if (value is Array)
        {
            object firstItem = ((Array)value).GetValue(0);
            if (!(firstItem is Array))
            {
                // A flat array must already be a double[] for this cast to succeed.
                double[] numbers = (double[])value;
                for (int i = 0; i < numbers.Length; i++)
                    list.Add(numbers[i]);
                return null;
            }

            Array rows = (Array)value;
            Array row = (Array)firstItem;
            int rowCount = rows.Length;
            int columnCount = row.Length;
            for (int i = 0; i < rowCount; i++)
            {
                row = (Array)rows.GetValue(i);
                for (int j = 0; j < columnCount; j++)
                {
                    object item = row.GetValue(j);
                    if (item is double)
                        list.Add(item);
                }
            }
            return null;
        }

        object parsed = ParseNumericText(value, useAlternateDates);
        if (parsed is ErrorValue2)
            return parsed;
        list.Add(parsed);
        return null;
    }

    /// <summary>
    /// Appends numbers like CollectValues, but for jagged object arrays each cell type is governed
    /// by a flag. The double-matrix, flat-array and scalar paths ignore the flags.
    /// </summary>
    internal static object CollectValuesWithFlags(ArrayList list, object value, Cell cell, bool ignoreBooleans, bool ignoreText, bool ignoreEmpty, bool ignoreErrorPlaceholder, bool useAlternateDates, bool ignoreErrors)
    {
        if (value is ErrorValue2)
            return value;

        if (value is double[][])
        {
            double[][] matrix = (double[][])value;
            int width = matrix[0].Length;
            for (int i = 0; i < matrix.Length; i++)
            {
                if (matrix[i] == null)
                    continue;
                for (int j = 0; j < width; j++)
                    list.Add(matrix[i][j]);
            }
            return null;
        }

        if (value is Array)
        {
            object firstItem = ((Array)value).GetValue(0);
            if (!(firstItem is Array))
            {
                double[] numbers = (double[])value;
                for (int i = 0; i < numbers.Length; i++)
                    list.Add(numbers[i]);
                return null;
            }

            Array rows = (Array)value;
            Array row = (Array)firstItem;
            int rowCount = rows.Length;
            int columnCount = row.Length;
            for (int i = 0; i < rowCount; i++)
            {
                row = (Array)rows.GetValue(i);
                // A null row ends the scan and returns the list itself rather than null.
                if (row == null)
                    return list;
                for (int j = 0; j < columnCount; j++)
                {
                    object item = row.GetValue(j);
                    if (item == null)
                    {
                        if (!ignoreEmpty)
                            list.Add(0d);
                        continue;
                    }
                    // An error cell first adds a 0 placeholder unless ignoreErrorPlaceholder is
                    // set. It is then either skipped, when ignoreErrors is set, or returned as the
                    // result.
                    if (item is ErrorValue2)
                    {
                        if (!ignoreErrorPlaceholder)
                            list.Add(0d);
                        if (ignoreErrors)
                            continue;
                        return item;
                    }

                    TypeCode typeCode = Type.GetTypeCode(item.GetType());
                    if (typeCode == TypeCode.Boolean)
                    {
                        if (!ignoreBooleans)
                            list.Add((bool)item ? 1d : 0d);
                    }
                    else if (typeCode == TypeCode.Int32)
                    {
                        list.Add((double)(int)item);
                    }
                    else
                    {
                        switch (typeCode)
                        {
                            case TypeCode.Double:
                                list.Add(item);
                                break;
                            case TypeCode.DateTime:
                                list.Add(FormatDetector.ToSerialDate((DateTime)item, useAlternateDates));
                                break;
                            // Text is never parsed here. It contributes 0 unless ignoreText is
                            // set.
                            case TypeCode.String:
                                if (!ignoreText)
                                    list.Add(0d);
                                break;
                        }
                    }
                }
            }
            return null;
        }

        object parsed = ParseNumericText(value, useAlternateDates);
        if (parsed is ErrorValue2)
            return parsed;
        list.Add(parsed);
        return null;
    }

    /// <summary>
    /// Converts a value into a flat, row-major DateTime[] through FormatDetector.ToDateTimeValue.
    /// Errors are returned instead of an array.
    /// </summary>
    internal static object ToDateArray(object value, Cell cell, bool useAlternateDates)
    {
        if (value is ErrorValue2)
            return value;

        if (value is double[][])
        {
            double[][] matrix = (double[][])value;
            int width = matrix[0].Length;
            DateTime[] flat = new DateTime[matrix.Length * width];
            for (int i = 0; i < matrix.Length; i++)
            {
                if (matrix[i] == null)
                    continue;
                for (int j = 0; j < width; j++)
                    flat[i * width + j] = FormatDetector.ToDateTimeValue(matrix[i][j], useAlternateDates);
            }
            return flat;
        }

        if (value is Array)
        {
            object firstItem = ((Array)value).GetValue(0);
            DateTime[] result;
            if (!(firstItem is Array))
            {
                double[] numbers = (double[])value;
                result = new DateTime[numbers.Length];
                for (int i = 0; i < numbers.Length; i++)
                    result[i] = FormatDetector.ToDateTimeValue(numbers[i], useAlternateDates);
                return result;
            }

            Array rows = (Array)value;
            Array row = (Array)firstItem;
            int rowCount = rows.Length;
            int columnCount = row.Length;
            result = new DateTime[rowCount * columnCount];
            for (int i = 0; i < rowCount; i++)
            {
                row = (Array)rows.GetValue(i);
                for (int j = 0; j < columnCount; j++)
                {
                    // Cells of jagged object arrays go through ParseNumericText first, so null
                    // converts from serial 0, text is parsed, and the first error cell is
                    // returned.
                    object parsedItem = ParseNumericText(row.GetValue(j), useAlternateDates);
                    if (parsedItem is ErrorValue2)
                        return parsedItem;
                    result[i * columnCount + j] = FormatDetector.ToDateTimeValue((double)parsedItem, useAlternateDates);
                }
            }
            return result;
        }

        object parsed = ParseNumericText(value, useAlternateDates);
        if (parsed is ErrorValue2)
            return parsed;
        return new DateTime[] { FormatDetector.ToDateTimeValue((double)parsed, useAlternateDates) };
    }

    /// <summary>
    /// Splits on commas outside single quotes, where a doubled quote inside quotes stands for one
    /// quote. For example "'it''s',x" gives "'it''s'" and "x".
    /// </summary>
    internal static string[] SplitTopLevel(string text)
    {
        if (text.IndexOf('\'') == -1)
            return text.Split(',');

        ArrayList parts = new ArrayList();
        char[] chars = text.ToCharArray();
        bool inQuotes = false;
        int start = 0;
        for (int i = 0; i < chars.Length; i++)
        {
            char current = chars[i];
            if (current == '\'')
            {
                // The second quote of a doubled pair is skipped, so it does not end the quoted
                // run.
                if (inQuotes && i + 1 < chars.Length && chars[i + 1] == '\'')
                    i++;
                else
                    inQuotes = !inQuotes;
            }
            else if (!inQuotes && current == ',')
            {
                parts.Add(new string(chars, start, i - start));
                start = i + 1;
            }
        }

        // When quotes are present but no comma lies outside them, the result is null rather than a
        // one-element array.
        if (parts.Count == 0)
            return null;

        parts.Add(new string(chars, start, chars.Length - start));
        string[] result = new string[parts.Count];
        for (int i = 0; i < parts.Count; i++)
            result[i] = (string)parts[i];
        return result;
    }

    /// <summary>
    /// Null gives false, errors pass through, and numbers and date serials are true when non-zero.
    /// Text and all other types return a value from RecordTableEnumerator.b instead of a bool.
    /// </summary>
    internal static object ToBooleanValue(object value, bool useAlternateDates)
    {
        if (value == null)
            return false;
        if (value is ErrorValue2)
            return value;

        TypeCode typeCode = Type.GetTypeCode(value.GetType());
        if (typeCode == TypeCode.Boolean)
            return (bool)value;

        switch (typeCode)
        {
            case TypeCode.Double:
                return (double)value != 0d;
            case TypeCode.DateTime:
                return FormatDetector.ToSerialDate((DateTime)value, useAlternateDates) != 0d;
            case TypeCode.String:
                return RecordTableEnumerator.b("", 14);
        }
        return RecordTableEnumerator.b("", 14);
    }

    /// <summary>
    /// Returns true only for bytes in the closed ranges 35–47, 57–61, 67–79, 89–93, 99–111 and
    /// 121–125. The second pair of ranges is the first pair plus 32, and the third pair is the
    /// first pair plus 64.
    /// </summary>
    internal static bool IsPrintableByte(byte value)
    {
        if ((value >= 35 && value <= 47)
            || (value >= 57 && value <= 61)
            || (value >= 67 && value <= 79)
            || (value >= 89 && value <= 93)
            || (value >= 99 && value <= 111)
            || (value >= 121 && value <= 125))
            return true;
        return false;
    }

    /// <summary>
    /// Returns the floor of a numeric value, rounding toward negative infinity, so "3.7" gives 3
    /// and "-3.7" gives -4. Booleans give 1 or 0 and null gives 0. Arrays are delegated to
    /// JaggedArrayMath.ConvertJagged, and any other type gives the #VALUE-style error.
    /// </summary>
    internal static object ToFlooredNumber(object value, bool useAlternateDates)
    {
        if (value == null)
            return 0d;
        if (value is ErrorValue2)
            return value;

        TypeCode typeCode = Type.GetTypeCode(value.GetType());
        if (typeCode == TypeCode.Boolean)
            return (bool)value ? 1d : 0d;

        switch (typeCode)
        {
            case TypeCode.Double:
                return Math.Floor((double)value);
            case TypeCode.DateTime:
                return Math.Floor(FormatDetector.ToSerialDate((DateTime)value, useAlternateDates));
            case TypeCode.String:
                {
                    string text = (string)value;
                    // Text must pass the numeric check, and a parse that still throws is caught
                    // and turned into the same error.
                    if (!SpreadsheetUtilities.IsNumericCandidate(text))
                        return ErrorValue2.Value;
                    object result;
                    try
                    {
                        double number = double.Parse(text);
                        result = Math.Floor(number);
                    }
                    catch
                    {
                        result = ErrorValue2.Value;
                    }
                    return result;
                }
        }

        if (!(value is Array))
            return ErrorValue2.Value;
        return JaggedArrayMath.ConvertJagged(value, useAlternateDates);
    }

    /// <summary>
    /// Extracts the single cell of a 1x1 jagged array. The outer element is cast to Array, so a
    /// flat one-element array makes this throw InvalidCastException rather than return false.
    /// </summary>
    internal static bool TryGetSingleElement(Array values, ref object element)
    {
        if (values.Length != 1)
            return false;
        Array inner = (Array)values.GetValue(0);
        if (inner.Length != 1)
            return false;
        element = inner.GetValue(0);
        return true;
    }

    /// <summary>
    /// True for every byte value of 96 or more.
    /// </summary>
    internal static bool IsLowercaseAscii(byte value)
    {
        return value >= 96;
    }

    /// <summary>
    /// True only for bytes from 40 to 95 inclusive.
    /// </summary>
    internal static bool IsLetterRangeByte(byte value)
    {
        if (value >= 40)
            return value < 96;
        return false;
    }

    /// <summary>
    /// Function index 1 gives Reference, 252 gives Array, and every other index gives Value.
    /// </summary>
    internal static OperandKind GetCellErrorCode(int functionIndex, GridlineMode mode)
    {
        if (functionIndex == 1)
            return OperandKind.Reference;
        if (functionIndex == 252)
            return OperandKind.Array;
        return OperandKind.Value;
    }

    /// <summary>
    /// Returns the argument kinds for a function index, or null for an unknown index. Indices 1 and
    /// 28 build new arrays only in Extended mode and otherwise share ReversedPairKinds. The grouped
    /// cases return shared RecordDefinition arrays, so callers must not modify the result.
    /// </summary>
    internal static OperandKind[] GetErrorArray(int functionIndex, GridlineMode mode)
    {
        switch (functionIndex)
        {
            case 1:
                if (mode != GridlineMode.Extended)
                    return RecordDefinition.ReversedPairKinds;
                return new OperandKind[] { OperandKind.Array, OperandKind.Reference };
            case 28:
                if (mode != GridlineMode.Extended)
                    return RecordDefinition.ReversedPairKinds;
                return new OperandKind[] { OperandKind.Value, OperandKind.Array };
            case 49:
            case 51:
                return new OperandKind[] { OperandKind.Reference, OperandKind.Reference, OperandKind.Value };
            case 50:
            case 52:
                return new OperandKind[] { OperandKind.Reference, OperandKind.Reference, OperandKind.Reference, OperandKind.Value };
            case 101:
            case 102:
                return new OperandKind[] { OperandKind.Value, OperandKind.Reference, OperandKind.Reference, OperandKind.Value };
            case 216:
                return new OperandKind[] { OperandKind.Value, OperandKind.Reference, OperandKind.Value };
            case 309:
                return new OperandKind[] { OperandKind.Value, OperandKind.Array };
            case 316:
            case 317:
                return new OperandKind[] { OperandKind.Array, OperandKind.Array, OperandKind.Value };
            case 345:
                return new OperandKind[] { OperandKind.Reference, OperandKind.Value, OperandKind.Reference };

            case 2: case 3: case 13: case 14: case 15: case 16: case 17: case 18:
            case 20: case 21: case 22: case 23: case 24: case 25: case 26: case 27:
            case 30: case 31: case 32: case 33: case 38: case 39: case 48:
            case 56: case 57: case 58: case 59: case 60:
            case 65: case 66: case 67: case 68: case 69: case 70: case 71: case 72: case 73:
            case 82: case 86: case 97: case 98: case 99: case 109:
            case 111: case 112: case 113: case 114: case 115: case 116: case 117: case 118:
            case 119: case 120: case 121: case 124: case 126: case 127: case 128: case 129:
            case 140: case 141: case 142: case 143: case 144: case 148: case 162:
            case 167: case 168: case 184: case 192: case 197: case 198:
            case 204: case 205: case 206: case 207: case 208: case 209: case 210: case 211:
            case 212: case 213: case 214: case 215: case 219: case 220: case 222:
            case 229: case 230: case 231: case 232: case 233: case 234: case 244: case 247: case 261:
            case 270: case 271: case 272: case 273: case 274: case 275: case 276: case 277:
            case 278: case 279: case 280: case 281: case 282: case 283: case 284: case 285:
            case 286: case 287: case 288: case 289: case 290: case 291: case 292: case 293:
            case 294: case 295: case 296: case 297: case 298: case 299: case 300: case 301:
            case 302: case 332: case 336: case 337: case 342: case 343:
            case 350: case 351: case 352: case 353: case 354: case 359:
                return RecordDefinition.ScalarKinds;

            case 0: case 4: case 5: case 6: case 7: case 8: case 9: case 12:
            case 36: case 37: case 40: case 41: case 42: case 43: case 44: case 45: case 46: case 47:
            case 75: case 76: case 77: case 105: case 130: case 131: case 169: case 183:
            case 191: case 193: case 194: case 195: case 196: case 199: case 227: case 235: case 269:
            case 318: case 319: case 320: case 321: case 322: case 323: case 347:
            case 360: case 361: case 362: case 363: case 364: case 365: case 366: case 367:
                return RecordDefinition.UnsetKinds;

            case 29: case 61: case 62: case 78:
            case 324: case 325: case 326: case 327: case 328: case 329: case 331: case 346:
                return RecordDefinition.PairKinds;

            case 83: case 163: case 164: case 165: case 228: case 252:
            case 303: case 304: case 305: case 306: case 307: case 308:
            case 310: case 311: case 312: case 313: case 314: case 315: case 330:
                return RecordDefinition.ListKinds;

            case 11: case 64: case 100: case 125: case 344:
                return RecordDefinition.ReversedPairKinds;
        }
        return null;
    }

    /// <summary>
    /// Errors pass through and non-boolean values use ToString. A null value throws at GetType, so
    /// callers must pass a value.
    /// </summary>
    internal static object ToTextValue(object value)
    {
        if (value is ErrorValue2)
            return value;

        TypeCode typeCode = Type.GetTypeCode(value.GetType());
        if (typeCode != TypeCode.Boolean)
            return value.ToString();
        if ((bool)value)
            return RecordTableEnumerator.b("", 4);
        return RecordTableEnumerator.b("", 4);
    }

    /// <summary>
    /// Works like ParseNumericText, with one addition for Date cells: their text is tried as a date
    /// before the numeric check, and if the date parse fails it falls through to the normal path. A
    /// trailing '%' scales the result by 0.01 and a leading currency sign is dropped, so "$12%"
    /// gives 0.12.
    /// </summary>
    internal static object ToNumericValue(object value, bool useAlternateDates, CellKind kind)
    {
        if (value == null)
            return 0d;
        if (value is ErrorValue2)
            return value;

        TypeCode typeCode = Type.GetTypeCode(value.GetType());
        if (typeCode == TypeCode.Boolean)
            return (bool)value ? 1d : 0d;

        switch (typeCode)
        {
            case TypeCode.Int16:
                return (double)(short)value;
            case TypeCode.Int32:
                return (double)(int)value;
            case TypeCode.Double:
                return (double)value;
            case TypeCode.DateTime:
                return FormatDetector.ToSerialDate((DateTime)value, useAlternateDates);
            case TypeCode.String:
                {
                    string text = (string)value;
                    double factor = 1d;
                    // The '%' is removed before the currency sign is checked, which is why "$12%"
                    // loses both symbols.
                    if (text.Length > 0 && text[text.Length - 1] == '%')
                    {
                        text = text.Substring(0, text.Length - 1).Trim();
                        factor = 0.01;
                    }
                    if (text.Length > 0)
                    {
                        char first = text[0];
                        if (first == '$' || first == '\u20AC' || first == '\uFFE1' || first == '\uFFE5')
                            text = text.Substring(1).Trim();
                    }

                    if (kind == CellKind.Date && Regex.IsMatch(text, RecordTableEnumerator.b("", 4), RegexOptions.IgnoreCase))
                    {
                        try
                        {
                            DateTime date = DateTime.Parse(text);
                            return FormatDetector.ToSerialDate(date, useAlternateDates) * factor;
                        }
                        catch
                        {
                        }
                    }

                    if (SpreadsheetUtilities.IsNumericCandidate(text))
                        return double.Parse(text) * factor;

                    if (!Regex.IsMatch(text, RecordTableEnumerator.b("", 4), RegexOptions.IgnoreCase))
                        return ErrorValue2.Value;
                    try
                    {
                        DateTime date = DateTime.Parse(text);
                        return FormatDetector.ToSerialDate(date, useAlternateDates) * factor;
                    }
                    catch
                    {
                        return ErrorValue2.Value;
                    }
                }
        }

        if (value is double[][])
        {
            double[][] matrix = (double[][])value;
            if (matrix.Length != 1)
                return ErrorValue2.Value;
            if (matrix[0].Length == 1)
                return matrix[0][0];
            return ErrorValue2.Value;
        }

        if (!(value is Array))
            return ErrorValue2.Value;

        object element = null;
        // The single element of a 1x1 array is converted by ParseNumericText, so the Date-kind
        // handling does not apply to it.
        if (!TryGetSingleElement((Array)value, ref element))
            return ErrorValue2.Value;
        return ParseNumericText(element, useAlternateDates);
    }

    /// <summary>
    /// The central scalar conversion behind the matrix and list helpers. Null gives 0 and booleans
    /// give 1 or 0. Text handles a trailing '%' and a leading currency sign, then is parsed as a
    /// current-culture number or, if it passes the pattern check, as a date serial. Anything else
    /// gives the #VALUE-style error.
    /// </summary>
    internal static object ParseNumericText(object value, bool useAlternateDates)
    {
        if (value == null)
            return 0d;
        if (value is ErrorValue2)
            return value;

        TypeCode typeCode = Type.GetTypeCode(value.GetType());
        if (typeCode == TypeCode.Boolean)
            return (bool)value ? 1d : 0d;

        switch (typeCode)
        {
            case TypeCode.Int16:
                return (double)(short)value;
            case TypeCode.Int32:
                return (double)(int)value;
            case TypeCode.Double:
                return (double)value;
            case TypeCode.DateTime:
                return FormatDetector.ToSerialDate((DateTime)value, useAlternateDates);
            case TypeCode.String:
                {
                    string text = (string)value;
                    double factor = 1d;
                    if (text.Length > 0 && text[text.Length - 1] == '%')
                    {
                        text = text.Substring(0, text.Length - 1).Trim();
                        factor = 0.01;
                    }
                    if (text.Length > 0)
                    {
                        char first = text[0];
                        if (first == '$' || first == '\u20AC' || first == '\uFFE1' || first == '\uFFE5')
                            text = text.Substring(1).Trim();
                    }

                    if (SpreadsheetUtilities.IsNumericCandidate(text))
                        return double.Parse(text) * factor;

                    if (!SpreadsheetUtilities.MatchesIgnoreCasePattern(text.Trim()))
                        return ErrorValue2.Value;
                    try
                    {
                        DateTime date = DateTime.Parse(text);
                        return FormatDetector.ToSerialDate(date, useAlternateDates) * factor;
                    }
                    catch
                    {
                        return ErrorValue2.Value;
                    }
                }
        }

        // A matrix counts only when it is exactly 1x1. Any other shape gives the error rather than
        // its first value.
        if (value is double[][])
        {
            double[][] matrix = (double[][])value;
            if (matrix.Length != 1)
                return ErrorValue2.Value;
            if (matrix[0].Length == 1)
                return matrix[0][0];
            return ErrorValue2.Value;
        }

        if (!(value is Array))
            return ErrorValue2.Value;

        object element = null;
        if (!TryGetSingleElement((Array)value, ref element))
            return ErrorValue2.Value;
        // Recursion unwraps a 1x1 jagged array and converts its single cell with the same rules.
        return ParseNumericText(element, useAlternateDates);
    }

    /// <summary>
    /// The same numeric conversion without any text handling. Text and every type not listed,
    /// arrays included, give 0 rather than an error.
    /// </summary>
    internal static object ToDoubleValue(object value, bool useAlternateDates)
    {
        if (value == null)
            return 0d;
        if (value is ErrorValue2)
            return value;

        TypeCode typeCode = Type.GetTypeCode(value.GetType());
        if (typeCode == TypeCode.Boolean)
            return (bool)value ? 1d : 0d;

        switch (typeCode)
        {
            case TypeCode.Int16:
                return (double)(short)value;
            case TypeCode.Int32:
                return (double)(int)value;
            case TypeCode.Double:
                return (double)value;
            case TypeCode.DateTime:
                return FormatDetector.ToSerialDate((DateTime)value, useAlternateDates);
            case TypeCode.String:
                return 0d;
        }
        return 0d;
    }

    /// <summary>
    /// Null gives an empty string, and a double matrix gives the text of its first element. Other
    /// arrays must be 1x1 with a non-null cell, otherwise the #VALUE-style error is returned.
    /// Non-boolean values use ToString, which formats numbers with the current culture.
    /// </summary>
    internal static object ToStringValue(object value)
    {
        if (value == null)
            return "";
        if (value is ErrorValue2)
            return value;

        if (value is double[][])
        {
            double[][] matrix = (double[][])value;
            return matrix[0][0].ToString();
        }

        if (value is Array)
        {
            Array array = (Array)value;
            if (array.Length > 1)
                return ErrorValue2.Value;
            // The outer element is cast to Array, so a flat one-element array throws here.
            array = (Array)array.GetValue(0);
            if (array.Length > 1)
                return ErrorValue2.Value;
            value = array.GetValue(0);
            if (value == null)
                return ErrorValue2.Value;
        }

        TypeCode typeCode = Type.GetTypeCode(value.GetType());
        if (typeCode != TypeCode.Boolean)
            return value.ToString();
        if ((bool)value)
            return RecordTableEnumerator.b("", 6);
        return RecordTableEnumerator.b("", 6);
    }

    /// <summary>
    /// Doubles are truncated toward zero and ints are used as is. Any other type leaves -1, which
    /// becomes -2 when oneBased is set. For example 3.9 with oneBased gives 2.
    /// </summary>
    internal static int IndexOfValue(Workbook2 workbook, object value, bool oneBased)
    {
        int index = -1;
        if (value is double)
            index = (int)ValueConverter.ToDouble(value);
        else if (value is int)
            index = (int)value;

        if (oneBased)
            index--;
        return index;
    }

    /// <summary>
    /// Adds a non-array value to the list unchanged. Array elements, and the elements of arrays one
    /// level down, are added as strings, and null elements are dropped.
    /// </summary>
    internal static void FlattenInto(ArrayList list, object value)
    {
        if (value == null)
            return;

        if (!(value is Array))
        {
            list.Add(value);
            return;
        }

        Array items = (Array)value;
        for (int i = 0; i < items.Length; i++)
        {
            object item = items.GetValue(i);
            if (item == null)
                continue;
            if (item is Array)
            {
                Array inner = (Array)item;
                for (int j = 0; j < inner.Length; j++)
                {
                    object innerItem = inner.GetValue(j);
                    if (innerItem != null)
                        list.Add(innerItem.ToString());
                }
            }
            else
            {
                list.Add(item.ToString());
            }
        }
    }

    /// <summary>
    /// Adds a value's elements to the list without changing them, keeping nulls that sit inside
    /// arrays. The first element decides the layout, and when it is an array every other element is
    /// cast to Array as well.
    /// </summary>
    internal static void FlattenValues(ArrayList list, object value)
    {
        if (value == null)
            return;

        if (!(value is Array))
        {
            list.Add(value);
            return;
        }

        Array items = (Array)value;
        object firstItem = items.GetValue(0);
        if (firstItem is Array)
        {
            for (int i = 0; i < items.Length; i++)
            {
                Array inner = (Array)items.GetValue(i);
                for (int j = 0; j < inner.Length; j++)
                    list.Add(inner.GetValue(j));
            }
        }
        else
        {
            for (int i = 0; i < items.Length; i++)
                list.Add(items.GetValue(i));
        }
    }

    /// <summary>
    /// Parses an A1-style address into zero-based row and column. "ab12" upper-cases to AB12, whose
    /// letters give 1*26+2 = 28, so column 27, and row 12 gives 11. The address must start with a
    /// letter and end with a digit.
    /// </summary>
    internal static bool TryParseCellAddress(string address, out int row, out int column)
    {
        row = column = 0;
        if (address == null || !char.IsLetter(address, 0) || !char.IsDigit(address, address.Length - 1))
            return false;

        address = address.ToUpper();
        column = 0;
        int index = 0;
        for (; index < address.Length && char.IsLetter(address[index]); index++)
            column = column * 26 + address[index] - 'A' + 1;

        // The letter loop is one-based, so one is subtracted. With no letters the column stays 0.
        if (column > 0)
            column--;

        try
        {
            // Everything after the letters must be an integer. Text like "1B2" or one that
            // overflows makes int.Parse throw, and the catch returns false. A row of 0 is left at
            // 0, so "A0" parses like "A1".
            row = int.Parse(address.Substring(index));
            if (row > 0)
                row--;
        }
        catch (Exception)
        {
            return false;
        }

        // The limits are zero-based, allowing 1,048,576 rows and 16,384 columns.
        if (row > 1048575)
            return false;
        return column <= 16383;
    }
}
