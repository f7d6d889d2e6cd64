/*
 * Turns the text label of a SpreadsheetNode into a tagged byte array and stores it as the node's
 * payload. EncodeLiteral encodes constant values: empty text, quoted strings, error literals,
 * numbers, booleans, and other text as a Unicode string. EncodeToken encodes formula operands,
 * trying these in order: quoted string, number, comma union, unquoted name, bracketed name and
 * finally a cell reference. EncodeReference parses a reference with an optional prefix before '!'.
 * When IsLocked() is true, relative coordinates are stored as offsets from firstColumn and
 * firstRow. Text that cannot be parsed as a reference, and any exception, falls back to
 * EncodeNamedToken.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;

internal partial class CellReferenceParser2
{
    private void EncodeLiteral(SpreadsheetNode node)
    {
        string constValue = node.Label();

        // Null or empty text gets a nine-byte payload of zeros, with no type tag set.
        if (constValue == null || constValue.Length == 0)
        {
            node.Payload(new byte[9]);
            return;
        }

        //If surrounded by quotation marks then it is a string
        if (constValue[0] == '\"')
        {
            // Strips the first and last characters, so the label "\"ab\"" becomes "ab". A
            // non-empty string leaves this chain and is written by the Unicode string block at the
            // end of the method.
            constValue = constValue.Substring(1, constValue.Length - 2);
            if (constValue.Length == 0)
            {
                // An empty quoted string ("\"\"") gets a four-byte string payload: the string tag
                // plus a zero length and a zero flag byte.
                node.Payload(new byte[4]);
                node.Payload()[0] = 0x02;
                return;
            }
        }
        else if (AddressEncoder.IsErrorValue(constValue))
        {
            node.Payload(new byte[9]);
            node.Payload()[0] = 0x10;
            // Each listed error text maps to its own code in byte 1. An error value not listed
            // here keeps a zero in byte 1.
            switch (constValue)
            {
                case "#NULL!":
                    node.Payload()[1] = 0x00;
                    break;
                case "#DIV/0!":
                    node.Payload()[1] = 0x07;
                    break;
                case "#VALUE!":
                    node.Payload()[1] = 0x0f;
                    break;
                case "#REF!":
                    node.Payload()[1] = 0x17;
                    break;
                case "#NAME?":
                    node.Payload()[1] = 0x1d;
                    break;
                case "#NUM!":
                    node.Payload()[1] = 0x24;
                    break;
                case "#N/A":
                    node.Payload()[1] = 0x2a;
                    break;
            }
            return;
        }
        else if (NameValidator.IsNumber(constValue))
        {
            // Parsing with the invariant culture makes "1.5" read the same way under any locale.
            // The eight bytes of the double follow the tag byte.
            double x = double.Parse(constValue, CultureInfo.InvariantCulture);
            node.Payload(new byte[9]);
            node.Payload()[0] = 0x01;
            Array.Copy(BitConverter.GetBytes(x), 0, node.Payload(), 1, 8);
            return;
        }
        else if (constValue.ToUpper().Equals("TRUE"))
        {
            node.Payload(new byte[9]);
            node.Payload()[0] = 0x04;
            node.Payload()[1] = 0x01;
            return;
        }
        else if (constValue.ToUpper().Equals("FALSE"))
        {
            // FALSE uses the same tag as TRUE and leaves byte 1 at zero.
            node.Payload(new byte[9]);
            node.Payload()[0] = 0x04;
            return;
        }

        //Everything else is written as a unicode string
        node.Payload(new byte[4 + constValue.Length * 2]);
        node.Payload()[0] = 0x02;
        Array.Copy(BitConverter.GetBytes(constValue.Length), 0, node.Payload(), 1, 2);
        node.Payload()[3] = 0x01;
        Array.Copy(Encoding.Unicode.GetBytes(constValue), 0, node.Payload(), 4, constValue.Length * 2);
    }

    private void EncodeToken(SpreadsheetNode node, ValueKind2 kind)
    {
        string text = node.Label();

        //If surrounded by quotation marks then it is a string
        if (text[0] == '\"' && text[text.Length - 1] == '\"')
        {
            // The character count between the quotes must fit in the single length byte written at
            // payload index 1, so more than 255 characters is rejected.
            if (text.Length - 2 > 255)
            {
                throw new FormulaException3(ErrorCode.Formula_String_Too_Long, errorMessage);
            }
            if (text == "")
            {
                node.Payload(new byte[3]);
                node.Payload()[0] = 0x17;
                return;
            }
            node.Label(text.Substring(1, text.Length - 2));
            node.Label(node.Label().Replace("", ""));
            byte[] arr = NameValidator.GetCompressedBytes(node.Label());
            // When the compressed form does not have one byte per character, the text is stored as
            // UTF-16 instead, and flag byte 2 is set to 0x01 to mark this. Otherwise the flag
            // stays zero and each character takes one byte.
            if (arr.Length != node.Label().Length)
            {
                arr = Encoding.Unicode.GetBytes(node.Label());
                node.Payload(new byte[arr.Length + 3]);
                node.Payload()[2] = 0x01;
            }
            else
            {
                node.Payload(new byte[arr.Length + 3]);
            }
            // The length byte holds the character count, not the byte count, so it is the same for
            // both encodings.
            node.Payload()[1] = (byte)node.Label().Length;
            Array.Copy(arr, 0, node.Payload(), 3, arr.Length);
            node.Payload()[0] = 0x17;
            return;
        }

        if (NameValidator.IsNumber(text))
        {
            double number = double.Parse(text, CultureInfo.InvariantCulture);
            // Only whole numbers from 0 to 65535 get the short three-byte form. For example, 42
            // becomes tag 0x1e plus the ushort 42, while 3.5, -1 or 70000 keep the nine-byte
            // double form. The range test comes first, so the ushort cast is only compared for
            // values that fit.
            if (number < 0d || number > 65535d || number - (ushort)number > double.Epsilon)
            {
                node.Payload(new byte[9]);
                node.Payload()[0] = 0x1f;
                Array.Copy(BitConverter.GetBytes(number), 0, node.Payload(), 1, 8);
                return;
            }
            ushort intValue = (ushort)number;
            node.Payload(new byte[3]);
            node.Payload()[0] = 0x1e;
            Array.Copy(BitConverter.GetBytes(intValue), 0, node.Payload(), 1, 2);
            return;
        }

        if (text.IndexOf(',') != -1)
        {
            // A union is only built when splitting yields more than one item. A single item falls
            // through to the checks below.
            string[] items = ValueConverter.SplitUnion(text);
            if (items != null && items.Length != 1)
            {
                ArrayList parts = new ArrayList();
                // The size starts at 2 and each part adds its length plus 1. This equals a 3-byte
                // header plus the parts plus one separator between each pair of parts. For two
                // 5-byte parts the size is 2 + 6 + 6 = 14: the header fills bytes 0-2, the parts
                // fill 3-7 and 8-12, and the separator goes in byte 13.
                int size = 2;
                for (int i = 0; i < items.Length; i++)
                {
                    // The node's label and payload are reused as scratch for each item, so after
                    // the loop the label holds the last item. Items whose encoding is null are
                    // dropped.
                    node.Label(items[i]);
                    node.Payload(null);
                    if (HasSheetPrefix(node.Label()))
                    {
                        node.Payload(EncodeReference(node, node.Label(), kind));
                    }
                    else
                    {
                        node.Payload(EncodeReference(node, kind));
                    }
                    if (node.Payload() != null)
                    {
                        parts.Add(node.Payload());
                        size += node.Payload().Length + 1;
                    }
                }

                node.Payload(new byte[size]);
                node.Payload()[0] = 0x29;
                // The length field counts every byte after the three-byte header, which is 11 in
                // the two-part example.
                Array.Copy(BitConverter.GetBytes((ushort)(size - 3)), 0, node.Payload(), 1, 2);
                int offset = 3;
                for (int i = 0; i < parts.Count; i++)
                {
                    byte[] part = (byte[])parts[i];
                    Array.Copy(part, 0, node.Payload(), offset, part.Length);
                    offset += part.Length;
                    // The separator byte is written after every part except the first.
                    if (i > 0)
                    {
                        node.Payload()[offset] = 0x10;
                        offset++;
                    }
                }
                return;
            }
        }

        if (IsUnquotedName(text))
        {
            // The three tag values differ only by ValueKind2. The first two entries of the parsed
            // result go into bytes 1-2 and 3-4, and bytes 5-6 stay zero.
            int[] reference = ReferenceCollection.ParseReference(NameLookup, text);
            node.Payload(new byte[7]);
            switch (kind)
            {
                case ValueKind2.Reference:
                    node.Payload()[0] = 0x39;
                    break;
                case ValueKind2.Value:
                    node.Payload()[0] = 0x59;
                    break;
                case ValueKind2.Array:
                    node.Payload()[0] = 0x79;
                    break;
            }
            Array.Copy(BitConverter.GetBytes((ushort)reference[0]), 0, node.Payload(), 1, 2);
            Array.Copy(BitConverter.GetBytes((ushort)reference[1]), 0, node.Payload(), 3, 2);
            return;
        }

        // Bracketed names are only compiled here when NameLookup has no name resolver. The active
        // sheet index is passed in when a workbook context exists, and -1 otherwise.
        if (NameLookup.GetNameResolver() == null && IsBracketedName(text))
        {
            int sheetIndex;
            if (WorkbookContext != null)
                sheetIndex = WorkbookContext.Worksheet().Book().ActiveSheetIndex();
            else
                sheetIndex = -1;

            bool resolved;
            node.Payload(FormulaEvaluator4.CompileName(NameLookup, sheetIndex, firstColumn, firstRow, text, kind, out resolved));
            if (resolved)
            {
                IsMerged = true;
            }
            return;
        }

        if (HasSheetPrefix(text))
        {
            node.Payload(EncodeReference(node, text, kind));
        }
        else
        {
            node.Payload(EncodeReference(node, kind));
        }
    }

    internal byte[] EncodeReference(SpreadsheetNode node, string reference, ValueKind2 kind)
    {
        int column;
        int row;
        bool rowAbsolute;
        bool columnAbsolute;
        byte[] data;

        // External book data is refreshed before any sheet lookup, but only when at least one
        // external book is listed.
        if (NameLookup != null && NameLookup.GetExternalBooks() != null && NameLookup.GetExternalBooks().Count != 0)
        {
            NameLookup.RefreshExternalBooks();
        }

        column = 0;
        row = 0;
        rowAbsolute = false;
        columnAbsolute = false;

        try
        {
            // If the last '!' is the final character, the first '!' is used as the separator
            // instead, so a trailing '!' is not treated as the split point.
            int pos = reference.LastIndexOf('!');
            if (pos == reference.Length - 1)
            {
                pos = reference.IndexOf('!');
            }

            if (pos == -1)
            {
                bool fullColumn = false;
                bool fullRow = false;
                reference = reference.ToUpper();
                if (!TryParseCellReference(reference, out column, out row, false, ref columnAbsolute, ref rowAbsolute, ref fullColumn, ref fullRow))
                {
                    return EncodeNamedToken(node, reference, kind);
                }

                data = new byte[5];
                // Unlocked parsing, or an absolute column, stores the column as it is. Otherwise
                // the column is an offset from firstColumn, wrapped to 16 bits. For example,
                // column 2 with firstColumn 5 gives 65535 - 5 + 2 + 1 = 65533, which is -3 as a
                // ushort.
                if (!IsLocked() || columnAbsolute)
                {
                    Array.Copy(BitConverter.GetBytes(column), 0, data, 1, 2);
                }
                else if (column < firstColumn)
                {
                    Array.Copy(BitConverter.GetBytes((ushort)(65535 - firstColumn + column + 1)), 0, data, 1, 2);
                }
                else
                {
                    Array.Copy(BitConverter.GetBytes((ushort)(column - firstColumn)), 0, data, 1, 2);
                }

                // Rows work the same way in a single byte. Row 1 with firstRow 4 gives 255 - 4 + 1
                // + 1 = 253, which is -3 as a byte.
                if (!IsLocked() || rowAbsolute)
                {
                    data[3] = (byte)row;
                }
                else if (row < firstRow)
                {
                    data[3] = (byte)(255 - firstRow + row + 1);
                }
                else
                {
                    data[3] = (byte)(row - firstRow);
                }

                // Flag byte 4 marks relativity: 0x40 for a relative row and 0x80 for a relative
                // column.
                if (!rowAbsolute)
                {
                    data[4] |= 0x40;
                }
                if (!columnAbsolute)
                {
                    data[4] |= 0x80;
                }

                // The offset tag family is used only when locked and at least one coordinate is
                // relative. This matches the cases where the offsets above were written.
                if (IsLocked() && !(rowAbsolute && columnAbsolute))
                {
                    switch (kind)
                    {
                        case ValueKind2.Reference:
                            data[0] = 0x2c;
                            break;
                        case ValueKind2.Value:
                            data[0] = 0x4c;
                            break;
                        case ValueKind2.Array:
                            data[0] = 0x6c;
                            break;
                    }
                }
                else
                {
                    switch (kind)
                    {
                        case ValueKind2.Reference:
                            data[0] = 0x24;
                            break;
                        case ValueKind2.Value:
                            data[0] = 0x44;
                            break;
                        case ValueKind2.Array:
                            data[0] = 0x64;
                            break;
                    }
                }
                return data;
            }

            // book holds the text before the separator, with quotes removed, and is the text
            // looked up. sheet holds the upper-cased text after the separator.
            string book = UnquoteSheetName(reference.Substring(0, pos));
            string sheet = reference.Substring(pos + 1).ToUpper();
            int[] retIndex = ValueConverter.FindSheet(NameLookup, book);
            int sheetIndex = retIndex[0];
            int bookIndex = retIndex[1];
            int lastIndex = retIndex[2];

            // A prefix that matches no known sheet is encoded as a named token instead.
            if (sheetIndex == -1)
            {
                return EncodeNamedToken(node, reference, kind);
            }

            bool sheetFullColumn = false;
            bool sheetFullRow = false;
            if (TryParseCellReference(sheet, out column, out row, false, ref columnAbsolute, ref rowAbsolute, ref sheetFullColumn, ref sheetFullRow))
            {
                // Seven bytes: tag, sheet index in bytes 1-2, and the cell written from byte 3 by
                // WriteRelativeCell.
                data = new byte[7];
                WriteRelativeCell(data, 3, column, row, columnAbsolute, rowAbsolute);
                switch (kind)
                {
                    case ValueKind2.Reference:
                        data[0] = 0x3a;
                        break;
                    case ValueKind2.Value:
                        data[0] = 0x5a;
                        break;
                    case ValueKind2.Array:
                        data[0] = 0x7a;
                        break;
                }
                Array.Copy(BitConverter.GetBytes((ushort)sheetIndex), 0, data, 1, 2);
                return data;
            }

            // Nothing after the separator yields a seven-byte payload with only the tag and sheet
            // index set. Bytes 3-6 stay zero.
            if (sheet == "")
            {
                data = new byte[7];
                switch (kind)
                {
                    case ValueKind2.Reference:
                        data[0] = 0x3c;
                        break;
                    case ValueKind2.Value:
                        data[0] = 0x5c;
                        break;
                    case ValueKind2.Array:
                        data[0] = 0x7c;
                        break;
                }
                Array.Copy(BitConverter.GetBytes((ushort)sheetIndex), 0, data, 1, 2);
                return data;
            }

            // Any other text after the separator is passed on with the book, sheet and last
            // indices, along with the node's kind.
            return EncodeNameReference(NameLookup, bookIndex, sheetIndex, lastIndex, sheet, node.NodeKind(), kind);
        }
        catch (Exception)
        {
            // Any exception while parsing or looking up falls back to encoding the whole reference
            // text as a named token.
            return EncodeNamedToken(node, reference, kind);
        }
    }
}
