/*
 * Reads and writes a pivot view fields record with four 16-bit values at offsets 0, 2, 4 and 6, a
 * 16-bit name length at 8, and the name characters from offset 10. AfterDataLoaded fills the
 * fields from the loaded bytes, and InfillInternalData rebuilds the bytes from the fields. On both
 * sides a length of 65535 stands for no name. The Name setter keeps nameLength in step with the
 * name, which is why NameLength has no setter.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.PivotViewFields)]
internal class PivotViewFieldsRecord : RawDataRecord
{
    private ushort axisType;
    private ushort fieldIndex;
    private ushort subtotalType;
    private ushort optionFlags;
    private ushort nameLength;
    private string name;

    public PivotViewFieldsRecord()
    {
    }

    public PivotViewFieldsRecord(Stream stream, out int itemSize) : base(stream, out itemSize)
    {
    }

    public PivotViewFieldsRecord(int size) : base(size)
    {
    }

    public AxisTypes Axis
    {
        get
        {
            return (AxisTypes)axisType;
        }
        set
        {
            axisType = (ushort)value;
        }
    }

    public ushort FieldIndex
    {
        get
        {
            return fieldIndex;
        }
        set
        {
            fieldIndex = value;
        }
    }

    public SubtotalTypes Subtotal
    {
        get
        {
            return (SubtotalTypes)subtotalType;
        }
        set
        {
            subtotalType = (ushort)value;
        }
    }

    public ushort OptionFlags
    {
        get
        {
            return optionFlags;
        }
        set
        {
            optionFlags = value;
        }
    }

    public ushort NameLength
    {
        get
        {
            return nameLength;
        }
    }

    public string Name
    {
        get
        {
            return name;
        }
        set
        {
            name = value;
            if (value == null)
            {
                // Null is stored as the 65535 length marker. AfterDataLoaded turns that marker
                // back into a null name, and InfillInternalData writes it with no characters after
                // it.
                nameLength = 65535;
                return;
            }
            // Names longer than a 16-bit length can count are rejected instead of being truncated
            // by the cast below.
            if (value.Length > 65535)
                throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8));
            nameLength = (ushort)value.Length;
        }
    }

    public override void AfterDataLoaded()
    {
        axisType = ReadUInt16(0);
        fieldIndex = ReadUInt16(2);
        subtotalType = ReadUInt16(4);
        optionFlags = ReadUInt16(6);
        nameLength = ReadUInt16(8);
        name = null;
        if (nameLength != 65535)
        {
            int size;
            // The characters start right after the fixed 10-byte part, and nameLength gives their
            // count.
            name = ReadCharacters(10, nameLength, out size, false);
        }
    }

    public override void InfillInternalData(ExcelVersion version)
    {
        // The fixed part is 10 bytes. When a name is present, the record length grows by the byte
        // count that WriteAdaptiveString returns for it.
        m_iLength = 10;
        Data = new byte[m_iLength];
        WriteUInt16(0, axisType);
        WriteUInt16(2, fieldIndex);
        WriteUInt16(4, subtotalType);
        WriteUInt16(6, optionFlags);
        WriteUInt16(8, nameLength);
        if (name != null)
            m_iLength += WriteAdaptiveString(10, name);
    }
}
