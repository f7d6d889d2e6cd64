/*
 * Converts between the program's enums and their text or numeric codes in both directions, and
 * reads or writes a few pieces of range and string data. Most mappings come in pairs: a switch
 * that turns an enum member into text or an int, and a parser that goes back and falls to a fixed
 * default when the input matches nothing. The two name parsers keep their lookup dictionaries in
 * static fields of LookupTables. Those dictionaries are built on the first call and reused by
 * every later call. ReadPrefixedString advances a caller-owned offset through a byte buffer.
 * StripWorkbookPrefix and BuildRangeReference take apart and assemble range text for a worksheet.
 */
using System;
using System.Collections.Generic;
using System.Text;
/// <summary>
/// Declares no fields and only static members, so callers use it without an instance. The only
/// state it touches is the two dictionaries stored in LookupTables.
/// </summary>
internal class SpreadsheetCodec
{
    /// <summary>
    /// Maps each of the three anchor modes to its text form. ParseMode is the reverse and checks
    /// the same three modes in the same order.
    /// </summary>
    internal static string ModeToText(AnchorMode mode)
    {
        switch (mode)
        {
            case AnchorMode.TwoCell:
                return "";
            case AnchorMode.OneCell:
                return "";
            case AnchorMode.Absolute:
                return "";
        }
        // Reached only for a value outside the three named members, such as an integer cast to
        // AnchorMode. It returns a fixed fallback literal instead of throwing.
        return "";
    }
    /// <summary>
    /// Compares the input against each mode's text in the order TwoCell, OneCell, Absolute and
    /// returns the first match. String == is ordinal and case-sensitive, so text that differs only
    /// in letter case does not match.
    /// </summary>
    internal static AnchorMode ParseMode(string text)
    {
        if (text == "")
        {
            return AnchorMode.TwoCell;
        }
        if (text == "")
        {
            return AnchorMode.OneCell;
        }
        if (text == "")
        {
            return AnchorMode.Absolute;
        }
        // Unmatched text, including null, becomes Absolute rather than an error, so a caller
        // cannot tell an unknown mode from an explicit Absolute.
        return AnchorMode.Absolute;
    }
    /// <summary>
    /// Decodes a stored validation type number from 0 to 7 into the enum. For those eight values it
    /// is the exact inverse of KindToInt.
    /// </summary>
    internal static DataValidationType IntToKind(int value)
    {
        // The codes form a contiguous range starting at 0, in the same order KindToInt writes
        // them. A new validation type has to be added to both switches with the same number.
        switch (value)
        {
            case 0:
                return DataValidationType.AnyValue;
            case 1:
                return DataValidationType.WholeNumber;
            case 2:
                return DataValidationType.Decimal;
            case 3:
                return DataValidationType.List;
            case 4:
                return DataValidationType.Date;
            case 5:
                return DataValidationType.Time;
            case 6:
                return DataValidationType.TextLength;
            case 7:
                return DataValidationType.Custom;
        }
        // Any number outside 0 to 7, for example 8 or -1, falls back to AnyValue. So IntToKind(8)
        // followed by KindToInt yields 0, and the unknown code is not preserved.
        return DataValidationType.AnyValue;
    }
    /// <summary>
    /// Gives the text form of each of the eight validation types, one case per member, in the same
    /// member order KindToInt uses.
    /// </summary>
    internal static string KindToText(DataValidationType kind)
    {
        switch (kind)
        {
            case DataValidationType.AnyValue:
                return "";
            case DataValidationType.WholeNumber:
                return "";
            case DataValidationType.Decimal:
                return "";
            case DataValidationType.List:
                return "";
            case DataValidationType.Date:
                return "";
            case DataValidationType.Time:
                return "";
            case DataValidationType.TextLength:
                return "";
            case DataValidationType.Custom:
                return "";
        }
        // Values outside the eight named members reach this fallback literal rather than an
        // exception.
        return "";
    }
    /// <summary>
    /// Encodes the validation type as the number IntToKind reads back, from AnyValue 0 through
    /// Custom 7. For each of the eight members, IntToKind(KindToInt(k)) returns k.
    /// </summary>
    internal static int KindToInt(DataValidationType kind)
    {
        // Keep these numbers identical to the cases in IntToKind. Changing one side alone makes
        // stored codes decode to a different type.
        switch (kind)
        {
            case DataValidationType.AnyValue:
                return 0;
            case DataValidationType.WholeNumber:
                return 1;
            case DataValidationType.Decimal:
                return 2;
            case DataValidationType.List:
                return 3;
            case DataValidationType.Date:
                return 4;
            case DataValidationType.Time:
                return 5;
            case DataValidationType.TextLength:
                return 6;
            case DataValidationType.Custom:
                return 7;
        }
        // An undefined enum value encodes as 0, the same code AnyValue uses, so it reads back as
        // AnyValue.
        return 0;
    }
    /// <summary>
    /// Turns a function name into a ValueKind6 member in two steps. A dictionary lookup gives a
    /// table index, then a switch turns the index into a member. A null name returns None before
    /// the table is touched.
    /// </summary>
    internal static ValueKind6 ParseFunctionId(string functionName)
    {
        if (functionName == null)
        {
            return ValueKind6.None;
        }
        // The table lives in a static field, so it is built on the first non-null call and every
        // later call reuses the same instance.
        if (LookupTables.LookupTable007 == null)
        {
            // The capacity of 65 matches the 65 entries below, indices 0 through 64, so the
            // dictionary holds them without growing.
            LookupTables.LookupTable007 = new Dictionary<string, int>(65)
            {
                {
                    "",
                    0
                },
                {
                    "",
                    1
                },
                {
                    "",
                    2
                },
                {
                    "",
                    3
                },
                {
                    "",
                    4
                },
                {
                    "",
                    5
                },
                {
                    "",
                    6
                },
                {
                    "",
                    7
                },
                {
                    "",
                    8
                },
                {
                    "",
                    9
                },
                {
                    "",
                    10
                },
                {
                    "",
                    11
                },
                {
                    "",
                    12
                },
                {
                    "",
                    13
                },
                {
                    "",
                    14
                },
                {
                    "",
                    15
                },
                {
                    "",
                    16
                },
                {
                    "",
                    17
                },
                {
                    "",
                    18
                },
                {
                    "",
                    19
                },
                {
                    "",
                    20
                },
                {
                    "",
                    21
                },
                {
                    "",
                    22
                },
                {
                    "",
                    23
                },
                {
                    "",
                    24
                },
                {
                    "",
                    25
                },
                {
                    "",
                    26
                },
                {
                    "",
                    27
                },
                {
                    "",
                    28
                },
                {
                    "",
                    29
                },
                {
                    "",
                    30
                },
                {
                    "",
                    31
                },
                {
                    "",
                    32
                },
                {
                    "",
                    33
                },
                {
                    "",
                    34
                },
                {
                    "",
                    35
                },
                {
                    "",
                    36
                },
                {
                    "",
                    37
                },
                {
                    "",
                    38
                },
                {
                    "",
                    39
                },
                {
                    "",
                    40
                },
                {
                    "",
                    41
                },
                {
                    "",
                    42
                },
                {
                    "",
                    43
                },
                {
                    "",
                    44
                },
                {
                    "",
                    45
                },
                {
                    "",
                    46
                },
                {
                    "",
                    47
                },
                {
                    "",
                    48
                },
                {
                    "",
                    49
                },
                {
                    "",
                    50
                },
                {
                    "",
                    51
                },
                {
                    "",
                    52
                },
                {
                    "",
                    53
                },
                {
                    "",
                    54
                },
                {
                    "",
                    55
                },
                {
                    "",
                    56
                },
                {
                    "",
                    57
                },
                {
                    "",
                    58
                },
                {
                    "",
                    59
                },
                {
                    "",
                    60
                },
                {
                    "",
                    61
                },
                {
                    "",
                    62
                },
                {
                    "",
                    63
                },
                {
                    "",
                    64
                }
            };
        }
        int i;
        // The dictionary uses the default string comparer, which is ordinal and case-sensitive. A
        // name that differs only in case is not found and ends at None.
        if (LookupTables.LookupTable007.TryGetValue(functionName, out i))
        {
            // The table index is not the member's number. Indices 0–27 map to Function0–27 and
            // 28–30 map to Function36–38. Indices 31–38 map to Function28–35, 39–54 map straight
            // again, and 55–64 map to Function56–65. Edits to the table or to this switch must
            // keep the two in step.
            switch (i)
            {
                case 0:
                    return ValueKind6.Function0;
                case 1:
                    return ValueKind6.Function1;
                case 2:
                    return ValueKind6.Function2;
                case 3:
                    return ValueKind6.Function3;
                case 4:
                    return ValueKind6.Function4;
                case 5:
                    return ValueKind6.Function5;
                case 6:
                    return ValueKind6.Function6;
                case 7:
                    return ValueKind6.Function7;
                case 8:
                    return ValueKind6.Function8;
                case 9:
                    return ValueKind6.Function9;
                case 10:
                    return ValueKind6.Function10;
                case 11:
                    return ValueKind6.Function11;
                case 12:
                    return ValueKind6.Function12;
                case 13:
                    return ValueKind6.Function13;
                case 14:
                    return ValueKind6.Function14;
                case 15:
                    return ValueKind6.Function15;
                case 16:
                    return ValueKind6.Function16;
                case 17:
                    return ValueKind6.Function17;
                case 18:
                    return ValueKind6.Function18;
                case 19:
                    return ValueKind6.Function19;
                case 20:
                    return ValueKind6.Function20;
                case 21:
                    return ValueKind6.Function21;
                case 22:
                    return ValueKind6.Function22;
                case 23:
                    return ValueKind6.Function23;
                case 24:
                    return ValueKind6.Function24;
                case 25:
                    return ValueKind6.Function25;
                case 26:
                    return ValueKind6.Function26;
                case 27:
                    return ValueKind6.Function27;
                case 28:
                    // Index 28 gives Function36, the start of the block that sits ahead of
                    // Function28–35 in table order.
                    return ValueKind6.Function36;
                case 29:
                    return ValueKind6.Function37;
                case 30:
                    return ValueKind6.Function38;
                case 31:
                    // Index 31 resumes at Function28, so Function28 through Function35 come after
                    // Function36–38 in the table.
                    return ValueKind6.Function28;
                case 32:
                    return ValueKind6.Function29;
                case 33:
                    return ValueKind6.Function30;
                case 34:
                    return ValueKind6.Function31;
                case 35:
                    return ValueKind6.Function32;
                case 36:
                    return ValueKind6.Function33;
                case 37:
                    return ValueKind6.Function34;
                case 38:
                    return ValueKind6.Function35;
                case 39:
                    // From index 39 up to 54, the index and the member number agree again.
                    return ValueKind6.Function39;
                case 40:
                    return ValueKind6.Function40;
                case 41:
                    return ValueKind6.Function41;
                case 42:
                    return ValueKind6.Function42;
                case 43:
                    return ValueKind6.Function43;
                case 44:
                    return ValueKind6.Function44;
                case 45:
                    return ValueKind6.Function45;
                case 46:
                    return ValueKind6.Function46;
                case 47:
                    return ValueKind6.Function47;
                case 48:
                    return ValueKind6.Function48;
                case 49:
                    return ValueKind6.Function49;
                case 50:
                    return ValueKind6.Function50;
                case 51:
                    return ValueKind6.Function51;
                case 52:
                    return ValueKind6.Function52;
                case 53:
                    return ValueKind6.Function53;
                case 54:
                    return ValueKind6.Function54;
                case 55:
                    // Here the numbering shifts by one: index 55 gives Function56, and no index
                    // yields Function55.
                    return ValueKind6.Function56;
                case 56:
                    return ValueKind6.Function57;
                case 57:
                    return ValueKind6.Function58;
                case 58:
                    return ValueKind6.Function59;
                case 59:
                    return ValueKind6.Function60;
                case 60:
                    return ValueKind6.Function61;
                case 61:
                    return ValueKind6.Function62;
                case 62:
                    return ValueKind6.Function63;
                case 63:
                    return ValueKind6.Function64;
                case 64:
                    return ValueKind6.Function65;
            }
        }
        // Reached when the name is not in the table. An index outside 0–64 would land here too,
        // but the table holds none.
        return ValueKind6.None;
    }
    /// <summary>
    /// The reverse of ParseFunctionId, from member to name text. Its cases run in member order
    /// rather than table order, so Function28–35 appear before Function36–38 here.
    /// </summary>
    internal static string FunctionIdToName(ValueKind6 function)
    {
        // Each case returns the name text for one member. ParseFunctionId reads names back only
        // through LookupTable007, so a name changed here must also change in that table for the
        // round trip to hold.
        switch (function)
        {
            case ValueKind6.Function0:
                return "";
            case ValueKind6.Function1:
                return "";
            case ValueKind6.Function2:
                return "";
            case ValueKind6.Function3:
                return "";
            case ValueKind6.Function4:
                return "";
            case ValueKind6.Function5:
                return "";
            case ValueKind6.Function6:
                return "";
            case ValueKind6.Function7:
                return "";
            case ValueKind6.Function8:
                return "";
            case ValueKind6.Function9:
                return "";
            case ValueKind6.Function10:
                return "";
            case ValueKind6.Function11:
                return "";
            case ValueKind6.Function12:
                return "";
            case ValueKind6.Function13:
                return "";
            case ValueKind6.Function14:
                return "";
            case ValueKind6.Function15:
                return "";
            case ValueKind6.Function16:
                return "";
            case ValueKind6.Function17:
                return "";
            case ValueKind6.Function18:
                return "";
            case ValueKind6.Function19:
                return "";
            case ValueKind6.Function20:
                return "";
            case ValueKind6.Function21:
                return "";
            case ValueKind6.Function22:
                return "";
            case ValueKind6.Function23:
                return "";
            case ValueKind6.Function24:
                return "";
            case ValueKind6.Function25:
                return "";
            case ValueKind6.Function26:
                return "";
            case ValueKind6.Function27:
                return "";
            case ValueKind6.Function28:
                return "";
            case ValueKind6.Function29:
                return "";
            case ValueKind6.Function30:
                return "";
            case ValueKind6.Function31:
                return "";
            case ValueKind6.Function32:
                return "";
            case ValueKind6.Function33:
                return "";
            case ValueKind6.Function34:
                return "";
            case ValueKind6.Function35:
                return "";
            case ValueKind6.Function36:
                return "";
            case ValueKind6.Function37:
                return "";
            case ValueKind6.Function38:
                return "";
            case ValueKind6.Function39:
                return "";
            case ValueKind6.Function40:
                return "";
            case ValueKind6.Function41:
                return "";
            case ValueKind6.Function42:
                return "";
            case ValueKind6.Function43:
                return "";
            case ValueKind6.Function44:
                return "";
            case ValueKind6.Function45:
                return "";
            case ValueKind6.Function46:
                return "";
            case ValueKind6.Function47:
                return "";
            case ValueKind6.Function48:
                return "";
            case ValueKind6.Function49:
                return "";
            case ValueKind6.Function50:
                return "";
            case ValueKind6.Function51:
                return "";
            case ValueKind6.Function52:
                return "";
            case ValueKind6.Function53:
                return "";
            case ValueKind6.Function54:
                return "";
            // The cases go from Function54 straight to Function56, so Function55 ends at the
            // fallback below.
            case ValueKind6.Function56:
                return "";
            case ValueKind6.Function57:
                return "";
            case ValueKind6.Function58:
                return "";
            case ValueKind6.Function59:
                return "";
            case ValueKind6.Function60:
                return "";
            case ValueKind6.Function61:
                return "";
            case ValueKind6.Function62:
                return "";
            case ValueKind6.Function63:
                return "";
            case ValueKind6.Function64:
                return "";
            case ValueKind6.Function65:
                return "";
        }
        // Members without a case, including None and Function55, return this fallback literal.
        return "";
    }
    /// <summary>
    /// Reports whether a function is one of the eight members Function56 through Function63. These
    /// are the members ParseFunctionId produces for table indices 55 to 62. Function64, Function65
    /// and all lower members return false.
    /// </summary>
    internal static bool IsExtendedFunction(ValueKind6 function)
    {
        // Membership comes from explicit case labels, not a numeric range check, so a new member
        // numbered inside that span is not extended unless it gets its own label.
        switch (function)
        {
            case ValueKind6.Function56:
            case ValueKind6.Function57:
            case ValueKind6.Function58:
            case ValueKind6.Function59:
            case ValueKind6.Function60:
            case ValueKind6.Function61:
            case ValueKind6.Function62:
            case ValueKind6.Function63:
                return true;
        }
        return false;
    }
    /// <summary>
    /// Reads a string that starts with one flag byte choosing the encoding, followed by the
    /// characters. length counts characters, not bytes. offset is passed by ref and on return
    /// points just past the string, so consecutive calls walk a buffer field by field.
    /// </summary>
    internal static string ReadPrefixedString(ref int offset, int length, byte[] buffer)
    {
        // If the buffer is shorter than the flag byte plus the character bytes, the indexer or
        // GetString throws before offset is advanced, so offset is left unchanged.
        string text = null;
        // A nonzero flag means two bytes per character in UTF-16 little-endian, the encoding
        // Encoding.Unicode decodes.
        if (buffer[offset] != 0)
        {
            // Example: offset 10, length 3 and flag 1 read bytes 11 to 16 as three characters.
            text = Encoding.Unicode.GetString(buffer, offset + 1, length * 2);
            // The extra 1 skips the flag byte, so the example leaves offset at 17.
            offset += length * 2 + 1;
        }
        else
        {
            // A zero flag means one byte per character, decoded as ASCII, where bytes above 127
            // become '?'. With offset 10 and length 3 it reads bytes 11 to 13 and leaves offset at
            // 14.
            text = Encoding.ASCII.GetString(buffer, offset + 1, length);
            offset += length + 1;
        }
        return text;
    }
    /// <summary>
    /// Removes an optional bracketed workbook part and an optional sheet part from range text and
    /// returns the cell part. It returns null when the brackets are unclosed or the sheet name is
    /// not found. rangeText must be non-empty, because its first character is read without a length
    /// check.
    /// </summary>
    internal static string StripWorkbookPrefix(string rangeText, Worksheet2 sheet)
    {
        int index;
        // Example: "[Book1]'My Sheet'!A1:B2" becomes "'My Sheet'!A1:B2". The sheet part "'My
        // Sheet'" loses its quotes, the name My Sheet is looked up, and "A1:B2" is returned.
        if (rangeText[0] == '[')
        {
            // LastIndexOf finds the final ']', so any bracket inside the workbook part stays in
            // the discarded piece.
            index = rangeText.LastIndexOf(']');
            if (index == -1)
            {
                // An opening '[' with no closing ']' counts as malformed and yields null.
                return null;
            }
            rangeText = rangeText.Substring(index + 1);
        }
        // The last '!' is used, so a sheet name that itself contains '!' stays whole on the left
        // side.
        index = rangeText.LastIndexOf('!');
        if (index != -1)
        {
            string sheetName = rangeText.Substring(0, index);
            // A name starting with a quote has its first and last characters removed, on the
            // assumption that it ends with the matching quote.
            if (sheetName[0] == '\'')
            {
                sheetName = sheetName.Substring(1, sheetName.Length - 2);
            }
            // The name is looked up through the records reached from the given sheet.
            sheet = sheet.Records().FindByName(sheetName);
            if (sheet == null)
            {
                // A missing sheet returns null, the same result as unclosed brackets, so callers
                // see a single failure value for both cases.
                return null;
            }
            // Only the text after '!' is returned. Text without '!' comes back unchanged apart
            // from any stripped workbook part.
            rangeText = rangeText.Substring(index + 1);
        }
        return rangeText;
    }
    /// <summary>
    /// Writes an absolute reference for bounds, starting with the caller's prefix. FirstY and LastY
    /// supply the column, and FirstX and LastX supply the row, which is zero-based and written one
    /// higher.
    /// </summary>
    internal static string BuildRangeReference(RangeBounds bounds, string prefix)
    {
        // A single StringBuilder collects the prefix, the first corner and the optional second
        // corner in one pass.
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append(prefix).Append("");
        stringBuilder.Append('$');
        // Column letters for the first corner come from FormatDetector.ColumnNumberToLetters
        // applied to FirstY.
        stringBuilder.Append(FormatDetector.ColumnNumberToLetters(bounds.FirstY));
        stringBuilder.Append('$');
        // Rows are counted from 0, so FirstX 4 is written as row 5, formatted through
        // EnumTextConverter2.ToInvariantString.
        stringBuilder.Append(EnumTextConverter2.ToInvariantString(bounds.FirstX + 1));
        // A single cell, where both corners coincide, stops after the first corner. Any difference
        // in column or row adds the second corner. With FirstY=LastY=1 and FirstX=LastX=0 one cell
        // is written; changing LastX to 9 appends a corner with row 10.
        if (bounds.FirstY != bounds.LastY || bounds.FirstX != bounds.LastX)
        {
            // After the separator literals come the last corner's column letters from LastY, then
            // a '$' and LastX+1.
            stringBuilder.Append("").Append("");
            stringBuilder.Append(FormatDetector.ColumnNumberToLetters(bounds.LastY));
            stringBuilder.Append('$');
            stringBuilder.Append(EnumTextConverter2.ToInvariantString(bounds.LastX + 1));
        }
        return stringBuilder.ToString();
    }
    /// <summary>
    /// Gives the text for each of the 86 token types, Token0 through Token85, one case per member
    /// in enum order. ParseTokenType maps the same text back.
    /// </summary>
    internal static string TokenTypeToText(CellKind3 tokenType)
    {
        switch (tokenType)
        {
            case CellKind3.Token0:
                return "";
            case CellKind3.Token1:
                return "";
            case CellKind3.Token2:
                return "";
            case CellKind3.Token3:
                return "";
            case CellKind3.Token4:
                return "";
            case CellKind3.Token5:
                return "";
            case CellKind3.Token6:
                return "";
            case CellKind3.Token7:
                return "";
            case CellKind3.Token8:
                return "";
            case CellKind3.Token9:
                return "";
            case CellKind3.Token10:
                return "";
            case CellKind3.Token11:
                return "";
            case CellKind3.Token12:
                return "";
            case CellKind3.Token13:
                return "";
            case CellKind3.Token14:
                return "";
            case CellKind3.Token15:
                return "";
            case CellKind3.Token16:
                return "";
            case CellKind3.Token17:
                return "";
            case CellKind3.Token18:
                return "";
            case CellKind3.Token19:
                return "";
            case CellKind3.Token20:
                return "";
            case CellKind3.Token21:
                return "";
            case CellKind3.Token22:
                return "";
            case CellKind3.Token23:
                return "";
            case CellKind3.Token24:
                return "";
            case CellKind3.Token25:
                return "";
            case CellKind3.Token26:
                return "";
            case CellKind3.Token27:
                return "";
            case CellKind3.Token28:
                return "";
            case CellKind3.Token29:
                return "";
            case CellKind3.Token30:
                return "";
            case CellKind3.Token31:
                return "";
            case CellKind3.Token32:
                return "";
            case CellKind3.Token33:
                return "";
            case CellKind3.Token34:
                return "";
            case CellKind3.Token35:
                return "";
            case CellKind3.Token36:
                return "";
            case CellKind3.Token37:
                return "";
            case CellKind3.Token38:
                return "";
            case CellKind3.Token39:
                return "";
            case CellKind3.Token40:
                return "";
            case CellKind3.Token41:
                return "";
            case CellKind3.Token42:
                return "";
            case CellKind3.Token43:
                return "";
            case CellKind3.Token44:
                return "";
            case CellKind3.Token45:
                return "";
            case CellKind3.Token46:
                return "";
            case CellKind3.Token47:
                return "";
            case CellKind3.Token48:
                return "";
            case CellKind3.Token49:
                return "";
            case CellKind3.Token50:
                return "";
            case CellKind3.Token51:
                return "";
            case CellKind3.Token52:
                return "";
            case CellKind3.Token53:
                return "";
            case CellKind3.Token54:
                return "";
            case CellKind3.Token55:
                return "";
            case CellKind3.Token56:
                return "";
            case CellKind3.Token57:
                return "";
            case CellKind3.Token58:
                return "";
            case CellKind3.Token59:
                return "";
            case CellKind3.Token60:
                return "";
            case CellKind3.Token61:
                return "";
            case CellKind3.Token62:
                return "";
            case CellKind3.Token63:
                return "";
            case CellKind3.Token64:
                return "";
            case CellKind3.Token65:
                return "";
            case CellKind3.Token66:
                return "";
            case CellKind3.Token67:
                return "";
            case CellKind3.Token68:
                return "";
            case CellKind3.Token69:
                return "";
            case CellKind3.Token70:
                return "";
            case CellKind3.Token71:
                return "";
            case CellKind3.Token72:
                return "";
            case CellKind3.Token73:
                return "";
            case CellKind3.Token74:
                return "";
            case CellKind3.Token75:
                return "";
            case CellKind3.Token76:
                return "";
            case CellKind3.Token77:
                return "";
            case CellKind3.Token78:
                return "";
            case CellKind3.Token79:
                return "";
            case CellKind3.Token80:
                return "";
            case CellKind3.Token81:
                return "";
            case CellKind3.Token82:
                return "";
            case CellKind3.Token83:
                return "";
            case CellKind3.Token84:
                return "";
            case CellKind3.Token85:
                return "";
        }
        // Values outside Token0–Token85 return this fallback literal.
        return "";
    }
    /// <summary>
    /// Uses the same scheme as ParseFunctionId: a null check, then a lazily built name-to-index
    /// table, then an index-to-member switch. Here the index and the token number match one for
    /// one.
    /// </summary>
    internal static CellKind3 ParseTokenType(string tokenName)
    {
        // Null maps to Token85, the same member returned for unknown names below, so Token85 is
        // the catch-all result.
        if (tokenName == null)
        {
            return CellKind3.Token85;
        }
        // Built once into a static LookupTables field and shared by all later calls.
        if (LookupTables.LookupTable008 == null)
        {
            // Holds 86 entries, indices 0 to 85, one per token member, matching the initial
            // capacity.
            LookupTables.LookupTable008 = new Dictionary<string, int>(86)
            {
                {
                    "",
                    0
                },
                {
                    "",
                    1
                },
                {
                    "",
                    2
                },
                {
                    "",
                    3
                },
                {
                    "",
                    4
                },
                {
                    "",
                    5
                },
                {
                    "",
                    6
                },
                {
                    "",
                    7
                },
                {
                    "",
                    8
                },
                {
                    "",
                    9
                },
                {
                    "",
                    10
                },
                {
                    "",
                    11
                },
                {
                    "",
                    12
                },
                {
                    "",
                    13
                },
                {
                    "",
                    14
                },
                {
                    "",
                    15
                },
                {
                    "",
                    16
                },
                {
                    "",
                    17
                },
                {
                    "",
                    18
                },
                {
                    "",
                    19
                },
                {
                    "",
                    20
                },
                {
                    "",
                    21
                },
                {
                    "",
                    22
                },
                {
                    "",
                    23
                },
                {
                    "",
                    24
                },
                {
                    "",
                    25
                },
                {
                    "",
                    26
                },
                {
                    "",
                    27
                },
                {
                    "",
                    28
                },
                {
                    "",
                    29
                },
                {
                    "",
                    30
                },
                {
                    "",
                    31
                },
                {
                    "",
                    32
                },
                {
                    "",
                    33
                },
                {
                    "",
                    34
                },
                {
                    "",
                    35
                },
                {
                    "",
                    36
                },
                {
                    "",
                    37
                },
                {
                    "",
                    38
                },
                {
                    "",
                    39
                },
                {
                    "",
                    40
                },
                {
                    "",
                    41
                },
                {
                    "",
                    42
                },
                {
                    "",
                    43
                },
                {
                    "",
                    44
                },
                {
                    "",
                    45
                },
                {
                    "",
                    46
                },
                {
                    "",
                    47
                },
                {
                    "",
                    48
                },
                {
                    "",
                    49
                },
                {
                    "",
                    50
                },
                {
                    "",
                    51
                },
                {
                    "",
                    52
                },
                {
                    "",
                    53
                },
                {
                    "",
                    54
                },
                {
                    "",
                    55
                },
                {
                    "",
                    56
                },
                {
                    "",
                    57
                },
                {
                    "",
                    58
                },
                {
                    "",
                    59
                },
                {
                    "",
                    60
                },
                {
                    "",
                    61
                },
                {
                    "",
                    62
                },
                {
                    "",
                    63
                },
                {
                    "",
                    64
                },
                {
                    "",
                    65
                },
                {
                    "",
                    66
                },
                {
                    "",
                    67
                },
                {
                    "",
                    68
                },
                {
                    "",
                    69
                },
                {
                    "",
                    70
                },
                {
                    "",
                    71
                },
                {
                    "",
                    72
                },
                {
                    "",
                    73
                },
                {
                    "",
                    74
                },
                {
                    "",
                    75
                },
                {
                    "",
                    76
                },
                {
                    "",
                    77
                },
                {
                    "",
                    78
                },
                {
                    "",
                    79
                },
                {
                    "",
                    80
                },
                {
                    "",
                    81
                },
                {
                    "",
                    82
                },
                {
                    "",
                    83
                },
                {
                    "",
                    84
                },
                {
                    "",
                    85
                }
            };
        }
        int i;
        // The lookup is ordinal and case-sensitive, as with the function table.
        if (LookupTables.LookupTable008.TryGetValue(tokenName, out i))
        {
            // Index n returns Token n for every n from 0 to 85, so unlike the function table there
            // is no reordering to keep in step.
            switch (i)
            {
                case 0:
                    return CellKind3.Token0;
                case 1:
                    return CellKind3.Token1;
                case 2:
                    return CellKind3.Token2;
                case 3:
                    return CellKind3.Token3;
                case 4:
                    return CellKind3.Token4;
                case 5:
                    return CellKind3.Token5;
                case 6:
                    return CellKind3.Token6;
                case 7:
                    return CellKind3.Token7;
                case 8:
                    return CellKind3.Token8;
                case 9:
                    return CellKind3.Token9;
                case 10:
                    return CellKind3.Token10;
                case 11:
                    return CellKind3.Token11;
                case 12:
                    return CellKind3.Token12;
                case 13:
                    return CellKind3.Token13;
                case 14:
                    return CellKind3.Token14;
                case 15:
                    return CellKind3.Token15;
                case 16:
                    return CellKind3.Token16;
                case 17:
                    return CellKind3.Token17;
                case 18:
                    return CellKind3.Token18;
                case 19:
                    return CellKind3.Token19;
                case 20:
                    return CellKind3.Token20;
                case 21:
                    return CellKind3.Token21;
                case 22:
                    return CellKind3.Token22;
                case 23:
                    return CellKind3.Token23;
                case 24:
                    return CellKind3.Token24;
                case 25:
                    return CellKind3.Token25;
                case 26:
                    return CellKind3.Token26;
                case 27:
                    return CellKind3.Token27;
                case 28:
                    return CellKind3.Token28;
                case 29:
                    return CellKind3.Token29;
                case 30:
                    return CellKind3.Token30;
                case 31:
                    return CellKind3.Token31;
                case 32:
                    return CellKind3.Token32;
                case 33:
                    return CellKind3.Token33;
                case 34:
                    return CellKind3.Token34;
                case 35:
                    return CellKind3.Token35;
                case 36:
                    return CellKind3.Token36;
                case 37:
                    return CellKind3.Token37;
                case 38:
                    return CellKind3.Token38;
                case 39:
                    return CellKind3.Token39;
                case 40:
                    return CellKind3.Token40;
                case 41:
                    return CellKind3.Token41;
                case 42:
                    return CellKind3.Token42;
                case 43:
                    return CellKind3.Token43;
                case 44:
                    return CellKind3.Token44;
                case 45:
                    return CellKind3.Token45;
                case 46:
                    return CellKind3.Token46;
                case 47:
                    return CellKind3.Token47;
                case 48:
                    return CellKind3.Token48;
                case 49:
                    return CellKind3.Token49;
                case 50:
                    return CellKind3.Token50;
                case 51:
                    return CellKind3.Token51;
                case 52:
                    return CellKind3.Token52;
                case 53:
                    return CellKind3.Token53;
                case 54:
                    return CellKind3.Token54;
                case 55:
                    return CellKind3.Token55;
                case 56:
                    return CellKind3.Token56;
                case 57:
                    return CellKind3.Token57;
                case 58:
                    return CellKind3.Token58;
                case 59:
                    return CellKind3.Token59;
                case 60:
                    return CellKind3.Token60;
                case 61:
                    return CellKind3.Token61;
                case 62:
                    return CellKind3.Token62;
                case 63:
                    return CellKind3.Token63;
                case 64:
                    return CellKind3.Token64;
                case 65:
                    return CellKind3.Token65;
                case 66:
                    return CellKind3.Token66;
                case 67:
                    return CellKind3.Token67;
                case 68:
                    return CellKind3.Token68;
                case 69:
                    return CellKind3.Token69;
                case 70:
                    return CellKind3.Token70;
                case 71:
                    return CellKind3.Token71;
                case 72:
                    return CellKind3.Token72;
                case 73:
                    return CellKind3.Token73;
                case 74:
                    return CellKind3.Token74;
                case 75:
                    return CellKind3.Token75;
                case 76:
                    return CellKind3.Token76;
                case 77:
                    return CellKind3.Token77;
                case 78:
                    return CellKind3.Token78;
                case 79:
                    return CellKind3.Token79;
                case 80:
                    return CellKind3.Token80;
                case 81:
                    return CellKind3.Token81;
                case 82:
                    return CellKind3.Token82;
                case 83:
                    return CellKind3.Token83;
                case 84:
                    return CellKind3.Token84;
                // Index 85 also gives Token85, so a caller cannot tell this token, given by name,
                // from an unknown or null name.
                case 85:
                    return CellKind3.Token85;
            }
        }
        // A name not in the table falls through to Token85 as well.
        return CellKind3.Token85;
    }
}
