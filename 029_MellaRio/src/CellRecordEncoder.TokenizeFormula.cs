/*
 * Turns parsed formula pieces into binary token bytes. TokenizeFormula resolves a function name
 * through BinaryConstants and writes a three- or four-byte function token onto the node, or falls
 * back to EncodeReference or EncodeAddInName for names it does not resolve. EncodeReference and
 * the static EncodeNameReference look up or create a workbook name and build a five- or seven-byte
 * name token whose first byte follows the requested OperandKind. The remaining helpers test
 * reference text and parse A1-style addresses into zero-based row and column. Name indexes are
 * always written one higher than their zero-based position.
 */
using System;

internal partial class CellRecordEncoder
{
    /// <summary>
    /// Writes the token bytes for a function node and returns the operand kinds expected for its
    /// items. The text from node.pdg() first loses one of two recognised prefixes, and the flag
    /// that is set then decides how an unresolved name is handled. Resolved functions end in a byte
    /// array stored through node.pdg(byte[]).
    /// </summary>
    private OperandKind[] TokenizeFormula(FormulaNode2 node, OperandKind kind, ParseOptions options)
    {
        string text = node.pdg();
        bool isAddInFunction = false;
        bool hasFunctionPrefix = false;
        // Only one prefix is removed, and the second is tested only when the first is absent.
        if (text.StartsWith(""))
        {
            text = text.Substring("".Length);
            hasFunctionPrefix = true;
        }
        else if (text.StartsWith(""))
        {
            text = text.Substring("".Length);
            isAddInFunction = true;
        }

        BinaryConstants function = BinaryConstants.ahws(text, options);
        // A function found by ahws(text, options) is still rejected when the single-argument ahws
        // accepts its ahvv. Its node.pcz then gets the prefix added unless it already had it, and
        // the name is handled as unresolved.
        if (function != null && BinaryConstants.ahws(function.ahvv))
        {
            if (!hasFunctionPrefix)
            {
                node.pcz = "" + node.pcz;
            }
            function = null;
        }

        if (function == null)
        {
            // When isAddInFunction is set, node.pcz has that prefix cut off again before
            // EncodeAddInName writes the name.
            if (isAddInFunction)
            {
                node.pdg(NodeKind.Name);
                node.pcz = node.pcz.Substring("".Length);
                EncodeAddInName(node, node.pcz, kind);
                return BinaryConstants.ahwc;
            }

            node.pdg(NodeKind.Name);
            // EncodeReference throws RecordException when its lookup throws, so nothing below runs
            // in that case.
            node.pdg(EncodeReference(node, node.pcz, kind));
            string name = text;
            if (name == null)
            {
                return BinaryConstants.ahwc;
            }
            // Two fixed names get per-item operand kinds sized to node.pdj().Count. For example,
            // four items under the first name give Reference, Value, Reference, Value, because
            // even positions are Reference.
            if (name == "")
            {
                OperandKind[] alternating = new OperandKind[node.pdj().Count];
                for (int index = 0; index < alternating.Length; index++)
                {
                    alternating[index] = (index % 2 != 0) ? OperandKind.Value : OperandKind.Reference;
                }
                return alternating;
            }
            if (name == "")
            {
                OperandKind[] values = new OperandKind[node.pdj().Count];
                for (int index = 0; index < values.Length; index++)
                {
                    values[index] = OperandKind.Value;
                }
                return values;
            }
            return BinaryConstants.ahwc;
        }

        // An ahvv of 255 is not written as a function token: the name itself is encoded, but the
        // function's ahvz kinds are still returned.
        if (function.ahvv == 255)
        {
            node.pdg(NodeKind.Name);
            EncodeAddInName(node, node.pcz, kind);
            return function.ahvz;
        }

        // When ahvx equals ahvy the token is three bytes with no count byte: a leading byte chosen
        // from the operand kind, then ahvv in bytes 1 and 2.
        if (function.ahvx == function.ahvy)
        {
            node.pdg(new byte[3]);
            // IsArray overrides the requested kind and forces the same leading byte as the
            // Reference case.
            if (IsArray)
            {
                node.pdh()[0] = 33;
            }
            else
            {
                switch (kind)
                {
                    case OperandKind.Reference:
                        node.pdh()[0] = 33;
                        break;
                    case OperandKind.Value:
                        // For Value, a function whose ahwa is Array and whose node has a non-null
                        // pdi() takes the Array leading byte instead.
                        if (function.ahwa == OperandKind.Array && node.pdi() != null)
                        {
                            node.pdh()[0] = 97;
                        }
                        else
                        {
                            node.pdh()[0] = 65;
                        }
                        break;
                    case OperandKind.Array:
                        node.pdh()[0] = 97;
                        break;
                }
            }
            // Only the first two bytes of BitConverter's output are kept, so ahvv must fit in 16
            // bits; on a little-endian machine the low byte comes first.
            Array.Copy(BitConverter.GetBytes(function.ahvv), 0, node.pdh(), 1, 2);
        }
        else
        {
            // Otherwise a four-byte form carries the item count in byte 1 and ahvv in bytes 2 and
            // 3; a kind outside the three cases leaves the leading byte zero.
            node.pdg(new byte[4]);
            switch (kind)
            {
                case OperandKind.Reference:
                    node.pdh()[0] = 34;
                    break;
                case OperandKind.Value:
                    node.pdh()[0] = 66;
                    break;
                case OperandKind.Array:
                    node.pdh()[0] = 98;
                    break;
            }
            // Byte 1 stays zero when pdj() is null or empty. A count of 3 writes 3, and the byte
            // cast keeps only the low eight bits of larger counts.
            if (node.pdj() != null && node.pdj().Count != 0)
            {
                node.pdh()[1] = (byte)node.pdj().Count;
            }
            Array.Copy(BitConverter.GetBytes(function.ahvv), 0, node.pdh(), 2, 2);
        }
        return function.ahvz;
    }

    /// <summary>
    /// Looks up name in the workbook's name collection and returns a five-byte token for a local
    /// name, or a seven-byte token when orz reports an extern index. sheetIndex stays -1 when there
    /// is no sheetReference.
    /// </summary>
    private byte[] EncodeReference(FormulaNode2 node, string name, OperandKind kind)
    {
        node.pdg(NodeKind.Name);
        book.red();
        byte[] result;
        try
        {
            NameRecordCollection names = book.rdc();
            int sheetIndex = -1;
            if (sheetReference != null)
            {
                sheetIndex = sheetReference.Workbook2().Document().juy();
            }
            // orz returns two values: the extern index, which is -1 for a local name, and the
            // zero-based name index.
            int[] location = names.orz(sheetIndex, name, true, true);
            int externIndex = location[0];
            int nameIndex = location[1];
            byte[] data;
            if (externIndex == -1)
            {
                data = new byte[5];
                // The name index is stored one-based, so index 0 becomes bytes 01 00 on a
                // little-endian machine; bytes 3 and 4 stay zero.
                Array.Copy(BitConverter.GetBytes((ushort)(nameIndex + 1)), 0, data, 1, 2);
                switch (kind)
                {
                    case OperandKind.Reference:
                        data[0] = 35;
                        break;
                    case OperandKind.Value:
                        if (node.pdk() != NodeKind.Name)
                        {
                            data[0] = 67;
                        }
                        else
                        {
                            data[0] = 35;
                        }
                        break;
                    case OperandKind.Array:
                        data[0] = 99;
                        break;
                }
            }
            else
            {
                // The seven-byte form stores the extern index in bytes 1-2 and the one-based name
                // index in bytes 3-4, leaving bytes 5-6 zero.
                data = new byte[7];
                Array.Copy(BitConverter.GetBytes((ushort)externIndex), 0, data, 1, 2);
                Array.Copy(BitConverter.GetBytes((ushort)(nameIndex + 1)), 0, data, 3, 2);
                switch (kind)
                {
                    case OperandKind.Reference:
                        data[0] = 57;
                        break;
                    case OperandKind.Value:
                        data[0] = 89;
                        break;
                    case OperandKind.Array:
                        data[0] = 121;
                        break;
                }
            }
            result = data;
        }
        catch (Exception)
        {
            // Any exception from the lookup or the encoding is replaced by this RecordException,
            // which carries the shared errorMessage and drops the original exception.
            throw new RecordException(ErrorCode.InvalidName, errorMessage);
        }
        return result;
    }

    /// <summary>
    /// True only for non-empty text whose last character is ']'; the length check keeps an empty
    /// string from being indexed.
    /// </summary>
    private bool IsStructuredReference(string text)
    {
        if (text.Length <= 0)
        {
            return false;
        }
        return text[text.Length - 1] == ']';
    }

    /// <summary>
    /// True for non-empty text that does not start with a single quote and contains '|' anywhere.
    /// </summary>
    private bool IsSheetNameLiteral(string text)
    {
        if (text.Length <= 0)
        {
            return false;
        }
        if (text[0] == '\'')
        {
            return false;
        }
        return text.IndexOf('|') != -1;
    }

    /// <summary>
    /// Scans from the end toward the start. The first unquoted '!' gives true, and a ':' met first
    /// gives false. For example, "A1:B2" returns false, while "Sheet1!A1" returns true.
    /// </summary>
    private bool HasSheetPrefix(string text)
    {
        int index = text.Length - 1;
        while (index >= 0)
        {
            char current = text[index];
            if (current == '!')
            {
                return true;
            }
            // A quote makes the scan skip back to its matching quote, so '!' or ':' inside quoted
            // text is ignored; the outer index-- then steps past the opening quote.
            if (current == '"' || current == '\'')
            {
                char quote = current;
                index--;
                while (index >= 0 && text[index] != quote)
                {
                    index--;
                }
            }
            else if (current == ':')
            {
                return false;
            }
            index--;
        }
        // Text with neither '!' nor an unquoted ':', including the empty string, returns true.
        return true;
    }

    /// <summary>
    /// Resolves name in the local workbook or in the external reference at referenceIndex and
    /// returns a seven-byte token. Bytes 1-2 hold sheetReferenceIndex and bytes 3-4 hold the
    /// one-based name index; nodeKind is never read.
    /// </summary>
    internal static byte[] EncodeNameReference(Workbook2 workbook, int referenceIndex, int sheetReferenceIndex, int sheetIndex, string name, NodeKind nodeKind, OperandKind kind)
    {
        int localIndex = workbook.red();
        byte[] array = null;
        int nameIndex = -1;
        // A referenceIndex equal to workbook.red() counts as local, and EnsureNameAt supplies the
        // index from the name as given, without case change.
        if (referenceIndex == localIndex)
        {
            nameIndex = workbook.rdc().EnsureNameAt(sheetIndex, name);
        }
        else
        {
            // A quoted name longer than two characters loses its first and last characters, so
            // 'Rate' becomes RATE after upper-casing.
            if (name.Length > 2 && name[0] == '\'')
            {
                name = name.Substring(1, name.Length - 2);
            }
            name = name.ToUpper();
            ExternalReference2 reference = workbook.rds()[referenceIndex];
            if (reference.Parts().Count > 0)
            {
                // Matching ignores case, and because the loop does not break, the last matching
                // part wins.
                for (int index = 0; index < reference.Parts().Count; index++)
                {
                    CellRecord3 record = (CellRecord3)reference.Parts()[index];
                    if (record.Text().ToUpper() == name)
                    {
                        nameIndex = index;
                    }
                }
            }
            // With no match, a new CellRecord3 holding the upper-cased name is appended, and its
            // index comes from Add.
            if (nameIndex == -1)
            {
                CellRecord3 added = new CellRecord3(reference);
                added.SetText(name);
                nameIndex = reference.Parts().Add(added);
            }
        }

        array = new byte[7];
        switch (kind)
        {
            case OperandKind.Reference:
                array[0] = 57;
                break;
            case OperandKind.Value:
                array[0] = 89;
                break;
            case OperandKind.Array:
                array[0] = 121;
                break;
        }
        Array.Copy(BitConverter.GetBytes((ushort)sheetReferenceIndex), 0, array, 1, 2);
        Array.Copy(BitConverter.GetBytes((ushort)(nameIndex + 1)), 0, array, 3, 2);
        return array;
    }

    /// <summary>
    /// Parses an A1-style address into zero-based row and column, accepting '$' markers. The ref
    /// flags are only ever set to true here, so callers must set their starting values. Tracing
    /// "$B$12": B gives column 1 with isColumnAbsolute set, 12 gives row 11 with isRowAbsolute set,
    /// and the method returns true.
    /// </summary>
    internal static bool TryParseCellAddress(string address, out int row, out int column, bool allowPartial, ref bool isRowAbsolute, ref bool isColumnAbsolute, ref bool isRowOnly, ref bool isColumnOnly)
    {
        row = -1;
        column = -1;
        if (address.Length == 0)
        {
            return false;
        }
        char[] chars = address.ToUpper().ToCharArray();
        int index = 0;
        while (index < chars.Length)
        {
            char current = chars[index];
            if (current == '$')
            {
                index++;
            }
            else if (current >= '1' && current <= '9')
            {
                // Digits before any letter make a row-only address, which is allowed only when
                // allowPartial is true.
                if (column == -1)
                {
                    if (!allowPartial)
                    {
                        return false;
                    }
                    isRowOnly = true;
                }
                if (index > 0 && chars[index - 1] == '$')
                {
                    isRowAbsolute = true;
                }
                // The first row digit must be 1 to 9, because '0' falls to the final else and
                // fails. The inner loop consumes every remaining character, so nothing may follow
                // the row number.
                row = chars[index] - '0';
                index++;
                while (index < chars.Length)
                {
                    if (!char.IsDigit(chars[index]))
                    {
                        return false;
                    }
                    row = row * 10 + chars[index] - '0';
                    index++;
                }
                row = row - 1;
                // The zero-based limit of 1048575 allows written rows up to 1048576.
                if (row > 1048575)
                {
                    return false;
                }
            }
            else if (current >= 'A' && current <= 'Z')
            {
                if (column != -1)
                {
                    return false;
                }
                int end = index + 1;
                while (end < chars.Length && char.IsLetter(chars[end]))
                {
                    end++;
                }
                // Letters that run to the end of the text mean a column-only address, which again
                // needs allowPartial.
                if (end == chars.Length)
                {
                    if (!allowPartial)
                    {
                        return false;
                    }
                    isColumnOnly = true;
                }
                if (end - index > 3)
                {
                    return false;
                }
                if (index > 0 && chars[index - 1] == '$')
                {
                    isColumnAbsolute = true;
                }
                // Columns are read in base 26 with A=1: XFD gives 24*26+6=630, then
                // 630*26+4=16384, and minus one gives 16383, the largest column accepted, so XFE
                // fails.
                column = chars[index] - 'A' + 1;
                index++;
                while (index < end)
                {
                    column = column * 26 + chars[index] - 'A' + 1;
                    index++;
                }
                column = column - 1;
                if (column > 16383)
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Sets the eleven characters held in OperatorChars and the message that EncodeReference puts
    /// in its RecordException.
    /// </summary>
    static CellRecordEncoder()
    {
        OperatorChars = new char[]
        {
            '+', '-', '*', '/', '<', '>', '=', '^', '&', '(',
            ')'
        };
        errorMessage = "";
    }
}
