/*
 * Encodes formula operands as byte tokens. BuildRecord turns a sheet-qualified start/end reference
 * pair into one 11-byte token, or joins two EncodeReference results. WriteSharedString finds or
 * registers a name under an external reference and emits a 7-byte token, while the three header
 * writers fill small 3- or 4-byte buffers on a FormulaNode2. In each kind switch the first byte
 * steps by 32 from Reference to Value to Array. Multi-byte fields come from BitConverter, so they
 * follow the platform's byte order, and the node writers rely on pdh() returning the buffer just
 * passed to pdg.
 */
using System;

internal partial class CellBlockWriter
{
    /// <summary>
    /// Builds the token for a range whose start is reference (sheet name before separatorIndex,
    /// cell text after it) and whose end is endReference; every failure inside surfaces as
    /// RecordException with ErrorCode.InvalidReference.
    /// </summary>
    private byte[] BuildRecord(FormulaNode2 node, string reference, string endReference, int separatorIndex, OperandKind kind)
    {
        // When endReference itself contains the separator string, both halves are encoded
        // separately as Reference operands and joined by a trailing byte 17, so kind and
        // separatorIndex are not used on this path.
        if (endReference.IndexOf(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17)) != -1)
        {
            byte[] numArray1 = EncodeReference(node, reference, OperandKind.Reference);
            byte[] numArray2 = EncodeReference(node, endReference, OperandKind.Reference);
            // One byte longer than the two parts combined, to hold the trailing 17 written below.
            byte[] numArray3 = new byte[numArray1.Length + numArray2.Length + 1];
            Array.Copy((Array)numArray1, (Array)numArray3, numArray1.Length);
            Array.Copy((Array)numArray2, 0, (Array)numArray3, numArray1.Length, numArray2.Length);
            numArray3[numArray3.Length - 1] = (byte)17;
            return numArray3;
        }
        // Stays 0 when rds() is null or empty or holds no local entry; otherwise the first local
        // entry wins.
        int localIndex = 0;
        if (output.rds() != null && output.rds().Count != 0)
        {
            for (int index = 0; index < output.rds().Count; ++index)
            {
                ExternalReference2 external = output.rds()[index];
                if (external.IsLocal)
                {
                    localIndex = index;
                    break;
                }
            }
        }
        try
        {
            // A separatorIndex outside the string makes Substring throw, which the outer catch
            // turns into RecordException.
            string name = reference.Substring(0, separatorIndex);
            name = UnquoteSheetName(name);
            int sheetIndex = CellValueHelpers.ajqe(output, name)[0];
            // A name the lookup cannot resolve (-1) falls back to an index derived from the local
            // external reference found above.
            if (sheetIndex == -1)
                sheetIndex = output.rdz().kjg(localIndex, -1);
            // Layout: [0] token, [1-2] sheet index, [3-4] start x, [5-6] end x, [7] start y, [8]
            // start flags, [9] end y, [10] end flags.
            byte[] buffer = new byte[11];
            Array.Copy((Array)BitConverter.GetBytes((ushort)sheetIndex), 0, (Array)buffer, 1, 2);
            reference = reference.Substring(separatorIndex + 1);
            bool r = false;
            bool s = false;
            bool t = false;
            bool w = false;
            try
            {
                int x;
                int y;
                // After parsing, t marks a reference that carries only x and w one that carries
                // only y; r and s select direct rather than offset encoding.
                TryParseReference(reference, out x, out y, true, ref r, ref s, ref t, ref w);
                if (t)
                {
                    // Offset form, used only when IsPrimary() is true and r is false, stores x
                    // relative to ColumnCount wrapped into 16 bits: with ColumnCount 10, x 7 gives
                    // 65535-10+7+1 = 65533 (that is -3) and x 12 gives 2.
                    if (!IsPrimary() || r)
                        Array.Copy((Array)BitConverter.GetBytes(x), 0, (Array)buffer, 3, 2);
                    else if (x < ColumnCount)
                        Array.Copy((Array)BitConverter.GetBytes((ushort)(ushort.MaxValue - ColumnCount + x + 1)), 0, (Array)buffer, 3, 2);
                    else
                        Array.Copy((Array)BitConverter.GetBytes((ushort)(x - ColumnCount)), 0, (Array)buffer, 3, 2);
                    // An x-only reference spans every y: byte 7 stays 0 and byte 9 is set to 255
                    // here, and the end pass never rewrites byte 9 in this shape.
                    buffer[9] = byte.MaxValue;
                    // Bit 128 flags offset-style x and bit 64 offset-style y, for the start in
                    // byte 8 and the end in byte 10.
                    if (!r)
                        buffer[8] |= (byte)128;
                }
                else if (w)
                {
                    // A y-only reference spans x from 0 (bytes 3-4 left zero) to 0xFFFF (bytes
                    // 5-6).
                    buffer[5] = byte.MaxValue;
                    buffer[6] = byte.MaxValue;
                    // Same wrapping in 8 bits against ColumnOrigin: with ColumnOrigin 5, y 3 gives
                    // 255-5+3+1 = 254 (that is -2).
                    if (!IsPrimary() || s)
                        buffer[7] = (byte)y;
                    else if (y < ColumnOrigin)
                        buffer[7] = (byte)(byte.MaxValue - ColumnOrigin + y + 1);
                    else
                        buffer[7] = (byte)(y - ColumnOrigin);
                    if (!s)
                        buffer[8] |= (byte)64;
                }
                else
                {
                    if (!IsPrimary() || r)
                        Array.Copy((Array)BitConverter.GetBytes(x), 0, (Array)buffer, 3, 2);
                    else if (x < ColumnCount)
                        Array.Copy((Array)BitConverter.GetBytes((ushort)(ushort.MaxValue - ColumnCount + x + 1)), 0, (Array)buffer, 3, 2);
                    else
                        Array.Copy((Array)BitConverter.GetBytes((ushort)(x - ColumnCount)), 0, (Array)buffer, 3, 2);
                    if (!IsPrimary() || s)
                        buffer[7] = (byte)y;
                    else if (y < ColumnOrigin)
                        buffer[7] = (byte)(byte.MaxValue - ColumnOrigin + y + 1);
                    else
                        buffer[7] = (byte)(y - ColumnOrigin);
                    if (!r)
                        buffer[8] |= (byte)128;
                    if (!s)
                        buffer[8] |= (byte)64;
                }
                // The start's shape is kept because the end must have the same shape; the flags
                // are cleared since TryParseReference receives them by ref.
                bool firstRowOnly = t;
                bool firstColumnOnly = w;
                r = false;
                s = false;
                t = false;
                w = false;
                TryParseReference(endReference, out x, out y, true, ref r, ref s, ref t, ref w);
                // The message given here is replaced, as the catch below rethrows with
                // DefaultText.
                if (firstRowOnly != t || firstColumnOnly != w)
                    throw new RecordException(ErrorCode.InvalidReference, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17));
                // The end mirrors the start's encoding but writes x to bytes 5-6, y to byte 9 and
                // flags to byte 10.
                if (t)
                {
                    if (!IsPrimary() || r)
                        Array.Copy((Array)BitConverter.GetBytes(x), 0, (Array)buffer, 5, 2);
                    else if (x < ColumnCount)
                        Array.Copy((Array)BitConverter.GetBytes((ushort)(ushort.MaxValue - ColumnCount + x + 1)), 0, (Array)buffer, 5, 2);
                    else
                        Array.Copy((Array)BitConverter.GetBytes((ushort)(x - ColumnCount)), 0, (Array)buffer, 5, 2);
                    if (!r)
                        buffer[10] |= (byte)128;
                }
                else if (w)
                {
                    if (!IsPrimary() || s)
                        buffer[9] = (byte)y;
                    else if (y < ColumnOrigin)
                        buffer[9] = (byte)(byte.MaxValue - ColumnOrigin + y + 1);
                    else
                        buffer[9] = (byte)(y - ColumnOrigin);
                    if (!s)
                        buffer[10] |= (byte)64;
                }
                else
                {
                    if (!IsPrimary() || r)
                        Array.Copy((Array)BitConverter.GetBytes(x), 0, (Array)buffer, 5, 2);
                    else if (x < ColumnCount)
                        Array.Copy((Array)BitConverter.GetBytes((ushort)(ushort.MaxValue - ColumnCount + x + 1)), 0, (Array)buffer, 5, 2);
                    else
                        Array.Copy((Array)BitConverter.GetBytes((ushort)(x - ColumnCount)), 0, (Array)buffer, 5, 2);
                    if (!IsPrimary() || s)
                        buffer[9] = (byte)y;
                    else if (y < ColumnOrigin)
                        buffer[9] = (byte)(byte.MaxValue - ColumnOrigin + y + 1);
                    else
                        buffer[9] = (byte)(y - ColumnOrigin);
                    if (!r)
                        buffer[10] |= (byte)128;
                    if (!s)
                        buffer[10] |= (byte)64;
                }
            }
            catch (Exception)
            {
                // Any parse or encoding failure is rethrown as InvalidReference with DefaultText.
                throw new RecordException(ErrorCode.InvalidReference, DefaultText);
            }
            // The token byte is set last, after the body has been filled in.
            switch (kind)
            {
                case OperandKind.Reference:
                    buffer[0] = (byte)59;
                    break;
                case OperandKind.Value:
                    buffer[0] = (byte)91;
                    break;
                case OperandKind.Array:
                    buffer[0] = (byte)123;
                    break;
            }
            return buffer;
        }
        catch (Exception)
        {
            throw new RecordException(ErrorCode.InvalidReference, DefaultText);
        }
    }

    /// <summary>
    /// Writes a 4-byte header into node: with pdj() entries it records their count, otherwise it
    /// writes the fixed pair 25, 16; it returns BinaryConstants.ahwc either way.
    /// </summary>
    private OperandKind[] WriteBlockHeader(FormulaNode2 node, OperandKind kind)
    {
        if (node.pdj() != null && node.pdj().Count != 0)
        {
            // The count goes into a single byte, so more than 255 entries are rejected.
            if (node.pdj().Count > (int)byte.MaxValue)
                throw new RecordException(ErrorCode.InvalidReference, DefaultText);
            node.pdg(new byte[4]);
            if (kind == OperandKind.Array)
                node.pdh()[0] = (byte)98;
            else
                node.pdh()[0] = (byte)66;
            node.pdh()[1] = (byte)node.pdj().Count;
            node.pdh()[2] = (byte)4;
        }
        else
        {
            node.pdg(new byte[4]);
            node.pdh()[0] = (byte)25;
            node.pdh()[1] = (byte)16;
        }
        return BinaryConstants.ahwc;
    }

    /// <summary>
    /// Writes a 4-byte header of token byte, pdj() count (left 0 when null or empty) and the 16-bit
    /// index, and returns the values CellValueHelpers.GetErrorValues gives for that index.
    /// </summary>
    private OperandKind[] WriteIndexRecord(FormulaNode2 node, ushort index, OperandKind kind, ParseOptions options)
    {
        node.pdg(new byte[4]);
        switch (kind)
        {
            case OperandKind.Reference:
                node.pdh()[0] = (byte)34;
                break;
            case OperandKind.Value:
                node.pdh()[0] = (byte)66;
                break;
            case OperandKind.Array:
                node.pdh()[0] = (byte)98;
                break;
        }
        if (node.pdj() != null && node.pdj().Count != 0)
            node.pdh()[1] = (byte)node.pdj().Count;
        Array.Copy((Array)BitConverter.GetBytes(index), 0, (Array)node.pdh(), 2, 2);
        return CellValueHelpers.GetErrorValues((int)index, options);
    }

    /// <summary>
    /// Writes a 3-byte header of token byte and 16-bit index, returning GetErrorValues for the
    /// index like WriteIndexRecord.
    /// </summary>
    private OperandKind[] WriteRecordHeader(FormulaNode2 node, ushort index, OperandKind kind, ParseOptions options)
    {
        node.pdg(new byte[3]);
        // When IsPrimary() is true the Reference token 33 is used whatever kind is.
        if (this.IsPrimary())
            node.pdh()[0] = (byte)33;
        else
        {
            switch (kind)
            {
                case OperandKind.Reference:
                    node.pdh()[0] = (byte)33;
                    break;
                case OperandKind.Value:
                    // A Value operand is promoted to the Array token 97 only if the index maps to
                    // OperandKind.Array and node.pdi() is non-null.
                    if (CellValueHelpers.ToErrorCode((int)index, options) == OperandKind.Array && node.pdi() != null)
                        node.pdh()[0] = (byte)97;
                    else
                        node.pdh()[0] = (byte)65;
                    break;
                case OperandKind.Array:
                    node.pdh()[0] = (byte)97;
                    break;
            }
        }
        Array.Copy((Array)BitConverter.GetBytes(index), 0, (Array)node.pdh(), 1, 2);
        return CellValueHelpers.GetErrorValues((int)index, options);
    }

    /// <summary>
    /// Resolves name to a 1-based position in the parts of an external reference and writes a
    /// 7-byte token, [0] kind, [1-2] sheet index, [3-4] name index, [5-6] zero, adding entries to
    /// output when needed.
    /// </summary>
    private void WriteSharedString(FormulaNode2 node, string name, OperandKind kind)
    {
        int bookIndex = -1;
        int sheetIndex = -1;
        int nameIndex = -1;
        RangeList references = this.output.rds();
        bool found = false;
        bool nameFound = false;
        ExternalReference2 reference = (ExternalReference2)null;
        // The first remote entry in rds() is used; later remote entries are ignored.
        for (int index = 0; index < references.Count; ++index)
        {
            reference = references[index];
            if (reference.IsRemote)
            {
                bookIndex = index;
                found = true;
                break;
            }
        }
        if (found)
        {
            // For an existing remote entry, the sheet index is derived from its position with
            // 65534 passed for both remaining arguments.
            sheetIndex = this.output.rdz().kjh(bookIndex, 65534, 65534);
            for (int index = 0; index < reference.Parts().Count; ++index)
            {
                CellRecord4 part = (CellRecord4)reference.Parts()[index];
                // Names match ignoring case through ToUpper on both sides; indices are 1-based, so
                // the first part gives 1.
                if (part.auvw().ToUpper() == name.ToUpper())
                {
                    nameIndex = index + 1;
                    nameFound = true;
                    break;
                }
            }
            // An unknown name is appended, so its index is the new part count and repeated calls
            // with the same name reuse it.
            if (!nameFound)
            {
                CellRecord4 newPart = new CellRecord4(reference);
                newPart.auvq(name, false);
                reference.Parts().Add((object)newPart);
                nameIndex = reference.Parts().Count;
            }
        }
        else
        {
            // With no remote entry, a new AddIn reference holding only this name is created and
            // appended to rds(), giving name index 1.
            reference = new ExternalReference2();
            reference.Kind(CellValueKind3.AddIn);
            CellRecord4 newPart = new CellRecord4(reference);
            newPart.auvq(name, false);
            reference.Parts().Add((object)newPart);
            nameIndex = 1;
            this.output.rds().ahgc(reference);
            // The new reference is last in rds(), so Count - 1 is its position.
            sheetIndex = this.output.rdz().kjg((ushort)(this.output.rds().Count - 1), (ushort)65534, (ushort)65534);
        }
        byte[] buffer = new byte[7];
        Array.Copy((Array)BitConverter.GetBytes((ushort)sheetIndex), 0, (Array)buffer, 1, 2);
        Array.Copy((Array)BitConverter.GetBytes((ushort)nameIndex), 0, (Array)buffer, 3, 2);
        switch (kind)
        {
            case OperandKind.Reference:
                buffer[0] = (byte)57;
                break;
            case OperandKind.Value:
                buffer[0] = (byte)89;
                break;
            case OperandKind.Array:
                buffer[0] = (byte)121;
                break;
        }
        // The node receives NodeKind.ExternalName first and then the token bytes, through the two
        // pdg overloads.
        node.pdg(NodeKind.ExternalName);
        node.pdg(buffer);
    }
}
