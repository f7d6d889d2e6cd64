/*
 * Encodes a reference to a cell range or to a name, either as text or as a binary record.
 * ByteLength computes a size from the same choice of cases that WriteTo uses. WriteTo writes an
 * area record (tag byte 0x51) when Range has no name, or when there is no Range but there is a
 * Name. It writes a name record (tag byte 0x52) when Range carries a name. Both record writers
 * reserve a two-byte length after the tag and fill it in once the payload is written.
 */
using System;

internal class CellFormula
{
    private ArrayTable table;
    internal SheetContext Sheet;
    internal CellRange6 Range;
    internal CellRange6 OtherRange;
    internal string Name;
    internal bool IsTableRef;
    internal string Caption;

    internal CellFormula( ArrayTable table, SheetContext sheet, string name )
    {
        this.table = table;
        Sheet = sheet;
        Name = name;
    }

    internal CellFormula( ArrayTable table )
    {
        this.table = table;
    }

    /// <summary>
    /// Falls back to Name when Range is absent, when Range is named, or when there is no Sheet;
    /// only an unnamed range with a sheet is rebuilt from its bounds and the sheet's jsx() text.
    /// </summary>
    internal string BuildReferenceText()
    {
        if (Range == null)
        {
            return Name;
        }
        if (Range.Name() != null)
        {
            return Name;
        }
        if (Sheet == null)
        {
            return Name;
        }
        return SpreadsheetCodec.BuildRangeReference( Range.Bounds, Sheet.jsx() );
    }

    /// <summary>
    /// Example: with no Range and Name "Sales", which is Latin-1 compatible, the name adds 4 + 5 +
    /// 1 = 10 bytes and the final branch adds 10 more, for 20; with neither Range nor Name it
    /// returns 0.
    /// </summary>
    internal int ByteLength
    {
        get
        {
            string sheetName = null;
            int length = 0;
            if (Range == null)
            {
                if (Name == null)
                {
                    return 0;
                }
                bool nameIsCompressed = SpreadsheetUtilities.IsLatin1Compatible( Name );
                // Four bytes of header plus the string: one byte per character plus one when it is
                // Latin-1 compatible, otherwise two bytes per character plus two.
                length += 4 + ( nameIsCompressed ? Name.Length + 1 : Name.Length * 2 + 2 );
            }
            if (Sheet != null && Range != null)
            {
                sheetName = Sheet.jsx();
                sheetName = ExternalReference2.EscapeName( sheetName, EncodingKind.Default );
                bool sheetIsCompressed = SpreadsheetUtilities.IsLatin1Compatible( sheetName );
                length += 4 + ( sheetIsCompressed ? sheetName.Length + 1 : sheetName.Length * 2 + 2 );
            }
            else if (Name == null || (Range != null && Range.Name() != null))
            {
                length += 2;
            }
            // A named range costs 6 bytes plus the Unicode size of its name; otherwise 10 bytes,
            // the 4-byte header plus 6 bound bytes of an area record.
            if (Range != null && Range.Name() != null)
            {
                length += 6 + SpreadsheetUtilities.GetUnicodeStringSize(Range.Name());
            }
            else
            {
                length += 10;
            }
            return length;
        }
    }

    /// <summary>
    /// Returns the number of bytes written starting at offset, or 0 when there is neither a Range
    /// nor a Name.
    /// </summary>
    internal int WriteTo( byte[] buffer, int offset )
    {
        int start = offset;
        if (Range != null)
        {
            if (Range.Name() == null)
            {
                offset += WriteAreaRecord( buffer, offset );
            }
            else
            {
                offset += WriteNameRecord( buffer, offset );
            }
            return offset - start;
        }
        if (Name == null)
        {
            return 0;
        }
        offset += WriteAreaRecord( buffer, offset );
        return offset - start;
    }

    internal int WriteAreaRecord( byte[] buffer, int offset )
    {
        int start = offset;
        // Bytes 2 and 3 of the header are left for the payload length, which is patched in after
        // the string has been written.
        buffer[offset] = 0x51;
        buffer[offset + 1] = 0;
        offset += 4;
        if (Range != null)
        {
            // FirstX and LastX go out as two-byte values in BitConverter byte order; FirstY and
            // LastY are cut to one byte each, so values above 255 wrap.
            Array.Copy( BitConverter.GetBytes( (short) Range.Bounds.FirstX ), 0, buffer, offset, 2 );
            Array.Copy( BitConverter.GetBytes( (short) Range.Bounds.LastX ), 0, buffer, offset + 2, 2 );
            buffer[offset + 4] = (byte) Range.Bounds.FirstY;
            buffer[offset + 5] = (byte) Range.Bounds.LastY;
        }
        offset += 6;
        if (Sheet != null)
        {
            offset += StringCodec.WriteRecord( buffer, offset, Sheet.jsx(), 2, 2 );
        }
        else
        {
            string name = Name;
            name = ExternalReference2.EscapeName( name, EncodingKind.Default );
            // Drops the first character of the escaped name before writing it.
            name = name.Substring( 1 );
            offset += StringCodec.WriteRecord( buffer, offset, name, 2, 2 );
        }
        // The stored length excludes the 4-byte header; for example, 6 bound bytes plus a 7-byte
        // string give 13.
        Array.Copy( BitConverter.GetBytes( (short) (offset - start - 4) ), 0, buffer, start + 2, 2 );
        return offset - start;
    }

    /// <summary>
    /// Requires Range to be non-null with a non-null Name(), since its length is read before
    /// anything else.
    /// </summary>
    internal int WriteNameRecord( byte[] buffer, int offset )
    {
        int start = offset;
        buffer[offset] = 0x52;
        buffer[offset + 1] = 0;
        offset += 4;
        // The length is cast to a byte, so a name longer than 255 characters wraps; the byte after
        // it is skipped and not written.
        buffer[offset++] = (byte) Range.Name().Length;
        offset++;
        byte[] labelBytes = SpreadsheetUtilities.EncodeAsSingleByteChars( Range.Name() );
        if (labelBytes == null)
        {
            buffer[offset++] = 0;
        }
        else
        {
            // The flag is 1 when the encoded byte count differs from the character count, and 0
            // otherwise; when encoding returns null, a 0 flag is written and no characters follow.
            buffer[offset++] = (byte) (labelBytes.Length != Range.Name().Length ? 1 : 0);
            Array.Copy( labelBytes, 0, buffer, offset, labelBytes.Length );
            offset += labelBytes.Length;
        }
        if (Sheet == null)
        {
            buffer[offset++] = 0;
            buffer[offset++] = 0;
        }
        else
        {
            offset += StringCodec.WriteRecord( buffer, offset, Sheet.jsx(), 2, 2 );
        }
        Array.Copy( BitConverter.GetBytes( (short) (offset - start - 4) ), 0, buffer, start + 2, 2 );
        return offset - start;
    }
}
