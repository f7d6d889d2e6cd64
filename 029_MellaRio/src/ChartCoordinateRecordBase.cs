/*
 * Base for chart records that begin with two integer coordinates and a 16-bit value, where the
 * coordinate width depends on the version: 16 bits each for Version97to2003 and 32 bits each for
 * Version2007, Version2010 and Version2013. ParseStructure and InfillInternalData handle these
 * fields in the same order, advancing the offset past them, and then hand the next offset to the
 * subclass's ReadExtraData or WriteExtraData for any remaining data. The second coordinate doubles
 * as the Priority exposed through IPrioritized.
 */
using System;
using System.Diagnostics;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

internal abstract class ChartCoordinateRecordBase : BiffRecordRaw, IPrioritized, IRecordStorage, BiffRecord3
{
    protected int firstValue;
    protected int secondValue;
    [CLSCompliant(false)]
    protected ushort shortValue;

    protected abstract void ReadExtraData(DataProvider provider, int offset, ExcelVersion version);

    protected abstract void WriteExtraData(DataProvider provider, int offset, ExcelVersion version);

    public ChartCoordinateRecordBase()
    {
    }

    public int FirstValue
    {
        [DebuggerStepThrough]
        get
        {
            return this.firstValue;
        }
        [DebuggerStepThrough]
        set
        {
            this.firstValue = value;
        }
    }

    /// <summary>
    /// Reads and writes the second coordinate field, so Priority and that coordinate are the same
    /// value.
    /// </summary>
    public int Priority
    {
        [DebuggerStepThrough]
        get
        {
            return this.secondValue;
        }
        [DebuggerStepThrough]
        set
        {
            this.secondValue = value;
        }
    }

    [CLSCompliant(false)]
    public ushort ShortValue
    {
        get
        {
            return this.shortValue;
        }
        set
        {
            this.shortValue = value;
        }
    }

    public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
    {
        // For a version not listed, neither case runs, so no coordinates are written and the
        // 16-bit value goes at the starting offset.
        switch (version)
        {
            case ExcelVersion.Version97to2003:
                // The first value is cut to 16 bits: 70000 is written as 4464. The second is
                // written as a signed 16-bit value.
                provider.WriteUInt16(offset, (ushort) this.firstValue);
                offset += 2;
                provider.WriteInt16(offset, (short) this.secondValue);
                offset += 2;
                break;

            case ExcelVersion.Version2007:
            case ExcelVersion.Version2010:
            case ExcelVersion.Version2013:
                provider.WriteInt32(offset, this.firstValue);
                offset += 4;
                provider.WriteInt32(offset, this.secondValue);
                offset += 4;
                break;
        }
        provider.WriteUInt16(offset, this.shortValue);
        offset += 2;
        this.WriteExtraData(provider, offset, version);
        // The length is set from GetStoreSize after writing, not from the offset reached.
        this.m_iLength = this.GetStoreSize(version);
    }

    public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
    {
        switch (version)
        {
            case ExcelVersion.Version97to2003:
                // Reads the first value unsigned (0 to 65535) and the second signed (-32768 to
                // 32767), matching the casts used when writing.
                this.firstValue = provider.ReadUInt16(offset);
                offset += 2;
                this.secondValue = provider.ReadInt16(offset);
                offset += 2;
                break;

            case ExcelVersion.Version2007:
            case ExcelVersion.Version2010:
            case ExcelVersion.Version2013:
                this.firstValue = provider.ReadInt32(offset);
                offset += 4;
                this.secondValue = provider.ReadInt32(offset);
                offset += 4;
                break;
        }
        this.shortValue = provider.ReadUInt16(offset);
        offset += 2;
        this.ReadExtraData(provider, offset, version);
    }

    /// <summary>
    /// Adds 4 bytes to the base size for every version other than Version97to2003, covering the two
    /// extra bytes on each coordinate.
    /// </summary>
    public override int GetStoreSize(ExcelVersion version)
    {
        int num = base.GetStoreSize(version);
        if (version != ExcelVersion.Version97to2003)
        {
            num += 4;
        }
        return num;
    }
}
