/*
 * Reads and writes fields of BIFF records held back to back in one byte buffer (dataProvider,
 * dataLength bytes long). Each record starts with a 4-byte header: a 2-byte type code and a 2-byte
 * body size. Version() chooses whether a field is 2 bytes (97–2003) or 4 bytes (2007 and later)
 * wide, and that width shifts every later offset. The cell readers first turn a caller's offset
 * into a record position with LocateRecord or ScanRecord, check the type code, and then hand
 * decoding to the record classes. FillStream writes the buffer out, optionally encrypting each
 * record body through a staging array.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using MellaRio;
using MellaRio.Core.Spreadsheet.Security;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;

internal partial class BiffRecordBuffer : IDisposable, IRecordStorage, IBiffRecordAccess
{
    /// <summary>
    /// Writes at iOffset+4, just past the header. In 97–2003 the value is cast to ushort, so values
    /// above 65535 wrap. Versions not listed throw NotImplementedException.
    /// </summary>
    private void WriteRecordField(int iOffset, int value)
    {
        switch (Version())
        {
            case ExcelVersion.Version97to2003:
                dataProvider.WriteUInt16(iOffset + 4, (ushort) value);
                break;
            case ExcelVersion.Version2007:
            case ExcelVersion.Version2010:
            case ExcelVersion.Version2013:
                dataProvider.WriteInt32(iOffset + 4, value);
                break;
            default:
                throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Reads the slot that follows a first field of 2 or 4 bytes: iOffset+6 in 97–2003, iOffset+8
    /// in 2007 and later.
    /// </summary>
    public int ReadRecordField(int iOffset)
    {
        switch (Version())
        {
            case ExcelVersion.Version97to2003:
                return dataProvider.ReadUInt16(iOffset + 4 + 2);
            case ExcelVersion.Version2007:
            case ExcelVersion.Version2010:
            case ExcelVersion.Version2013:
                return dataProvider.ReadInt32(iOffset + 4 + 4);
            default:
                throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Writes the same slot that ReadRecordField reads.
    /// </summary>
    private void WriteTrailingField(int iOffset, int value)
    {
        switch (Version())
        {
            case ExcelVersion.Version97to2003:
                dataProvider.WriteUInt16(iOffset + 4 + 2, (ushort) value);
                break;
            case ExcelVersion.Version2007:
            case ExcelVersion.Version2010:
            case ExcelVersion.Version2013:
                dataProvider.WriteInt32(iOffset + 4 + 4, value);
                break;
            default:
                throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Reads the last 2 or 4 bytes of a body iLength long. For example, a 97–2003 record at 100
    /// with iLength 14 is read at 100+4+14-2 = 116. The read is signed.
    /// </summary>
    private int ReadTrailingField(int iOffset, int iLength)
    {
        switch (Version())
        {
            case ExcelVersion.Version97to2003:
                return dataProvider.ReadInt16(iOffset + 4 + iLength - 2);
            case ExcelVersion.Version2007:
            case ExcelVersion.Version2010:
            case ExcelVersion.Version2013:
                return dataProvider.ReadInt32(iOffset + 4 + iLength - 4);
            default:
                throw new NotImplementedException();
        }
    }

    /// <summary>
    /// With bActualSize true, iOffset is an absolute position. Otherwise it is a record start and 8
    /// bytes are skipped, plus 4 for 2007 and later: a 2010 record at 200 is read at 212. Versions
    /// not listed fall through with only 8 added rather than throwing.
    /// </summary>
    [System.CLSCompliant (false)]
    public ushort ReadVersionedUInt16(int iOffset, bool bActualSize)
    {
        if (!bActualSize)
        {
            iOffset += 8;
            switch (Version())
            {
                case ExcelVersion.Version2007:
                case ExcelVersion.Version2010:
                case ExcelVersion.Version2013:
                    iOffset += 4;
                    break;
            }
        }
        return dataProvider.ReadUInt16(iOffset);
    }

    private void WriteVersionedUInt16(int iOffset, ushort value)
    {
        int iOfs = iOffset + 4 + 4;
        switch (Version())
        {
            case ExcelVersion.Version2007:
            case ExcelVersion.Version2010:
            case ExcelVersion.Version2013:
                iOfs += 4;
                break;
        }
        dataProvider.WriteUInt16(iOfs, value);
    }

    /// <summary>
    /// Walks every record from offset 0 and relies on SkipRecord returning the next record's start
    /// to end the loop.
    /// </summary>
    internal void ParseRecords()
    {
        int iPos = 0;

        while (iPos < dataLength)
        {
            TBIFFRecord type = (TBIFFRecord) dataProvider.ReadInt16(iPos);
            // Clears the flag bits in place inside the buffer, so later reads and FillStream see
            // the cleared value.
            if (type == TBIFFRecord.Formula)
                FormulaRecord.ClearFlagBits(dataProvider, iPos);
            iPos = SkipRecord(iPos);
        }
    }

    /// <summary>
    /// Places the value in a per-row column relative to the first row stored in the record. For
    /// example, with iRow1 5, iRow2 7 and columnSize 6, a 97–2003 record at 0 is written at 8+6*2 =
    /// 20.
    /// </summary>
    private void WriteSharedItem(int iOffset, ushort value, int iRow2, int columnSize)
    {
        int iRow1 = ReadRecordField(iOffset);
        int iOfs = iOffset + 8;
        switch (Version())
        {
            case ExcelVersion.Version2007:
                iOfs += 4;
                break;
            case ExcelVersion.Version2010:
                iOfs += 4;
                break;
            case ExcelVersion.Version2013:
                iOfs += 4;
                break;
            default:
                break;
        }
        iOfs += columnSize*(iRow2 - iRow1);
        dataProvider.WriteUInt16(iOfs, value);
    }

    #region IRecordStorage Members

    /// <summary>
    /// The buffer is not one record, so these members return -1 sentinels and the StreamPos setter
    /// discards its value.
    /// </summary>
    TBIFFRecord IRecordStorage.TypeCode
    {
        get { return (TBIFFRecord) (-1); }
    }

    int IRecordStorage.RecordCode
    {
        get { return -1; }
    }

    bool IRecordStorage.NeedDataArray
    {
        get { return true; }
    }

    long IRecordStorage.StreamPos
    {
        get { return -1; }
        set { }
    }

    #endregion

    /// <summary>
    /// Finish runs first so that pending data is counted. The header's 4 bytes are excluded, and
    /// Max keeps an empty or short buffer at 0.
    /// </summary>
    public int GetStoreSize(ExcelVersion version)
    {
        Finish();
        return Math.Max(0, dataLength - 4);
    }

    public int FillStream(BinaryWriter writer, DataProvider buffer, IEncryptor encryptor, int iEncryptOffset)
    {
        const int DEF_HEADER_SIZE = 4;

        if (writer == null)
            throw new ArgumentNullException();

        // buffer must be a BiffDataReader, otherwise the cast throws InvalidCastException. Its
        // array serves as the staging area for encrypted output.
        BiffDataReader rec = (BiffDataReader) buffer;
        byte[] buf = rec.arav();

        if (encryptor == null)
        {
            // Without encryption, all dataLength bytes go out in one call.
            dataProvider.WriteInto(writer, 0, dataLength, buf);
            return dataLength;
        }

        int iSrcPos = 0;
        int iDestPos = 0;
        int iBufferSize = buf.Length;

        while (iSrcPos < dataLength)
        {
            short recType = dataProvider.ReadInt16(iSrcPos);
            int recSize = dataProvider.ReadUInt16(iSrcPos + 2);

            // Header bytes advance the encryption offset even though only bodies are encrypted, so
            // the offset keeps pace with the position in the output stream.
            iEncryptOffset += DEF_HEADER_SIZE;
            iSrcPos += DEF_HEADER_SIZE;

            // Flushes the staged bytes when this record would overrun the array, then restarts at
            // the beginning of the array.
            if (iDestPos + recSize + DEF_HEADER_SIZE > iBufferSize)
            {
                rec.WriteInto(writer, 0, iDestPos, buf);
                iDestPos = 0;
            }

            rec.WriteInt16(iDestPos, recType);
            iDestPos += 2;
            rec.WriteInt16(iDestPos, (short) recSize);
            iDestPos += 2;

            dataProvider.CopyTo(iSrcPos, buf, iDestPos, recSize);

            // Only the staged copy is handed to the encryptor; the source bytes in dataProvider
            // are not passed.
            encryptor.Encrypt(rec, iDestPos, recSize, iEncryptOffset);

            iDestPos += recSize;
            iEncryptOffset += recSize;
            iSrcPos += recSize;
        }

        // Writes whatever the last records left in the staging array.
        if (iDestPos != 0)
            rec.WriteInto(writer, 0, iDestPos, buf);

        return dataLength;
    }

    /// <summary>
    /// Returns the BoolErr flag value only when its high byte is zero. Absent records and other
    /// record types give 0.
    /// </summary>
    public int ReadCellValueFlags(int iOffset)
    {
        bool bFound;
        int iRealOffset = LocateRecord(iOffset, out bFound);
        if (!bFound)
            return 0;

        // BoolErr record
        if (dataProvider.ReadInt16(iRealOffset) != 517)
            return 0;

        int iValue = BoolErrRecord.ReadFlagValue(dataProvider, iRealOffset, Version());
        // A nonzero high byte marks an error entry, which ReadFormattedText handles instead.
        if ((iValue & 0xFF00) != 0)
            return 0;
        return iValue;
    }

    /// <summary>
    /// Accepts a stored formula value only when its top 16 bits are all set and its low byte is 1.
    /// </summary>
    public int ReadErrorCode(int iOffset)
    {
        bool bFound;
        int iRealOffset = LocateRecord(iOffset, out bFound);
        if (!bFound)
            return 0;

        // Formula record
        if (dataProvider.ReadInt16(iRealOffset) != 6)
            return 0;

        ulong result = (ulong) FormulaRecord.ReadStoredValue(dataProvider, iRealOffset, Version());
        if ((result & 0xFFFF0000000000FFUL) != 0xFFFF000000000001UL)
            return 0;
        // Bits 16–23 are returned in place without shifting: 0x00070000 for code 7.
        return (int) (result & 0xFF0000UL);
    }

    public string ReadFormattedText(int iOffset)
    {
        bool bFound;
        int iRealOffset = LocateRecord(iOffset, out bFound);
        if (!bFound)
            return null;

        // BoolErr record
        if (dataProvider.ReadInt16(iRealOffset) != 517)
            return null;

        // This is the other half of the high-byte split in ReadCellValueFlags: here only error
        // entries pass, and the low byte selects the name.
        int iValue = BoolErrRecord.ReadFlagValue(dataProvider, iRealOffset, Version());
        if ((iValue & 0xFF00) == 0)
            return null;
        return GetErrorName(iValue & 0xFF);
    }

    public string ReadAlternateText(int iOffset)
    {
        bool bFound;
        int iRealOffset = LocateRecord(iOffset, out bFound);
        if (!bFound)
            return null;

        // Formula record
        if (dataProvider.ReadInt16(iRealOffset) != 6)
            return null;

        ulong result = (ulong) FormulaRecord.ReadStoredValue(dataProvider, iRealOffset, Version());
        // Uses tag 2 instead of 1. For example, 0xFFFF000000070002 passes and yields
        // GetErrorName(7).
        if ((result & 0xFFFF0000000000FFUL) != 0xFFFF000000000002UL)
            return null;
        return GetErrorName((int) ((result & 0xFF0000UL) >> 16));
    }

    /// <summary>
    /// double.NaN stands for an absent cell or an unsupported record.
    /// </summary>
    public double ReadNumericValue(int iOffset)
    {
        bool bFound;
        bool bRkValue;
        int iRealOffset = ScanRecord(iOffset, out bFound, out bRkValue, true);

        if (!bFound)
            return double.NaN;

        // When ScanRecord reports an RK value, its raw int32 sits 2 bytes past iRealOffset.
        if (bRkValue)
            return DateSerialConverter.__nd4735e3a265e16eee03f5971(dataProvider.ReadInt32(iRealOffset + 2));

        int type = dataProvider.ReadInt16(iRealOffset);
        switch (type)
        {
            // Number record
            case 515:
                return NumberRecord.ReadValueAt(dataProvider, iRealOffset, Version());
            // RK record
            case 638:
                int iRk = DateSerialConverter.__nd4735e3a265e16eee03f5971(dataProvider, iRealOffset, Version());
                return DateSerialConverter.__nd4735e3a265e16eee03f5971(iRk);
            // LabelSST record
            case 253:
                int iSSTIndex = StoredValueRecord.ReadValueAt(dataProvider, iRealOffset, Version());
                string strValue = workbook.InnerSST[iSSTIndex].aene();
                // The number format decides whether the shared string is parsed as a date.
                string strFormat = ((IWorksheet) worksheet)[sheetIndex, iOffset + 1].NumberFormat;
                XlsRange range = ((IWorksheet) worksheet)[sheetIndex, iOffset + 1] as XlsRange;

                // Formats matching fewer than two amdo entries are rejected before any parsing.
                if (!ContainsSkipPattern(strFormat))
                    return double.NaN;

                // Keeps only the first section of the format: "dd/MM/yyyy;@" becomes "dd/MM/yyyy".
                int iSeparator = strFormat.IndexOf(';');
                if (iSeparator != -1)
                    strFormat = strFormat.Remove(iSeparator, strFormat.Length - iSeparator);

                DateTime date;
                if (!DateTime.TryParseExact(strValue, strFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out date))
                    return double.NaN;

                DateTime rangeDate;
                // A date that range.adt produces replaces the exact-parse result.
                if (range != null && range.adt(strValue, out rangeDate))
                    date = rangeDate;

                return date.ToOADate();
        }
        return double.NaN;
    }

    /// <summary>
    /// Counts the amdo entries that occur as substrings and needs at least two. Duplicate entries
    /// each count.
    /// </summary>
    private bool ContainsSkipPattern(string strDate)
    {
        int count = 0;
        foreach (string item in amdo)
        {
            if (strDate.Contains(item)) count++;
        }
        return count > 1;
    }

    public double ReadDoubleValue(int iOffset)
    {
        bool bFound;
        int iRealOffset = LocateRecord(iOffset, out bFound);
        if (!bFound)
            return double.NaN;

        // Formula record
        if (dataProvider.ReadInt16(iRealOffset) != 6)
            return double.NaN;

        return FormulaRecord.ReadDoubleValue(dataProvider, iRealOffset, Version());
    }

    public string ReadSharedString(int iOffset, SSTDictionary sst)
    {
        bool bFound;
        int iRealOffset = LocateRecord(iOffset, out bFound);
        if (!bFound)
            return null;

        int type = dataProvider.ReadInt16(iRealOffset);
        switch (type)
        {
            // LabelSST record
            case 253:
                int iSSTIndex = StoredValueRecord.ReadValueAt(dataProvider, iRealOffset, Version());
                return FormatRunCollection.aenc(sst[iSSTIndex]);
            // Label and RString records
            case 516:
            case 214:
                // The text starts 10 bytes into the record, 4 more when the wider versioned fields
                // are used. The returned length is ignored.
                int iStrOffset = 10;
                if (Version() != ExcelVersion.Version97to2003)
                    iStrOffset += 4;
                int iStrLength;
                return dataProvider.ReadString16Bit(iRealOffset + iStrOffset, out iStrLength);
        }
        return null;
    }

    public string ReadRecordText(int iOffset)
    {
        bool bFound;
        int iRealOffset = LocateRecord(iOffset, out bFound);

        if (!bFound)
            return null;

        return ReadRecordString(iRealOffset);
    }

    /// <summary>
    /// iOffset must already be a record position. The String record has to follow the Formula
    /// record directly. For example, a formula at 100 with size 30 leads to the next record at 134,
    /// its character count at 138 and its text at 140.
    /// </summary>
    public string ReadRecordString(int iOffset)
    {
        TBIFFRecord type = (TBIFFRecord) dataProvider.ReadInt16(iOffset);

        if (type != TBIFFRecord.Formula)
            return null;

        int iFormulaSize = dataProvider.ReadInt16(iOffset + 2);
        iOffset += 4 + iFormulaSize;

        // Stops when the formula is the last record in the buffer.
        if (iOffset >= dataLength)
            return null;

        type = (TBIFFRecord) dataProvider.ReadInt16(iOffset);
        if (type != TBIFFRecord.String)
            return null;

        iOffset += 4;
        int iChars = dataProvider.ReadInt16(iOffset);
        int iFlags;

        return dataProvider.ReadString(iOffset + 2, iChars, out iFlags, false);
    }

    /// <summary>
    /// Returns null unless the located record is a Formula record.
    /// </summary>
    public MellaRio.Core.Parser.Biff_Records.Formula.Ptg[] ReadFormulaTokens(int iOffset)
    {
        bool bFound;
        int iRealOffset = LocateRecord(iOffset, out bFound);
        if (!bFound)
            return null;

        // Formula record
        if (dataProvider.ReadInt16(iRealOffset) != 6)
            return null;

        return FormulaRecord.ReadTokens(dataProvider, iRealOffset, Version());
    }
}
