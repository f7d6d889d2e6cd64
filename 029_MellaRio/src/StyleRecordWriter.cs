/*
 * Serialises a CellDataSource into one byte array held in the inherited iwr field. WriteRecord
 * first sums the record size from the box count, four optional strings and two optional byte
 * arrays, and allocates iwr once. It then writes a 32-bit flag word at offset 0, the boxes from
 * offset 4, the strings, and the two arrays. The size sum and the write offsets must stay in step,
 * since every write lands in that fixed-size array.
 */
using System;

internal class StyleRecordWriter : RecordBase2
{
    internal StyleRecordWriter()
    {
        this.iws = 64;
    }

    internal void WriteRecord(CellDataSource source)
    {
        // The base is 24 bytes plus 16 per box. Example: 2 boxes, strings of 3 and 0 characters
        // with two nulls, a 10-byte array and a null buffer give 20+32+4+6+0+18+8 = 88 bytes.
        int length = 20 + source.atuh().Count * 16 + 4;
        // Each non-null string adds two bytes per character, and a null one adds nothing here.
        if (source.atua() != null)
            length += source.atua().Length * 2;
        if (source.attz() != null)
            length += source.attz().Length * 2;
        if (source.attx() != null)
            length += source.attx().Length * 2;
        if (source.attv() != null)
            length += source.attv().Length * 2;
        byte[] array = source.atul();
        // Each byte array takes a 4-byte length, its data and 4 more bytes. A null one still
        // reserves 8 bytes so that later positions do not shift.
        if (array != null)
            length += array.Length + 4 + 4;
        else
            length += 8;
        byte[] buffer = source.atum();
        if (buffer != null)
            length += buffer.Length + 4 + 4;
        else
            length += 8;
        this.iwr = new byte[length];
        // The flag layout is bits 0-2 category, bits 4-5 border kind, bits 8 and 9, bits 10-11
        // fill kind, bits 18 and 19, and bits 20-22 value kind. Example: category code 3, border
        // kind 2, atue true, atuc true, fill htxg and the rest off give 3|16|256|2048 = 2323.
        uint flags = 0U;
        uint value = 0U;
        // A category not listed leaves the low bits 0, the same as htwq.
        switch (source.attu())
        {
            case CellCategory.htwq:
                value = 0U;
                break;
            case CellCategory.htwr:
                value = 1U;
                break;
            case CellCategory.htws:
                value = 2U;
                break;
            case CellCategory.htwt:
                value = 3U;
                break;
            case CellCategory.htzw:
                value = 4U;
                break;
            case CellCategory.htxm:
                value = 5U;
                break;
            case CellCategory.htys:
                value = 6U;
                break;
            case CellCategory.htzi:
                value = 7U;
                break;
        }
        flags |= value;
        value = 0U;
        BorderKind borderKind = source.attt();
        // Kind 0 maps to 32 and kind 2 to 16, so bits 4 and 5 are never both set.
        switch ((int) borderKind)
        {
            case 0:
                value = 32U;
                break;
            case 1:
                value = 0U;
                break;
            case 2:
                value = 16U;
                break;
        }
        flags |= value;
        if (source.atue())
            flags |= 256U;
        // Bit 9 is set when atuc is false, the reverse of the other boolean flags.
        if (!source.atuc())
            flags |= 512U;
        value = 0U;
        switch (source.atuk())
        {
            case FillKind4.htxd:
                value = 0U;
                break;
            case FillKind4.htxf:
                value = 1U;
                break;
            case FillKind4.htxg:
                value = 2U;
                break;
        }
        // The fill code occupies bits 10-11, and unlisted kinds give 0 like htxd.
        flags |= value << 10;
        if (source.atub())
            flags |= 262144U;
        if (source.atud())
            flags |= 524288U;
        value = 0U;
        // htxo and htww both map to 0, so the written flags cannot tell them apart.
        switch (source.atts())
        {
            case ValueKind8.htxo:
                value = 0U;
                break;
            case ValueKind8.htxp:
                value = 2U;
                break;
            case ValueKind8.htxq:
                value = 4U;
                break;
            case ValueKind8.htxr:
                value = 6U;
                break;
            case ValueKind8.htwu:
                value = 5U;
                break;
            case ValueKind8.htwv:
                value = 7U;
                break;
            case ValueKind8.htww:
                value = 0U;
                break;
            case ValueKind8.htxx:
                value = 1U;
                break;
            case ValueKind8.htxy:
                value = 3U;
                break;
        }
        flags |= value << 20;
        // BitConverter writes the flag word in the platform's byte order.
        Array.Copy(BitConverter.GetBytes(flags), 0, this.iwr, 0, 4);
        BinaryCodec.WriteBoxes(source.atuh(), this.iwr, 4);
        // Strings start after the flag word, the boxes and 4 further bytes that this method does
        // not write.
        int offset = source.atuh().Count * 16 + 4 + 4;
        // WriteString advances offset by ref, so these four calls must keep this order to match
        // the size sum.
        BinaryCodec.WriteString(this.iwr, ref offset, source.atua());
        BinaryCodec.WriteString(this.iwr, ref offset, source.attz());
        BinaryCodec.WriteString(this.iwr, ref offset, source.attx());
        BinaryCodec.WriteString(this.iwr, ref offset, source.attv());
        if (array != null)
        {
            Array.Copy(BitConverter.GetBytes(array.Length), 0, this.iwr, offset, 4);
            offset += 4;
            Array.Copy(array, 0, this.iwr, offset, array.Length);
            // Skips the 4 trailing bytes reserved for the array, leaving them zero.
            offset += array.Length + 4;
        }
        else
        {
            // A null array leaves its 8 reserved bytes zero.
            offset += 8;
        }
        // The buffer's trailing 4 bytes stay zero, and offset is not advanced because nothing
        // follows.
        if (buffer != null)
        {
            Array.Copy(BitConverter.GetBytes(buffer.Length), 0, this.iwr, offset, 4);
            offset += 4;
            Array.Copy(buffer, 0, this.iwr, offset, buffer.Length);
        }
    }
}
