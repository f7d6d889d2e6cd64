/*
 * Turns parsed formula operands into byte tokens for a cell record: sheet-qualified areas,
 * function calls and add-in names. Each area encoder first resolves the sheet index against the
 * book. It then parses both corner addresses with TryParseCellAddress and writes a fixed 15-byte
 * token. If either corner cannot be parsed, or the corners disagree on being whole rows or whole
 * columns, it instead encodes each corner with EncodeReference2 and joins them. The function
 * encoders write their token into node.Bytes and return an OperandKind array to the caller. The
 * add-in encoder can add entries to the book's external references and reference table, so calling
 * it changes shared book state.
 */
using System;

internal partial class CellRecordEncoder {
    /// <summary>
    /// Writes a 15-byte token. Byte 0 is set by kind, bytes 1-2 hold the sheet index, 3-6 the first
    /// row, 7-10 the last row, 11-12 the first column and 13-14 the last column. Bit 7 of bytes 12
    /// and 14 marks a relative row, and bit 6 marks a relative column.
    /// </summary>
    private byte[] EncodeSheetArea(FormulaNode2 node, string sheetName, string firstCell, string lastCell, OperandKind kind) {
        try {
            sheetName = UnquoteSheetName(sheetName);
            int[] sheetIndices = FormulaHelper.ParseReference(book.Sheets(), sheetName);
            byte[] result = new byte[15];
            // BitConverter writes the index in the machine's byte order into bytes 1-2.
            Array.Copy(BitConverter.GetBytes((ushort)sheetIndices[0]), 0, result, 1, 2);
            bool firstRowAbsolute = false;
            bool firstColumnAbsolute = false;
            bool firstFullRow = false;
            bool firstFullColumn = false;
            bool lastRowAbsolute = false;
            bool lastColumnAbsolute = false;
            bool lastFullRow = false;
            bool lastFullColumn = false;
            int firstRow;
            int firstColumn;
            int lastRow;
            int lastColumn;
            bool firstParsed = TryParseCellAddress(firstCell, out firstRow, out firstColumn, true, ref firstRowAbsolute, ref firstColumnAbsolute, ref firstFullRow, ref firstFullColumn);
            bool lastParsed = TryParseCellAddress(lastCell, out lastRow, out lastColumn, true, ref lastRowAbsolute, ref lastColumnAbsolute, ref lastFullRow, ref lastFullColumn);
            // Fallback case, for example a whole-column first corner "A" paired with an ordinary
            // "B5". Each corner is encoded on its own, and the result is firstBytes, then
            // lastBytes, then a trailing byte 17.
            if (!firstParsed || !lastParsed || firstFullRow != lastFullRow || firstFullColumn != lastFullColumn) {
                if (kind != OperandKind.Array) {
                    kind = OperandKind.Reference;
                }
                // node.Text and node.Bytes are reset before each EncodeReference2 call. After the
                // fallback returns, the node is left holding lastCell as its text.
                node.Text = firstCell;
                node.Bytes = null;
                byte[] firstBytes = EncodeReference2(node, node.Text, kind);
                node.Text = lastCell;
                node.Bytes = null;
                byte[] lastBytes = EncodeReference2(node, node.Text, kind);
                byte[] combined = new byte[firstBytes.Length + lastBytes.Length + 1];
                Array.Copy(firstBytes, 0, combined, 0, firstBytes.Length);
                Array.Copy(lastBytes, 0, combined, firstBytes.Length, lastBytes.Length);
                combined[combined.Length - 1] = 17;
                return combined;
            }
            // Whole-row area: columns are not written from the parse. The first column stays 0,
            // and the last column gets the low two bytes of 16383 (FF 3F on little-endian). Only
            // the row relative flags can be set.
            if (firstFullRow) {
                BitHelper.WriteRow(result, 3, firstRow, rowOffset, firstRowAbsolute, IsArray);
                BitHelper.WriteRow(result, 7, lastRow, rowOffset, lastRowAbsolute, IsArray);
                Array.Copy(BitConverter.GetBytes(16383), 0, result, 13, 2);
                if (!firstRowAbsolute) {
                    result[12] |= 128;
                }
                if (!lastRowAbsolute) {
                    result[14] |= 128;
                }
            } else if (firstFullColumn) {
                // Whole-column area: the first row stays 0, and the last row bytes 7-10 get
                // 1048575. Only the column relative flags can be set.
                Array.Copy(BitConverter.GetBytes(1048575), 0, result, 7, 4);
                BitHelper.WriteColumn(result, 11, firstColumn, columnOffset, firstColumnAbsolute, IsArray);
                BitHelper.WriteColumn(result, 13, lastColumn, columnOffset, lastColumnAbsolute, IsArray);
                if (!firstColumnAbsolute) {
                    result[12] |= 64;
                }
                if (!lastColumnAbsolute) {
                    result[14] |= 64;
                }
            } else {
                // Both corners are ordinary cells, so all four fields go through BitHelper using
                // the row and column offsets and IsArray. For example, a fully relative first
                // corner ends with result[12] OR'd with 128|64 = 0xC0.
                BitHelper.WriteRow(result, 3, firstRow, rowOffset, firstRowAbsolute, IsArray);
                BitHelper.WriteRow(result, 7, lastRow, rowOffset, lastRowAbsolute, IsArray);
                BitHelper.WriteColumn(result, 11, firstColumn, columnOffset, firstColumnAbsolute, IsArray);
                BitHelper.WriteColumn(result, 13, lastColumn, columnOffset, lastColumnAbsolute, IsArray);
                if (!firstRowAbsolute) {
                    result[12] |= 128;
                }
                if (!firstColumnAbsolute) {
                    result[12] |= 64;
                }
                if (!lastRowAbsolute) {
                    result[14] |= 128;
                }
                if (!lastColumnAbsolute) {
                    result[14] |= 64;
                }
            }
            // A kind outside these three leaves byte 0 as zero.
            switch (kind) {
            case OperandKind.Reference:
                result[0] = 59;
                break;
            case OperandKind.Value:
                result[0] = 91;
                break;
            case OperandKind.Array:
                result[0] = 123;
                break;
            }
            return result;
        } catch (Exception) {
            throw new RecordException(ErrorCode.InvalidFormula, errorMessage);
        }
    }
    private byte[] EncodeQualifiedRange(FormulaNode2 node, string firstCell, string lastCell, int separatorIndex, OperandKind kind) {
        // When lastCell contains the string returned by RecordTableEnumerator.b("", 8), both
        // operands are encoded as plain references without a sheet lookup, and firstCell keeps its
        // sheet prefix. This check sits outside the try, so its errors are not converted.
        if (lastCell.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 8)) != -1) {
            byte[] firstBytes = EncodeReference2(node, firstCell, OperandKind.Reference);
            byte[] lastBytes = EncodeReference2(node, lastCell, OperandKind.Reference);
            byte[] combined = new byte[firstBytes.Length + lastBytes.Length + 1];
            Array.Copy(firstBytes, combined, firstBytes.Length);
            Array.Copy(lastBytes, 0, combined, firstBytes.Length, lastBytes.Length);
            combined[combined.Length - 1] = 17;
            return combined;
        }
        // Index of the first external reference marked IsLocal. It stays 0 when the list is null,
        // empty or has no local entry.
        int localIndex = 0;
        if (book.ExternalReferences() != null && book.ExternalReferences().Count != 0) {
            for (int i = 0; i < book.ExternalReferences().Count; i++) {
                ExternalReference2 reference = book.ExternalReferences()[i];
                if (reference.IsLocal) {
                    localIndex = i;
                    break;
                }
            }
        }
        try {
            // separatorIndex splits firstCell. For example, "Sheet1!A1" with index 6 gives the
            // sheet "Sheet1" here and the cell "A1" at the Substring below. lastCell is used as
            // given, with no sheet part.
            string sheetName = firstCell.Substring(0, separatorIndex);
            sheetName = UnquoteSheetName(sheetName);
            int[] sheetIndices = FormulaHelper.ParseReference(book.Sheets(), sheetName);
            int sheetIndex = sheetIndices[0];
            // An unknown sheet comes back as -1. Instead of writing that, a reference-table entry
            // is added for the local external reference, and the index it returns is used.
            if (sheetIndex == -1) {
                sheetIndex = book.ReferenceTable().AddReference(localIndex, -1);
            }
            byte[] result = new byte[15];
            Array.Copy(BitConverter.GetBytes((ushort)sheetIndex), 0, result, 1, 2);
            firstCell = firstCell.Substring(separatorIndex + 1);
            bool firstRowAbsolute = false;
            bool firstColumnAbsolute = false;
            bool firstFullRow = false;
            bool firstFullColumn = false;
            bool lastRowAbsolute = false;
            bool lastColumnAbsolute = false;
            bool lastFullRow = false;
            bool lastFullColumn = false;
            int firstRow;
            int firstColumn;
            int lastRow;
            int lastColumn;
            bool firstParsed = TryParseCellAddress(firstCell, out firstRow, out firstColumn, true, ref firstRowAbsolute, ref firstColumnAbsolute, ref firstFullRow, ref firstFullColumn);
            bool lastParsed = TryParseCellAddress(lastCell, out lastRow, out lastColumn, true, ref lastRowAbsolute, ref lastColumnAbsolute, ref lastFullRow, ref lastFullColumn);
            // Same fallback as in EncodeSheetArea. Here node.Text receives firstCell with its
            // sheet prefix already removed.
            if (!firstParsed || !lastParsed || firstFullRow != lastFullRow || firstFullColumn != lastFullColumn) {
                if (kind != OperandKind.Array) {
                    kind = OperandKind.Reference;
                }
                node.Text = firstCell;
                node.Bytes = null;
                byte[] firstBytes = EncodeReference2(node, node.Text, kind);
                node.Text = lastCell;
                node.Bytes = null;
                byte[] lastBytes = EncodeReference2(node, node.Text, kind);
                byte[] combined = new byte[firstBytes.Length + lastBytes.Length + 1];
                Array.Copy(firstBytes, 0, combined, 0, firstBytes.Length);
                Array.Copy(lastBytes, 0, combined, firstBytes.Length, lastBytes.Length);
                combined[combined.Length - 1] = 17;
                return combined;
            }
            // Same byte layout and flag bits as EncodeSheetArea, applied to the sheet index
            // resolved above.
            if (firstFullRow) {
                BitHelper.WriteRow(result, 3, firstRow, rowOffset, firstRowAbsolute, IsArray);
                BitHelper.WriteRow(result, 7, lastRow, rowOffset, lastRowAbsolute, IsArray);
                Array.Copy(BitConverter.GetBytes(16383), 0, result, 13, 2);
                if (!firstRowAbsolute) {
                    result[12] |= 128;
                }
                if (!lastRowAbsolute) {
                    result[14] |= 128;
                }
            } else if (firstFullColumn) {
                Array.Copy(BitConverter.GetBytes(1048575), 0, result, 7, 4);
                BitHelper.WriteColumn(result, 11, firstColumn, columnOffset, firstColumnAbsolute, IsArray);
                BitHelper.WriteColumn(result, 13, lastColumn, columnOffset, lastColumnAbsolute, IsArray);
                if (!firstColumnAbsolute) {
                    result[12] |= 64;
                }
                if (!lastColumnAbsolute) {
                    result[14] |= 64;
                }
            } else {
                BitHelper.WriteRow(result, 3, firstRow, rowOffset, firstRowAbsolute, IsArray);
                BitHelper.WriteRow(result, 7, lastRow, rowOffset, lastRowAbsolute, IsArray);
                BitHelper.WriteColumn(result, 11, firstColumn, columnOffset, firstColumnAbsolute, IsArray);
                BitHelper.WriteColumn(result, 13, lastColumn, columnOffset, lastColumnAbsolute, IsArray);
                if (!firstRowAbsolute) {
                    result[12] |= 128;
                }
                if (!firstColumnAbsolute) {
                    result[12] |= 64;
                }
                if (!lastRowAbsolute) {
                    result[14] |= 128;
                }
                if (!lastColumnAbsolute) {
                    result[14] |= 64;
                }
            }
            switch (kind) {
            case OperandKind.Reference:
                result[0] = 59;
                break;
            case OperandKind.Value:
                result[0] = 91;
                break;
            case OperandKind.Array:
                result[0] = 123;
                break;
            }
            return result;
        } catch (Exception) {
            throw new RecordException(ErrorCode.InvalidFormula, errorMessage);
        }
    }
    private OperandKind[] EncodeSumFunction(FormulaNode2 node, OperandKind kind) {
        // With no arguments the token is {25, 16, 0, 0} and carries no argument count.
        if (node.Arguments() == null || node.Arguments().Count == 0) {
            node.Bytes = new byte[4];
            node.Bytes[0] = 25;
            node.Bytes[1] = 16;
        } else {
            // The argument count must fit in the single byte 1.
            if (node.Arguments().Count > 255) {
                throw new RecordException(ErrorCode.InvalidFormula, errorMessage);
            }
            node.Bytes = new byte[4];
            // For example, three arguments with a non-array kind give {66, 3, 4, 0}. This matches
            // the EncodeVariableFunction layout with function id 4.
            if (kind != OperandKind.Array) {
                node.Bytes[0] = 66;
            } else {
                node.Bytes[0] = 98;
            }
            node.Bytes[1] = (byte)node.Arguments().Count;
            node.Bytes[2] = 4;
        }
        // Both branches return the same shared BinaryConstants.SumArgumentKinds array.
        return BinaryConstants.SumArgumentKinds;
    }
    private OperandKind[] EncodeVariableFunction(FormulaNode2 node, ushort functionId, OperandKind kind, ParseOptions options) {
        node.Bytes = new byte[4];
        // Byte 0 depends on kind. Any other kind leaves it zero.
        switch (kind) {
        case OperandKind.Reference:
            node.Bytes[0] = 34;
            break;
        case OperandKind.Value:
            node.Bytes[0] = 66;
            break;
        case OperandKind.Array:
            node.Bytes[0] = 98;
            break;
        }
        // With null or empty arguments, byte 1, the argument count, stays 0.
        if (node.Arguments() != null && node.Arguments().Count != 0) {
            node.Bytes[1] = (byte)node.Arguments().Count;
        }
        Array.Copy(BitConverter.GetBytes(functionId), 0, node.Bytes, 2, 2);
        // Returns the OperandKind array that CellValueHelpers.GetErrorValues gives for this id and
        // options.
        return CellValueHelpers.GetErrorValues(functionId, options);
    }
    /// <summary>
    /// Three-byte token with no argument-count byte. The function id goes in bytes 1-2.
    /// </summary>
    private OperandKind[] EncodeFixedFunction(FormulaNode2 node, ushort functionId, OperandKind kind, ParseOptions options) {
        node.Bytes = new byte[3];
        // In array mode, byte 0 is 33 whatever the requested kind.
        if (IsArray) {
            node.Bytes[0] = 33;
        } else {
            switch (kind) {
            case OperandKind.Reference:
                node.Bytes[0] = 33;
                break;
            case OperandKind.Value:
                // A Value operand gets 97 only when ToErrorCode reports Array for this id and the
                // node has a parent. A top-level node keeps 65.
                if (CellValueHelpers.ToErrorCode(functionId, options) == OperandKind.Array && node.Parent() != null) {
                    node.Bytes[0] = 97;
                } else {
                    node.Bytes[0] = 65;
                }
                break;
            case OperandKind.Array:
                node.Bytes[0] = 97;
                break;
            }
        }
        Array.Copy(BitConverter.GetBytes(functionId), 0, node.Bytes, 1, 2);
        return CellValueHelpers.GetErrorValues(functionId, options);
    }
    private void EncodeAddInName(FormulaNode2 node, string name, OperandKind kind) {
        int referenceIndex = -1;
        int sheetIndex = -1;
        int nameIndex = -1;
        RangeList references = book.ExternalReferences();
        bool found = false;
        bool nameFound = false;
        ExternalReference2 reference = null;
        // The first external reference marked IsRemote is reused. Its index is kept for the
        // reference-table lookup.
        for (int i = 0; i < references.Count; i++) {
            reference = references[i];
            if (!reference.IsRemote) {
                continue;
            }
            referenceIndex = i;
            found = true;
            break;
        }
        if (found) {
            // Passing 65534 twice lets an existing reference-table entry for this external
            // reference be found and reused rather than duplicated.
            sheetIndex = book.ReferenceTable().FindOrAddReference(referenceIndex, 65534, 65534);
            for (int j = 0; j < reference.Parts().Count; j++) {
                CellRecord3 part = (CellRecord3)reference.Parts()[j];
                // Names are matched case-insensitively by upper-casing both sides. nameIndex is
                // 1-based, so a match at j = 2 gives 3.
                if (part.Text().ToUpper() == name.ToUpper()) {
                    nameIndex = j + 1;
                    nameFound = true;
                    break;
                }
            }
            // An unknown name is appended as a new part. Its 1-based position equals the new Parts
            // count.
            if (!nameFound) {
                CellRecord3 value = new CellRecord3(reference);
                value.SetTextAndData(name, true);
                reference.Parts().Add(value);
                nameIndex = reference.Parts().Count;
            }
        } else {
            // No remote reference exists, so a new AddIn reference is created with the name as its
            // only part. It is appended to the book, and its position Count-1 goes into a new
            // reference-table entry.
            reference = new ExternalReference2();
            reference.Kind(CellValueKind3.AddIn);
            CellRecord3 value2 = new CellRecord3(reference);
            value2.SetTextAndData(name, true);
            reference.Parts().Add(value2);
            nameIndex = 1;
            book.ExternalReferences().Add(reference);
            sheetIndex = book.ReferenceTable().AddReference((ushort)(book.ExternalReferences().Count - 1), (ushort)65534, (ushort)65534);
        }
        // Seven-byte token: byte 0 by kind, bytes 1-2 sheetIndex, bytes 3-4 nameIndex, bytes 5-6
        // zero. Any other kind leaves byte 0 zero.
        byte[] array = new byte[7];
        Array.Copy(BitConverter.GetBytes((ushort)sheetIndex), 0, array, 1, 2);
        Array.Copy(BitConverter.GetBytes((ushort)nameIndex), 0, array, 3, 2);
        switch (kind) {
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
        // The node is marked as an external name and takes the finished bytes as its token.
        node.Kind(NodeKind.ExternalName);
        node.Bytes = array;
    }
}
