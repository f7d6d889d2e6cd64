/*
 * Reads and writes a record body that begins with two UInt16 values: a name count and a flag that
 * either marks a special kind of record or gives the length of the string that follows. A 4-byte
 * body whose flag is 1025 is treated as virtual-self, and one whose flag is 14849 as
 * inside-workbook; both carry no strings. Otherwise a book string and then one string per name
 * follow. WriteBody first sizes the data provider through CheckRecordSize, then rebuilds the body
 * and adds continue records when names overflow. SerializeRecord calls PrepareData only while
 * NeedInfill is set, then clears it.
 */
using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[CLSCompliant(false)]
[RecordTypeAttribute(TBIFFRecord.SupBook)]
internal partial class SupBookRecord : BiffRecord
{
    public bool GetFlag()
    {
        return IsVirualSelf;
    }
    
    public void SetFlag(bool value)
    {
        IsVirualSelf = value;
    }
    
    public override Int32 GetFixedSize()
    {
        return 4;
    }
    
    /// <summary>
    /// A virtual-self body is only the two header values, so its size is capped at the 4 fixed
    /// bytes.
    /// </summary>
    public override Int32 GetMaximumSize()
    {
        if (IsVirualSelf)
        {
            return 4;
        }
        return base.MaximumRecordSize;
    }
    
    public System.String GetUrl()
    {
        return m_selfReference;
    }
    
    //
    //When setting the self reference, adjust the EndFlag value.
    //
    public void SetUrl(System.String value)
    {
        m_selfReference = value;
        // Keeps m_endFlag equal to the string's character count, so "Book1.xls" gives 9; null
        // gives 0.
        m_endFlag = (value != null) ? (UInt16)value.Length : (UInt16)0;
    }
    
    public System.String GetSheetName()
    {
        return m_actualValue;
    }
    
    public void SetSheetName(System.String value)
    {
        m_actualValue = value;
    }
    
    public System.Collections.Generic.List<System.String> GetSheetNames()
    {
        return m_simpleNames;
    }
    
    public void SetSheetNames(System.Collections.Generic.List<System.String> value)
    {
        m_simpleNames = value;
    }
    
    //
    //Adjust the NameCount value.
    //
    public System.UInt16 GetSheetCount()
    {
        // Except for virtual-self records, the stored count is recomputed from the name list, so
        // it cannot drift from the list that is written; a null list gives 0.
        if (!GetFlag())
        {
            m_nameCount = (m_simpleNames != null) ? (UInt16)m_simpleNames.Count : (UInt16)0;
        }
        return m_nameCount;
    }
    
    //
    //Adjust the NameCount value.
    //
    public void SetSheetCount(System.UInt16 value)
    {
        // The given value survives only for virtual-self records; in every other case it is
        // overwritten by the list size.
        m_nameCount = value;
        //Otherwise - change the name count to the number of simple names.
        if (!GetFlag())
        {
            m_nameCount = (m_simpleNames != null) ? (UInt16)m_simpleNames.Count : (UInt16)0;
        }
    }
    
    public System.Boolean GetIsSelfRef()
    {
        return IsInsideWorkbook;
    }
    
    public void SetIsSelfRef(System.Boolean value)
    {
        IsInsideWorkbook = value;
    }
    
    public SupBookRecord()
    {
        return ;
    }
    
    public override void ReadBody()
    {
        //Set NameCount property.
        m_nameCount = this.m_dataProvider.ReadUInt16(0);
        
        m_endFlag = this.m_dataProvider.ReadUInt16(2);
        
        // Both special flag values count only when the body is exactly 4 bytes; in a longer body
        // the same number is just a string length.
        if (this.m_iLength == 4)
        {
            IsVirualSelf = m_endFlag == 1025;
        }
        else
        {
            IsVirualSelf = false;
        }
        if (IsVirualSelf)
        {
            return ;
        }
        if (this.m_iLength == 4)
        {
            IsInsideWorkbook = m_endFlag == 14849;
        }
        else
        {
            IsInsideWorkbook = false;
        }
        if (IsInsideWorkbook)
        {
            return ;
        }
        
        // The string is read from offset 2, so the UInt16 already read as m_endFlag acts as its
        // length prefix.
        Int32 offset = 2;
        Int32 count;
        String value = this.m_dataProvider.ReadString16Bit(offset, out count);
        m_selfReference = value;
        m_actualValue = value;
        offset = offset + count;
        m_simpleNames = new List<String>(m_nameCount);
        
        for (Int32 index = 0; index < m_nameCount; index++)
        {
            String name = this.m_dataProvider.ReadString16BitUpdateOffset(ref offset);
            m_simpleNames.Add(name);
            // Stops as soon as a name runs past the body, instead of reading beyond it.
            if (offset > this.m_iLength)
            {
                throw new RecordFormatException();
            }
        }
        
        // Leftover bytes are also rejected; the names must end exactly at the body length.
        if (offset != this.m_iLength)
        {
            throw new RecordFormatException();
        }
    }
    
    public override void WriteBody(ExcelVersion version)
    {
        RecordWriter3 data = null;
        Byte[] dataBuffer = null;
        Int32 recordSize = 0, offset, i, count;
        String sn;
        
        //Calculates the record size.
        this.CheckRecordSize();
        this.m_continuePositions.Clear();
        
        // Recomputes the flag from the record kind, so a changed sheet name also updates the
        // written length.
        if (IsVirualSelf)
        {
            m_endFlag = 1025;
        }
        else if (IsInsideWorkbook)
        {
            m_endFlag = 14849;
        }
        else if (m_actualValue != null)
        {
            m_endFlag = (UInt16)m_actualValue.Length;
        }
        
        m_iLength = 0;
        data = new RecordWriter3(this, 4);
        data.WriteUInt16(GetSheetCount());
        data.WriteUInt16(m_endFlag);
        
        if (!IsVirualSelf && !IsInsideWorkbook)
        {
            // 2 bytes of count, 1 byte, then 2 bytes per character: a 6-character name needs 15
            // bytes.
            recordSize = m_endFlag * 2 + 3;
            BufferAllocator.EnsureSize(ref dataBuffer, recordSize);
            offset = 0;
            String value = (m_actualValue != null) ? m_actualValue : m_selfReference;
            MellaRio.Core.Parser.Biff_Records.BiffRecordRaw.SetString16BitUpdateOffset(dataBuffer, ref offset, value);
            // The first 2 bytes are skipped because the count was already written as m_endFlag.
            data.WriteBytes(dataBuffer, 2, recordSize - 2);
            
            //Write simple names
            if (m_simpleNames != null)
            {
                count = m_simpleNames.Count;
                for (i = 0; i < count; i++)
                {
                    sn = m_simpleNames[i];
                    recordSize = sn.Length * 2 + 3;
                    BufferAllocator.EnsureSize(ref dataBuffer, recordSize);
                    offset = 0;
                    MellaRio.Core.Parser.Biff_Records.BiffRecordRaw.SetString16BitUpdateOffset(dataBuffer, ref offset, sn);
                    // A name is never split: when it does not fit in the free space, a continue
                    // record is started first.
                    if (data.GetFreeSpace() < recordSize)
                    {
                        data.StartContinue();
                    }
                    data.WriteBytes(dataBuffer, 0, recordSize);
                }
            }
        }
        
        m_iLength = data.GetLength();
        m_data = data.GetBuffer();
        data.Dispose();
        data = null;
    }

    private void CheckRecordSize()
    {
        Int32 recordSize = 4;
        Int32 curSize, nameSize, i, count;
        
        if (!IsVirualSelf && !IsInsideWorkbook)
        {
            // Follows the same layout as WriteBody so the capacity covers every byte written.
            // Example: a 9-character book name gives 4 + 3 + 18 = 25 bytes.
            recordSize = recordSize + 3 + m_endFlag * 2;
            curSize = recordSize;
            if (m_simpleNames != null)
            {
                count = m_simpleNames.Count;
                for (i = 0; i < count; i++)
                {
                    nameSize = m_simpleNames[i].Length * 2 + 3;
                    // Each name that would push the current chunk past DEF_RECORD_MAX_SIZE starts
                    // a new chunk and adds 4 bytes for that chunk's header.
                    if (curSize + nameSize > DEF_RECORD_MAX_SIZE)
                    {
                        recordSize = recordSize + 4;
                        curSize = 0;
                    }
                    recordSize = recordSize + nameSize;
                    curSize = curSize + nameSize;
                }
            }
        }
        
        this.m_dataProvider.EnsureCapacity(recordSize);
    }

    public override int SerializeRecord(ExcelVersion version)
    {
        if (NeedInfill)
        {
            PrepareData(version);
            NeedInfill = false;
        }
        return m_iLength;
    }
}
