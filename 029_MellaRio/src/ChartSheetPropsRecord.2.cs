/*
 * Reads and writes a 4-byte chart sheet properties record. It holds a 16-bit options word whose
 * bits 0 to 4 are mirrored as five booleans, then one byte for how empty cells are plotted and one
 * reserved byte. SizeWithWindow, DisplayHiddenData and PlotVisibleOnly start true and the other
 * bits start false, so a new record already has these defaults. ParseStructure reads the word and
 * then each bit; InfillInternalData writes the word and then overwrites bits 0 to 4 from the
 * booleans. Bits above 4 read from a source therefore carry through unchanged on write.
 * GetHeaderSize returns 3 and GetRecordSize returns 4, the two constants the class declares.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false), RecordType(TBIFFRecord.ChartShtprops)]
internal class ChartSheetPropsRecord : BiffRecordRaw, IRecordStorage
{
    public const int DataSize = 4;
    public const int HeaderSize = 3;
    [FieldLayout(0, 2)]
    private ushort options;
    [FieldLayout(0, 0, TFieldType.Bit)]
    private bool useSmartLayout;
    [FieldLayout(0, 1, TFieldType.Bit)]
    private bool sizeWithWindow = true;
    [FieldLayout(0, 2, TFieldType.Bit)]
    private bool displayHiddenData = true;
    [FieldLayout(0, 3, TFieldType.Bit)]
    private bool plotVisibleOnly = true;
    [FieldLayout(0, 4, TFieldType.Bit)]
    private bool autoScale;
    [FieldLayout(2, 1)]
    private byte plotEmptyType;
    [FieldLayout(3, 1)]
    private byte reservedByte;

    public ushort Options
    {
        get
        {
            return this.options;
        }
    }

    public bool UseSmartLayout
    {
        get
        {
            return this.useSmartLayout;
        }
        set
        {
            this.useSmartLayout = value;
        }
    }

    public bool SizeWithWindow
    {
        get
        {
            return this.sizeWithWindow;
        }
        set
        {
            this.sizeWithWindow = value;
        }
    }

    public bool DisplayHiddenData
    {
        get
        {
            return this.displayHiddenData;
        }
        set
        {
            this.displayHiddenData = value;
        }
    }

    public bool PlotVisibleOnly
    {
        get
        {
            return this.plotVisibleOnly;
        }
        set
        {
            this.plotVisibleOnly = value;
        }
    }

    public bool AutoScale
    {
        get
        {
            return this.autoScale;
        }
        set
        {
            this.autoScale = value;
        }
    }

    /// <summary>
    /// Casts the stored byte to the enum and back with no range check, so any byte value read from
    /// a file is kept and written as it is.
    /// </summary>
    public ChartPlotEmptyType PlotEmptyType
    {
        get
        {
            return (ChartPlotEmptyType) this.plotEmptyType;
        }
        set
        {
            this.plotEmptyType = (byte) value;
        }
    }

    public byte ReservedByte
    {
        get
        {
            return this.reservedByte;
        }
        set
        {
            this.reservedByte = value;
        }
    }

    public override int GetHeaderSize()
    {
        return 3;
    }

    public override int GetRecordSize()
    {
        return 4;
    }

    public ChartSheetPropsRecord()
    {
    }

    public ChartSheetPropsRecord(Stream stream, out int itemSize)
      : base(stream, out itemSize)
    {
    }

    public ChartSheetPropsRecord(int recordLength)
      : base(recordLength)
    {
    }

    public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
    {
        this.options = provider.ReadUInt16(offset);
        this.useSmartLayout = provider.ReadBit(offset, 0);
        this.sizeWithWindow = provider.ReadBit(offset, 1);
        this.displayHiddenData = provider.ReadBit(offset, 2);
        this.plotVisibleOnly = provider.ReadBit(offset, 3);
        this.autoScale = provider.ReadBit(offset, 4);
        this.plotEmptyType = provider.ReadByte(offset + 2);
        // A record only 3 bytes long has no reserved byte, and then reservedByte keeps its earlier
        // value, which is 0 on a new instance.
        if (length > 3)
        {
            this.reservedByte = provider.ReadByte(offset + 3);
        }
    }

    public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
    {
        provider.WriteUInt16(offset, this.options);
        // The bits are written into the word already placed at offset, so the offset is advanced
        // only after the last bit.
        provider.WriteBit(offset, this.useSmartLayout, 0);
        provider.WriteBit(offset, this.sizeWithWindow, 1);
        provider.WriteBit(offset, this.displayHiddenData, 2);
        provider.WriteBit(offset, this.plotVisibleOnly, 3);
        provider.WriteBit(offset, this.autoScale, 4);
        offset += 2;
        provider.WriteByte(offset, this.plotEmptyType);
        offset++;
        // The reserved byte is always written, so a record parsed from 3 bytes is written back as
        // 4.
        provider.WriteByte(offset, this.reservedByte);
        this.m_iLength = this.GetStoreSize(version);
    }

    /// <summary>
    /// The stored size is always 4 bytes, whatever the version and whatever length was parsed.
    /// </summary>
    public override int GetStoreSize(ExcelVersion version)
    {
        return 4;
    }
}
