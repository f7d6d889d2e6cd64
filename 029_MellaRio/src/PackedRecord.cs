/*
 * Stores an indexed, sparse list of typed values (numbers, strings, error codes, booleans) inside
 * one growable byte buffer. The buffer begins with a 10-byte header holding the used length, an id
 * and a count, and tagged entries follow in ascending index order. Readers walk the entries from
 * the header onward, using MeasureEntry to find each entry's size and index, then decode it with
 * ReadEntry or ReadValue. Writers either insert or replace an entry in place (WriteEntry, via
 * TryLocate) or append one copied from an external buffer (WriteValue). Both go through
 * InsertSpace, which keeps the stored length in step with the bytes and grows or shrinks the
 * buffer.
 */
using System;
using System.Collections;
using System.Text;

internal partial class PackedRecord
{
    /// <summary>
    /// In an entry's tag byte, the low three bits give the ValueKind and this bit marks an explicit
    /// 2-byte index right after the tag. The high nibble carries an error code or a boolean.
    /// </summary>
    internal const byte FlagBit = 8;
    internal const byte TypeMask = 7;
    /// <summary>
    /// Initial buffer capacity, and the floor below which InsertSpace never shrinks the buffer.
    /// </summary>
    internal const byte InitialSize = 80;

    /// <summary>
    /// Bytes 0-3 hold the length, 4-7 the id and 8-9 the count. The first entry starts here.
    /// </summary>
    internal const byte HeaderSize = 10;

    /// <summary>
    /// The stored length value of an empty record: 6 plus the 4-byte length field gives 10, which
    /// is exactly HeaderSize.
    /// </summary>
    internal const int EmptyLength = 6;

    /// <summary>
    /// The backing buffer. Its capacity is usually larger than the used length, so only bytes below
    /// GetLength() are meaningful.
    /// </summary>
    internal byte[] Data;

    /// <summary>
    /// Copies the whole array, including unused capacity, so the two records share no bytes
    /// afterwards.
    /// </summary>
    internal void CopyFrom(PackedRecord source)
    {
        Data = new byte[source.Data.Length];
        Array.Copy(source.Data, Data, Data.Length);
    }

    internal PackedRecord(int id)
    {
        Data = new byte[InitialSize];
        Data[0] = EmptyLength;
        // Writes the id into header bytes 4-7. The count stays zero from array initialisation.
        Array.Copy(BitConverter.GetBytes(id), 0, Data, 4, 4);
    }

    internal int GetId()
    {
        return BitConverter.ToInt32(Data, 4);
    }

    internal int GetCount()
    {
        return BitConverter.ToUInt16(Data, 8);
    }

    internal void SetCount(int count)
    {
        // Keeps only the two low bytes that BitConverter produces, so counts above 65535 are
        // truncated.
        Array.Copy(BitConverter.GetBytes(count), 0, Data, 8, 2);
    }

    /// <summary>
    /// Adds one to the 16-bit little-endian count, carrying by hand. For example, bytes 8-9 = 255,0
    /// become 0,1, which is 256.
    /// </summary>
    private void IncrementCount()
    {
        if (Data[8] == 255)
        {
            Data[8] = 0;
            Data[9]++;
            return;
        }
        Data[8]++;
    }

    internal int GetLength()
    {
        // The stored field excludes its own four bytes. A stored 6 therefore gives 10.
        return BitConverter.ToInt32(Data, 0) + 4;
    }

    internal void SetLength(int length)
    {
        Array.Copy(BitConverter.GetBytes(length - 4), 0, Data, 0, 4);
    }

    /// <summary>
    /// True as soon as at least one entry follows the header.
    /// </summary>
    internal bool IsExtended()
    {
        return GetLength() > HeaderSize;
    }

    /// <summary>
    /// Returns the index of the first entry when that index is stored explicitly. An implicit first
    /// entry counts as index 0, and so does an empty record, so both give 0.
    /// </summary>
    internal int ReadNumber()
    {
        if (!IsExtended())
        {
            return 0;
        }
        int offset = HeaderSize;
        if ((Data[offset] & FlagBit) == 0)
        {
            return 0;
        }
        return BitConverter.ToInt16(Data, offset + 1);
    }

    /// <summary>
    /// Reads the entry at offset, where index is the index of the previous entry. An explicit index
    /// replaces it; otherwise the entry is numbered previous + 1.
    /// </summary>
    internal CellStyleItem FindEntry(int index, int offset)
    {
        if ((Data[offset] & FlagBit) != 0)
        {
            index = BitConverter.ToUInt16(Data, offset + 1);
        }
        else
        {
            index++;
        }
        return ReadEntry(index, offset);
    }

    /// <summary>
    /// Decodes only the value, with the same layout rules as ReadEntry. Strings are delegated to
    /// StringCodec, and unknown kinds give null.
    /// </summary>
    internal object ReadValue(int index, int offset)
    {
        int position = 1;
        if ((Data[offset] & FlagBit) != 0)
        {
            position += 2;
        }
        switch ((ValueKind)(Data[offset] & TypeMask))
        {
            case ValueKind.Number:
                return BitConverter.ToDouble(Data, offset + position);
            case ValueKind.String:
                return StringCodec.ReadPrefixedString(Data, offset + position);
            case ValueKind.Error:
                // Error codes live in the tag byte's high nibble, so this kind has no payload
                // bytes.
                return FromNibble((byte)((Data[offset] & 240) >> 4));
            case ValueKind.Boolean:
                return (Data[offset] & 240) != 0;
            default:
                return null;
        }
    }

    /// <summary>
    /// Builds a CellStyleItem from the entry at offset. The index is taken as given, so callers
    /// must already know it, for example from MeasureEntry.
    /// </summary>
    internal CellStyleItem ReadEntry(int index, int offset)
    {
        object value = null;
        int position = 1;
        if ((Data[offset] & FlagBit) != 0)
        {
            position += 2;
        }
        switch ((ValueKind)(Data[offset] & TypeMask))
        {
            case ValueKind.Number:
                value = BitConverter.ToDouble(Data, offset + position);
                break;
            case ValueKind.String:
            {
                // String payload: a 2-byte character count, a 1-byte flag, then the characters.
                // The flag is nonzero for UTF-16 and zero for one byte per character.
                int length = BitConverter.ToUInt16(Data, offset + position);
                if (length == 0)
                {
                    value = "";
                }
                else if (Data[offset + position + 2] != 0)
                {
                    value = Encoding.Unicode.GetString(Data, offset + position + 3, length * 2);
                }
                else
                {
                    // Compact strings store only the low byte of each character. Each byte is
                    // widened to a UTF-16 unit with a zero high byte before decoding.
                    byte[] chars = new byte[length * 2];
                    int start = offset + position + 3;
                    for (int i = 0; i < length; i++)
                    {
                        chars[i * 2] = Data[start + i];
                    }
                    value = Encoding.Unicode.GetString(chars, 0, length * 2);
                }
                break;
            }
            case ValueKind.Error:
                value = FromNibble((byte)((Data[offset] & 240) >> 4));
                break;
            case ValueKind.Boolean:
                value = (Data[offset] & 240) != 0;
                break;
        }
        return new CellStyleItem(index, value);
    }

    /// <summary>
    /// Scans entries in order. It returns true with the entry's offset when index exists. Otherwise
    /// it gives the offset where index would be inserted, which is the record's end if no larger
    /// index exists. implicitIndex says whether index can be stored without an explicit index
    /// field.
    /// </summary>
    internal bool TryLocate(int index, out int position, out bool implicitIndex)
    {
        int offset = HeaderSize;
        int end = GetLength();
        int size = 0;
        int current = -1;
        int previous = -1;
        position = end;
        implicitIndex = false;
        while (offset < end)
        {
            size = MeasureEntry(offset, ref current);
            if (current == index)
            {
                position = offset;
                implicitIndex = (Data[offset] & FlagBit) == 0;
                return true;
            }
            if (current > index)
            {
                position = offset;
                // Inserting index 5 after an entry with index 4 gives true, so no explicit index
                // bytes are needed.
                implicitIndex = index - previous == 1;
                return false;
            }
            previous = current;
            offset += size;
        }
        // On an empty record previous stays -1, so index 0 is implicit.
        implicitIndex = index - previous == 1;
        return false;
    }

    /// <summary>
    /// Returns one CellStyleItem per stored entry, in buffer order, with indices resolved as
    /// implicit or explicit.
    /// </summary>
    internal ArrayList ReadEntries()
    {
        int offset = HeaderSize;
        int end = GetLength();
        int size = 0;
        int index = -1;
        ArrayList entries = new ArrayList();
        while (offset < end)
        {
            size = MeasureEntry(offset, ref index);
            entries.Add(ReadEntry(index, offset));
            offset += size;
        }
        return entries;
    }

    /// <summary>
    /// Fills a dense array for indices first through last. Missing indices and non-numeric values
    /// stay 0.0. The scan stops at the first index past last, which relies on entries being in
    /// ascending order.
    /// </summary>
    internal double[] ReadDoubles(int first, int last)
    {
        double[] result = new double[last - first + 1];
        int offset = HeaderSize;
        int end = GetLength();
        int size = 0;
        int index = -1;
        while (offset < end)
        {
            size = MeasureEntry(offset, ref index);
            if (index > last)
            {
                break;
            }
            if (index >= first)
            {
                object value = ReadValue(index, offset);
                if (value is double)
                {
                    result[index - first] = (double)value;
                }
            }
            offset += size;
        }
        return result;
    }

    /// <summary>
    /// Same as ReadDoubles but keeps every kind of value. Gaps stay null.
    /// </summary>
    internal object[] ReadObjects(int first, int last)
    {
        object[] result = new object[last - first + 1];
        int offset = HeaderSize;
        int end = GetLength();
        int size = 0;
        int index = -1;
        while (offset < end)
        {
            size = MeasureEntry(offset, ref index);
            if (index > last)
            {
                break;
            }
            if (index >= first)
            {
                result[index - first] = ReadValue(index, offset);
            }
            offset += size;
        }
        return result;
    }

    /// <summary>
    /// Returns null both for an absent index and for an entry whose value decodes to null.
    /// </summary>
    internal object LookupValue(int index)
    {
        int position;
        bool implicitIndex;
        if (TryLocate(index, out position, out implicitIndex))
        {
            return ReadEntry(index, position).rawValue;
        }
        return null;
    }

    /// <summary>
    /// Maps a CLR value onto a ValueKind and the value form that WriteEntry stores. Unlisted types
    /// keep kind None and are written as a bare tag byte.
    /// </summary>
    private object NormalizeValue(object value, out ValueKind kind)
    {
        kind = ValueKind.None;
        if (value == null)
        {
            return kind;
        }
        if (value is ErrorValue3)
        {
            kind = ValueKind.Error;
            return value;
        }
        TypeCode typeCode = Type.GetTypeCode(value.GetType());
        if (typeCode == TypeCode.Boolean)
        {
            kind = ValueKind.Boolean;
            return value;
        }
        switch (typeCode)
        {
            case TypeCode.Double:
                kind = ValueKind.Number;
                break;
            case TypeCode.DateTime:
                kind = ValueKind.Number;
                // Dates are stored as numbers, converted by DateConverter.
                value = DateConverter.ToSerialDate((DateTime)value, false);
                break;
            case TypeCode.String:
            {
                kind = ValueKind.String;
                bool isError = false;
                // A string that CodeConverter recognises as an error token is stored as that error
                // rather than as text.
                ErrorValue3 error = CodeConverter.ParseToken((string)value, out isError);
                if (isError)
                {
                    value = error;
                    kind = ValueKind.Error;
                }
                break;
            }
        }
        return value;
    }

    /// <summary>
    /// Inserts or overwrites the entry for index. The existing entry's size is measured so that
    /// InsertSpace can grow or shrink the gap to the new size before the bytes are written.
    /// </summary>
    internal void WriteEntry(int index, object value)
    {
        int position;
        bool implicitIndex;
        int oldSize = 0;
        if (TryLocate(index, out position, out implicitIndex))
        {
            oldSize = GetEntrySize(position);
        }
        else
        {
            // On insert, the header count is set to the new index.
            SetCount(index);
        }
        ValueKind kind = ValueKind.None;
        value = NormalizeValue(value, out kind);
        int newSize = MeasureValue(implicitIndex, kind, value);
        InsertSpace(position, oldSize, newSize);
        Data[position] = (byte)kind;
        int offset = 1;
        if (!implicitIndex)
        {
            // The explicit index is written as the two low bytes of the int.
            Data[position] |= FlagBit;
            Array.Copy(BitConverter.GetBytes(index), 0, Data, position + offset, 2);
            offset += 2;
        }
        switch (kind)
        {
            case ValueKind.Number:
                Array.Copy(BitConverter.GetBytes((double)value), 0, Data, position + offset, 8);
                break;
            case ValueKind.String:
            {
                string text = (string)value;
                Array.Copy(BitConverter.GetBytes(text.Length), 0, Data, position + offset, 2);
                offset += 2;
                byte[] bytes = StringCodec.GetCompactBytes(text);
                if (bytes == null)
                {
                    return;
                }
                // The flag is 0 when the compact encoding used one byte per character, matching
                // the check in ReadEntry and MeasureEntry.
                Data[position + offset] = (byte)(bytes.Length == text.Length ? 0 : 1);
                Array.Copy(bytes, 0, Data, position + offset + 1, bytes.Length);
                break;
            }
            case ValueKind.Error:
                // Masking with 15 keeps the kind and explicit-index bits and clears any old
                // high-nibble value before the new code is set.
                Data[position] &= 15;
                Data[position] |= (byte)(ToNibble((ErrorValue3)value) << 4);
                break;
            case ValueKind.Boolean:
                if (!(bool)value)
                {
                    Data[position] &= 15;
                }
                else
                {
                    // Bit 16 is the lowest high-nibble bit. It marks true, and ReadEntry treats
                    // any high-nibble bit as true.
                    Data[position] |= 16;
                }
                break;
        }
    }

    /// <summary>
    /// Returns the byte size of the entry at offset and updates index in place, either to the
    /// stored explicit index or to the previous index + 1. Callers start index at -1 so that an
    /// implicit first entry is 0.
    /// </summary>
    internal int MeasureEntry(int offset, ref int index)
    {
        int size = 1;
        if ((Data[offset] & FlagBit) != 0)
        {
            index = BitConverter.ToInt16(Data, offset + size);
            size += 2;
        }
        else
        {
            index = index + 1;
        }
        switch ((ValueKind)(Data[offset] & TypeMask))
        {
            case ValueKind.Number:
                size += 8;
                break;
            case ValueKind.String:
            {
                // The stored count is in characters, so the byte length is doubled for UTF-16. For
                // example, 4 UTF-16 characters take 3 + 8 = 11 bytes after the tag.
                int length = BitConverter.ToUInt16(Data, offset + size);
                if (Data[offset + size + 2] == 1)
                {
                    length *= 2;
                }
                size += 3 + length;
                break;
            }
        }
        return size;
    }

    /// <summary>
    /// Same sizing as MeasureEntry without tracking the index. WriteEntry uses it to learn how many
    /// bytes an overwrite replaces.
    /// </summary>
    internal int GetEntrySize(int offset)
    {
        int size = 1;
        if ((Data[offset] & FlagBit) != 0)
        {
            size += 2;
        }
        switch ((ValueKind)(Data[offset] & TypeMask))
        {
            case ValueKind.Number:
                size += 8;
                break;
            case ValueKind.String:
            {
                int length = BitConverter.ToUInt16(Data, offset + size);
                if (Data[offset + size + 2] == 1)
                {
                    length *= 2;
                }
                size += 3 + length;
                break;
            }
        }
        return size;
    }

    /// <summary>
    /// Predicts the size WriteEntry will write for a value. Error, Boolean and None take only the
    /// tag byte, plus 2 bytes if the index is explicit.
    /// </summary>
    internal int MeasureValue(bool implicitIndex, ValueKind kind, object value)
    {
        int size = 1;
        if (!implicitIndex)
        {
            size += 2;
        }
        switch (kind)
        {
            case ValueKind.Number:
                size += 8;
                break;
            case ValueKind.String:
            {
                byte[] bytes = StringCodec.GetCompactBytes((string)value);
                size += 3;
                if (bytes != null)
                {
                    size += bytes.Length;
                }
                break;
            }
        }
        return size;
    }

    /// <summary>
    /// Appends an entry at the end of the record, copying its payload from source in this record's
    /// own layout. Callers must append in ascending index order, since nothing is re-sorted here.
    /// </summary>
    internal void WriteValue(int previousIndex, int index, ValueKind kind, byte[] source, int sourceOffset)
    {
        bool follows = index - previousIndex == 1;
        int size = 1;
        if (!follows)
        {
            size += 2;
        }
        switch (kind)
        {
            case ValueKind.Number:
                size += 8;
                break;
            case ValueKind.String:
            {
                int length = BitConverter.ToUInt16(source, sourceOffset);
                if (source[sourceOffset + 2] != 0)
                {
                    size += 3 + length + length;
                }
                else
                {
                    size += 3 + length;
                }
                break;
            }
        }
        int position = GetLength();
        InsertSpace(position, 0, size);
        Data[position] = (byte)kind;
        int offset = 1;
        if (follows)
        {
            // The header count tracks the last appended index. Index 0 right after -1 leaves it at
            // the initial 0, and each later consecutive index adds one.
            if (index != 0)
            {
                IncrementCount();
            }
        }
        else
        {
            Data[position] |= FlagBit;
            Array.Copy(BitConverter.GetBytes(index), 0, Data, position + offset, 2);
            // After a gap, for example index 7 following 3, the count jumps straight to 7.
            SetCount(index);
            offset += 2;
        }
        switch (kind)
        {
            case ValueKind.Number:
                Array.Copy(source, sourceOffset, Data, position + offset, 8);
                break;
            case ValueKind.String:
            {
                int byteCount = BitConverter.ToUInt16(source, sourceOffset);
                if (source[sourceOffset + 2] != 0)
                {
                    // Copies the length field, the flag and the characters in one block, so the
                    // source must already use this layout.
                    byteCount = 3 + byteCount + byteCount;
                }
                else
                {
                    byteCount = 3 + byteCount;
                }
                Array.Copy(source, sourceOffset, Data, position + offset, byteCount);
                break;
            }
            case ValueKind.Error:
                // For errors, the source holds one byte in CodeConverter's code form. It is
                // converted to the nibble used here.
                Data[position] |= (byte)(ToNibble(CodeConverter.FromCode(source[sourceOffset])) << 4);
                break;
            case ValueKind.Boolean:
                if (source[sourceOffset] == 1)
                {
                    Data[position] |= 16;
                }
                break;
        }
    }

    /// <summary>
    /// Resizes the gap at offset from oldSize to newSize bytes, moves everything after it, and
    /// updates the stored length. The bytes in a widened gap are left for the caller to overwrite.
    /// </summary>
    internal void InsertSpace(int offset, int oldSize, int newSize)
    {
        int delta = newSize - oldSize;
        if (delta == 0)
        {
            return;
        }
        int length = GetLength();
        int newLength = length + delta;
        SetLength(newLength);
        int tail = offset + oldSize;
        if (newLength > Data.Length)
        {
            // Capacity at least doubles. For example, an 80-byte buffer needing 90 bytes grows to
            // 160, while one needing 200 grows to exactly 200.
            int capacity = newLength >= Data.Length * 2 ? newLength : Data.Length * 2;
            byte[] grown = new byte[capacity];
            Array.Copy(Data, 0, grown, 0, offset);
            if (tail < length)
            {
                Array.Copy(Data, tail, grown, offset + newSize, length - tail);
            }
            Data = grown;
            return;
        }
        // Shrinks by half only when use drops below a third of capacity, so repeated small edits
        // do not thrash. For example, a 640-byte buffer holding 200 bytes becomes 320.
        if (newLength > InitialSize && newLength < Data.Length / 3)
        {
            byte[] shrunk = new byte[Data.Length / 2];
            Array.Copy(Data, 0, shrunk, 0, offset);
            if (tail < length)
            {
                Array.Copy(Data, tail, shrunk, offset + newSize, length - tail);
            }
            Data = shrunk;
            return;
        }
        // Array.Copy copies correctly when source and destination overlap in the same array, so
        // the tail can move in either direction in place.
        Array.Copy(Data, tail, Data, offset + newSize, length - tail);
    }

    /// <summary>
    /// Maps an error onto the 4-bit code kept in the tag's high nibble. Errors not listed fall back
    /// to 0, the same code as Name.
    /// </summary>
    internal static byte ToNibble(ErrorValue3 error)
    {
        switch (error)
        {
            case ErrorValue3.Null:
                return 1;
            case ErrorValue3.Div0:
                return 8;
            case ErrorValue3.Value:
                return 6;
            case ErrorValue3.Ref:
                return 4;
            case ErrorValue3.Name:
                return 0;
            case ErrorValue3.Num:
                return 5;
            case ErrorValue3.NA:
                return 3;
            case ErrorValue3.GettingData:
                return 7;
            case ErrorValue3.Spill:
                return 2;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Inverse of ToNibble for codes 0-8. Any other code is read as Div0.
    /// </summary>
    internal static ErrorValue3 FromNibble(byte code)
    {
        switch (code)
        {
            case 0:
                return ErrorValue3.Name;
            case 1:
                return ErrorValue3.Null;
            case 2:
                return ErrorValue3.Spill;
            case 3:
                return ErrorValue3.NA;
            case 4:
                return ErrorValue3.Ref;
            case 5:
                return ErrorValue3.Num;
            case 6:
                return ErrorValue3.Value;
            case 7:
                return ErrorValue3.GettingData;
            case 8:
                return ErrorValue3.Div0;
            default:
                return ErrorValue3.Div0;
        }
    }
}
