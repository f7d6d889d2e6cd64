/*
 * Holds one record of this type as a raw byte buffer and maps it to typed fields: AfterDataLoaded
 * fills the fields from the loaded bytes, and InfillInternalData writes them back in the same
 * layout. The layout is three 16-bit values at offsets 0, 2 and 4, then a label from offset 6, a
 * 16-bit run count, and 4 bytes per format run. The accessor pairs read and set the fields between
 * those two steps, and the explicit interface member exposes the label to code that works through
 * ILabeledRecord.
 */
using System;
using System.IO;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;

[RecordType(TBIFFRecord.RString)]
[System.CLSCompliant(false)]
internal partial class RStringRecord : RawDataRecord, IPrioritized, ILabeledRecord
{
    [System.Runtime.CompilerServices.SpecialName]
    public int FirstRow()
    {
        return firstRow;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void FirstRow(int value)
    {
        firstRow = value;
    }

    /// <summary>
    /// Reads and writes the field that holds the 16-bit value at offset 2, not a separate priority
    /// field.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public int Priority()
    {
        return lastRow;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Priority(int value)
    {
        lastRow = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ushort Flags()
    {
        return flags;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Flags(ushort value)
    {
        flags = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string Label()
    {
        return label;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Label(string value)
    {
        label = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public RStringRecord.FormatRun[] Entries()
    {
        return entries;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void Entries(RStringRecord.FormatRun[] value)
    {
        // Keeps entryCount matched to the array, because InfillInternalData writes entryCount and
        // loops over that many runs; null stores a count of 0.
        entries = value;
        entryCount = value == null ? (ushort)0 : (ushort)(value.Length);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int RecordSize()
    {
        return 8;
    }

    /// <summary>
    /// Creates new instance of <see cref="RStringRecord"/>.
    /// </summary>
    public RStringRecord()
    {
    }

    /// <summary>
    /// Creates new instance of <see cref="RStringRecord"/> from a stream.
    /// </summary>
    /// <param name="stream">A stream to parse.</param>
    /// <param name="iReadByte">Returns a number of read bytes.</param>
    public RStringRecord(Stream stream, out int iReadByte) : base(stream, out iReadByte) { }

    /// <summary>
    /// Creates new instance of <see cref="RStringRecord"/> from a record code.
    /// </summary>
    /// <param name="recordCode">Record code to set.</param>
    public RStringRecord(int recordCode)
        : base(recordCode)
    {
    }

    /// <summary>
    /// Reads data from stream.
    /// </summary>
    public override void AfterDataLoaded()
    {
        firstRow = ReadUInt16(0);
        lastRow = ReadUInt16(2);
        flags = ReadUInt16(4);
		// Everything after the label starts at a variable offset, so nOffset carries the position
		// forward.
		int nOffset = 6;
        // nOffset is passed by reference so the reads that follow start after the label; if the
        // label took 5 bytes, the count would be read at 11 and the runs would start at 13.
        label = ReadCompactString(ref nOffset);

        entryCount = ReadUInt16(nOffset);
        nOffset +=2;

        entries = new FormatRun[entryCount];

        // Each run is 4 bytes: the first character position, then the font index, so two runs
        // starting at 13 end at 21.
        for (int i = 0; i < entryCount; i++)
        {
            entries[i].FirstChar = ReadUInt16(nOffset);
            entries[i].FontIndex = ReadUInt16(nOffset+2);
            nOffset+=4;
        }
    }

    /// <summary>
    /// Writes the record data into the internal buffer.
    /// </summary>
    /// <param name="version">Excel version.</param>
    public override void InfillInternalData(MellaRio.ExcelVersion version)
    {
        // The buffer may be too short for the label and runs, so writes past its end are allowed
        // to grow it.
        AutoGrowData = true;

        // The rows are stored as ints but written as 16 bits, so only the low 16 bits of a value
        // above 65535 are kept.
        WriteUInt16(0, (ushort)firstRow);
        WriteUInt16(2, (ushort)lastRow);
        WriteUInt16(4, flags);
		// m_iLength serves as the write cursor, so when the method ends it holds the total record
		// length.
		m_iLength = 6;
        WriteString(ref m_iLength, label);
        WriteUInt16(m_iLength, entryCount);
        m_iLength +=2;

        for (int i = 0; i < entryCount; i++)
        {
            WriteUInt16(m_iLength, entries[i].FirstChar);
            WriteUInt16(m_iLength + 2, entries[i].FontIndex);
            m_iLength += 4;
        }
    }

    /// <summary>
    /// Lets callers working through ILabeledRecord get the same label as the public Label method.
    /// </summary>
    string ILabeledRecord.Label()
    {
        return this.Label();
    }
}
