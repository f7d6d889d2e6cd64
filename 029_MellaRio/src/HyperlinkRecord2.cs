using System;

/// <summary>
/// Holds two cell references and a byte of flags, convertible to and from a 10-byte header.
/// </summary>
internal partial class HyperlinkRecord2
{
    /// <summary>
    /// The range bounds.
    /// </summary>
    internal RangeBounds Range;
    internal int FirstRow;
    internal int FirstColumn;
    internal int SecondRow;
    internal int SecondColumn;
    /// <summary>
    /// Stores Boolean properties as bits in one byte:
    /// 0x01 - description, 0x04 - address, 0x08 - target frame,
    /// 0x10 - location, 0x20 - text mark.
    /// </summary>
    private byte flags;

    /// <summary>
    /// Gets the boolean properties.
    /// </summary>
    internal byte Flags()
    {
        return flags;
    }

    /// <summary>
    /// Sets the boolean properties.
    /// </summary>
    internal void SetFlags(byte value)
    {
        flags = value;
    }

    internal bool HasDescription()
    {
        return (flags & 0x01) != 0;
    }

    internal void SetHasDescription(bool value)
    {
        if (value) flags |= 0x01;
        else flags &= unchecked((byte)~0x01);
    }

    internal bool HasLocation()
    {
        return (flags & 0x10) != 0;
    }

    internal void SetHasLocation(bool value)
    {
        if (value) flags |= 0x10;
        else flags &= unchecked((byte)~0x10);
    }

    internal bool HasTextMark()
    {
        return (flags & 0x20) != 0;
    }

    internal void SetHasTextMark(bool value)
    {
        if (value) flags |= 0x20;
        else flags &= unchecked((byte)~0x20);
    }

    internal bool HasTargetFrame()
    {
        return (flags & 0x08) != 0;
    }

    internal void SetHasTargetFrame(bool value)
    {
        if (value) flags |= 0x08;
        else flags &= unchecked((byte)~0x08);
    }

    internal bool HasAddress()
    {
        if (!HasTargetFrame())
        {
            return (flags & 0x04) != 0;
        }
        return true;
    }

    internal void SetHasAddress(bool value)
    {
        if (value) flags |= 0x04;
        else flags &= unchecked((byte)~0x04);
    }

    internal bool HasNoAddress()
    {
        if (!HasTargetFrame())
        {
            return (flags & 0x04) == 0;
        }
        return true;
    }

    /// <summary>
    /// Gets the first cell reference, or null if it is not defined.
    /// </summary>
    internal string FirstCellReference()
    {
        if (!HasAddress())
        {
            return null;
        }
        if (FirstRow == 0xffff || FirstColumn == 0xffff)
        {
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12);
        }
        return FormatDetector.FormatCellAddress(FirstRow, FirstColumn);
    }

    internal void SetFirstCellReference(string address)
    {
        FormatDetector.ParseCellAddress(address, out FirstRow, out FirstColumn);
    }

    /// <summary>
    /// Gets the second cell reference, or null if it is not defined.
    /// </summary>
    internal string SecondCellReference()
    {
        if (!HasNoAddress())
        {
            return null;
        }
        if (SecondColumn == 0xffff || SecondRow == 0xffff)
        {
            return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 13);
        }
        return FormatDetector.FormatCellAddress(SecondRow, SecondColumn);
    }

    internal void SetSecondCellReference(string range)
    {
        FormatDetector.ParseCellAddress(range, out SecondRow, out SecondColumn);
    }

    /// <summary>
    /// Writes the flags and cell references to a 10-byte header.
    /// This is useful for cloning for example in a Clipboard copy/paste situation.
    /// </summary>
    /// <returns></returns>
    internal byte[] ToBytes()
    {
        byte[] header = new byte[10];
        header[0] = Flags();
        if (HasTargetFrame())
        {
            Array.Copy(BitConverter.GetBytes((ushort)FirstRow), 0, header, 2, 2);
            Array.Copy(BitConverter.GetBytes((ushort)FirstColumn), 0, header, 4, 2);
            Array.Copy(BitConverter.GetBytes((ushort)SecondRow), 0, header, 6, 2);
            Array.Copy(BitConverter.GetBytes((ushort)SecondColumn), 0, header, 8, 2);
        }
        else if (HasAddress())
        {
            Array.Copy(BitConverter.GetBytes((ushort)FirstRow), 0, header, 2, 2);
            Array.Copy(BitConverter.GetBytes((ushort)FirstColumn), 0, header, 4, 2);
        }
        else
        {
            Array.Copy(BitConverter.GetBytes((ushort)SecondRow), 0, header, 2, 2);
            Array.Copy(BitConverter.GetBytes((ushort)SecondColumn), 0, header, 4, 2);
        }
        return header;
    }

    /// <summary>
    /// Reads the flags and cell references from a header.
    /// </summary>
    internal void FromBytes(byte[] header)
    {
        SetFlags(header[0]);
        if (HasTargetFrame())
        {
            FirstRow = BitConverter.ToUInt16(header, 2);
            FirstColumn = BitConverter.ToUInt16(header, 4);
            SecondRow = BitConverter.ToUInt16(header, 6);
            SecondColumn = BitConverter.ToUInt16(header, 8);
            return;
        }
        if (HasNoAddress())
        {
            SecondRow = BitConverter.ToUInt16(header, 2);
            SecondColumn = BitConverter.ToUInt16(header, 4);
            return;
        }
        FirstRow = BitConverter.ToUInt16(header, 2);
        FirstColumn = BitConverter.ToUInt16(header, 4);
    }
}
