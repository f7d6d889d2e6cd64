/*
 * Reads and writes a SupBook record made of a 16-bit item count, a 16-bit type code, and, for
 * ordinary books, a book name followed by that many names. A 4-byte record with type code 0x0401
 * is a self reference, and one with 0x3A01 is encoded; both stop after this header.
 * InfillInternalData first sizes the data store with EnsureDataCapacity, then streams the fields
 * through a RecordStreamWriter that can start new records. GetStoreSize runs InfillInternalData
 * only when NeedInfill is set.
 */
using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.SupBook)]
internal class SupBookRecord : ContinuedRecordBase
{
    private bool isSelfReference;
    private bool isEncoded;
    private ushort itemCount;
    private ushort typeCode;
    private string sheetName;
    private List<string> nameList;
    private string externalName;

    public SupBookRecord()
    {
    }

    public bool IsSelfReference
    {
        get
        {
            return isSelfReference;
        }
        set
        {
            isSelfReference = value;
        }
    }

    public override int MinimumRecordSize => GetHeaderSize();
    public int GetHeaderSize()
    {
        return 4;
    }

    public override int MaximumRecordSize
    {
        get
        {
            // A self reference carries nothing beyond its 4-byte header.
            if (isSelfReference)
                return 4;
            return base.MaximumRecordSize;
        }
    }

    public string SheetName
    {
        get
        {
            return sheetName;
        }
        set
        {
            sheetName = value;
            // For ordinary books the type code also serves as the book name's character count, so
            // it follows the name's length.
            typeCode = sheetName == null ? (ushort)0 : (ushort)value.Length;
        }
    }

    public string ExternalName
    {
        get
        {
            return externalName;
        }
        set
        {
            externalName = value;
        }
    }

    public List<string> NameList
    {
        get
        {
            return nameList;
        }
        set
        {
            nameList = value;
        }
    }

    public ushort ItemCount
    {
        get
        {
            // Outside self references the count is always taken from nameList, so a value set here
            // is replaced. Only a self reference keeps the stored count.
            if (!IsSelfReference)
                itemCount = nameList != null ? (ushort)nameList.Count : (ushort)0;
            return itemCount;
        }
        set
        {
            itemCount = value;
            if (!IsSelfReference)
                itemCount = nameList != null ? (ushort)nameList.Count : (ushort)0;
        }
    }

    public bool IsEncoded
    {
        get
        {
            return isEncoded;
        }
        set
        {
            isEncoded = value;
        }
    }

    public override void ParseStructure()
    {
        itemCount = DataStore.ReadUInt16(0);
        typeCode = DataStore.ReadUInt16(2);
        isSelfReference = m_iLength == 4 && typeCode == 0x0401;
        if (isSelfReference)
            return;
        isEncoded = m_iLength == 4 && typeCode == 0x3A01;
        if (isEncoded)
            return;

        // Starting the read at offset 2 makes the string read use the type code as its character
        // count.
        int offset = 2;
        int size;
        string name;
        sheetName = name = DataStore.ReadString16Bit(offset, out size);
        externalName = name;
        offset += size;
        nameList = new List<string>(itemCount);
        for (int i = 0; i < itemCount; i++)
        {
            nameList.Add(DataStore.ReadString16BitUpdateOffset(ref offset));
            // Each name must end within the record, and the names must use up the record exactly,
            // or the load fails.
            if (offset > m_iLength)
                throw new TableLoadException();
        }
        if (offset != m_iLength)
            throw new TableLoadException();
    }

    public override void InfillInternalData(ExcelVersion version)
    {
        EnsureDataCapacity();
        SegmentOffsets.Clear();

        if (isSelfReference)
            typeCode = 0x0401;
        else if (isEncoded)
            typeCode = 0x3A01;
        else if (externalName != null)
            typeCode = (ushort)externalName.Length;

        m_iLength = 0;
        RecordStreamWriter writer = new RecordStreamWriter(this, 4);
        writer.WriteUInt16(ItemCount);
        writer.WriteUInt16(typeCode);

        if (!isSelfReference && !isEncoded)
        {
            byte[] buffer = null;
            // The buffer holds 3 bytes plus 2 per character; for example, 4 characters give 11.
            // Writing from buffer offset 2 leaves out the leading count, because typeCode, written
            // above, already serves as it.
            int length = typeCode * 2 + 3;
            SstRecord.ResizeBuffer(ref buffer, length);
            int offset = 0;
            string bookName = externalName != null ? externalName : sheetName;
            BiffRecordRaw.SetString16BitUpdateOffset(buffer, ref offset, bookName);
            writer.Write(buffer, 2, length - 2);

            if (nameList != null)
            {
                int count = nameList.Count;
                for (int i = 0; i < count; i++)
                {
                    string name = nameList[i];
                    length = name.Length * 2 + 3;
                    SstRecord.ResizeBuffer(ref buffer, length);
                    offset = 0;
                    BiffRecordRaw.SetString16BitUpdateOffset(buffer, ref offset, name);
                    // Each name is written whole. A new record is begun first when
                    // writer.BytesWritten is below the name's size, and EnsureDataCapacity
                    // reserves a 4-byte header for each such break.
                    if (writer.BytesWritten < length)
                        writer.BeginRecord();
                    writer.Write(buffer, 0, length);
                }
            }
        }

        // The writer's limit becomes the total length, and the start of its last record is kept in
        // ContinueStart.
        m_iLength = writer.Limit;
        ContinueStart = writer.LastRecordStart;
        writer.Dispose();
        writer = null;
    }

    private void EnsureDataCapacity()
    {
        // The first 4 bytes hold the count and type code. An ordinary book adds 3 bytes plus 2 per
        // character of the book name; for example, 4 characters give 15 bytes in total.
        int size = 4;
        if (!isSelfReference && !isEncoded)
        {
            size += 3 + typeCode * 2;
            int recordSize = size;
            if (nameList != null)
            {
                int count = nameList.Count;
                for (int i = 0; i < count; i++)
                {
                    string name = nameList[i];
                    int nameSize = name.Length * 2 + 3;
                    // When a name would push the current record past DEF_RECORD_MAX_SIZE, 4 bytes
                    // are added for a new record header, and the name then starts that record.
                    if (recordSize + nameSize > DEF_RECORD_MAX_SIZE)
                    {
                        size += 4;
                        recordSize = 0;
                    }
                    size += nameSize;
                    recordSize += nameSize;
                }
            }
        }
        DataStore.EnsureCapacity(size);
    }

    public override int GetStoreSize(ExcelVersion version)
    {
        // The bytes are rebuilt only while NeedInfill is set, and the flag is cleared afterwards,
        // so repeated calls return the cached length.
        if (NeedInfill)
        {
            InfillInternalData(version);
            NeedInfill = false;
        }
        return m_iLength;
    }
}
