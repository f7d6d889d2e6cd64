/*
 * Decodes a record whose text starts at byte 15 of the buffer and may be followed by four 16-bit
 * references. Text picks its encoding from bit 0 of Flags and takes its length from CharCount. The
 * Parse properties use ContentLength to step past the stored content, check a marker byte there,
 * and only then read their reference.
 */
using System;
using System.Text;
using MellaRio.File;

/// <summary>
/// Represents BIFF record holding a string and reference data.
/// </summary>
internal class BiffStringCell : BiffRecord
{
    #region CodeTemplate methods

    /// <summary>
    /// Creates new BiffStringCell instance.
    /// </summary>
    /// <param name="parent">Parent record.</param>
    /// <param name="nCode">Record code.</param>
    /// <param name="nLength">Record length.</param>
    /// <param name="buffer">Record buffer.</param>
    public BiffStringCell(DataSourceSession parent, ushort nCode, ushort nLength, byte[] buffer)
        : base(parent, nCode, nLength, buffer)
    {
    }
    #endregion

    /// <summary>
    /// Record text.
    /// </summary>
    public string Text
    {
        get
        {
            byte[] buffer = null;

            // Bit 0 of the flags byte selects two bytes per character. For example, CharCount 5
            // with the bit set copies 10 bytes from offset 15 and decodes them as UTF-16. With the
            // bit clear, it copies 5 bytes and decodes them as ASCII.
            if ((Flags & 1) == 1)
            {
                buffer = new byte[CharCount * 2];
                Array.Copy(Data, 15, buffer, 0, CharCount * 2);
                return Encoding.Unicode.GetString(buffer);
            }
            else   
            {
                buffer = new byte[CharCount];
                Array.Copy(Data, 15, buffer, 0, CharCount);
                return Encoding.ASCII.GetString(buffer);
            }
        }
    }

    /// <summary>
    /// Text character count.
    /// </summary>
    public byte CharCount
    {
        get
        {
            // Held in a single byte, so the count can be at most 255 characters.
            return Data[3];
        }
    }

    /// <summary>
    /// Length of the stored content.
    /// </summary>
    public int ContentLength
    {
        get
        {
            // Read starting at offset 14, where Flags also sits. The four Parse properties add
            // this value to 14 to find their marker byte.
            return CellBinaryUtils.ReadCellNumber(false, Data, 14, true, CharCount);
        }
    }

    /// <summary>
    /// Option flags.
    /// </summary>
    public byte Flags
    {
        get
        {
            return Data[14];
        }
    }

    /// <summary>
    /// Reference value after the content, or -1.
    /// </summary>
    public int ParseSheetRef
    {
        get
        {
            // Only marker values 59, 91 and 123 mean references follow; any other value gives -1.
            // The four references sit in consecutive two-byte slots at 17, 19, 21 and 23 bytes
            // past ContentLength, which is why the sibling properties differ only in that offset.
            byte byValue = Data[14 + ContentLength];
            switch (byValue)
            {
                case 59:
                case 91:
                case 123:
                    return CellBinaryUtils.ReadUInt16(Data, 17 + ContentLength);
            }

            return -1;
        }
    }

    public int ParseSheetRefAlt
    {
        get
        {
            byte byValue = Data[14 + ContentLength];
            switch (byValue)
            {
                case 59:
                case 91:
                case 123:
                    return CellBinaryUtils.ReadUInt16(Data, 19 + ContentLength);
            }

            return -1;
        }
    }

    public int ParseBookRef
    {
        get
        {
            byte byValue = Data[14 + ContentLength];
            switch (byValue)
            {
                case 59:
                case 91:
                case 123:
                    return CellBinaryUtils.ReadUInt16(Data, 21 + ContentLength);
            }

            return -1;
        }
    }

    public int ParseExternalRef
    {
        get
        {
            byte byValue = Data[14 + ContentLength];
            switch (byValue)
            {
                case 59:
                case 91:
                case 123:
                    return CellBinaryUtils.ReadUInt16(Data, 23 + ContentLength);
            }

            return -1;
        }
    }
}
