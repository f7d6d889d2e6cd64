/*
 * Drawing client-textbox record that owns the BIFF records following it. The first member is
 * expected to be a TextObjectRecord: its TextLength sets how much text LookupString reads from the
 * BinaryRecords after it, and its FormatRunCount sets how many trailing bytes GetBytes copies. The
 * member list is filled from the continue-record provider, by the four-argument constructor or
 * Reset. WriteContent writes nothing itself; it passes its position and member list to the
 * caller's lists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.MsoDrawing;

[CLSCompliant(false),
MsoRecordTypeAttribute(MsoRecords.msofbtClientTextbox)]
internal partial class RecordTable : MsoRecordBase
{
    #region Поля
    private List<BiffRecordRaw> m_arrMembers = new List<BiffRecordRaw>(3);
    #endregion


    #region Свойства
    public TextObjectRecord FirstRecord
    {
        get
        {
            if(m_arrMembers.Count <= 0 )
                return null;
            return m_arrMembers[0] as TextObjectRecord;
        }
        set
        {
            // Inserts at the front rather than replacing, so any existing members shift down by
            // one.
            m_arrMembers.Insert(0, value);
        }

    }
    #endregion

    public RecordTable(MsoRecordBase parent)
        : base(parent)
    {

    }
    public RecordTable(MsoRecordBase parent, byte[] arrBuffer, int iOffset)
        : base(parent, arrBuffer, iOffset)
    {

    }

    public RecordTable(MsoRecordBase parent, byte[] arrBuffer, int iOffset, BiffRecordProvider msoContinues)
        : base(parent, arrBuffer, iOffset, msoContinues)
    {
        BiffRecordRaw[] contRecords = msoContinues();
        // A null provider result throws; otherwise earlier members are discarded and replaced.
        if (contRecords == null)
            throw new ArgumentException("Mso should has continues");

        m_arrMembers.Clear();
        m_arrMembers.AddRange(contRecords);

    }

    #region Методы
    public string LookupString()
    {
        TextObjectRecord a = FirstRecord;
        int num = a != null ? a.TextLength : 0;
        int sizez = m_arrMembers.Count;
        if (num == 0)
        {
            return null;
        }
        // Returns null when there is no text length or no member after the text object.
        if (sizez <= 1)
        {
            return null;
        }
        int j = 0;
        int b = 1;
        // Each text record's first byte tells the character width: 0 gives Length-1 one-byte
        // characters, any other value gives (Length-1)/2 two-byte characters. For TextLength 5, a
        // record of length 7 with flag 1 adds 3 and one of length 3 with flag 0 adds 2, so the
        // loop stops with b = 3.
        while (j < num && b < sizez)
        {
            BinaryRecord member = m_arrMembers[b] as BinaryRecord;
            if (member == null || member.Data == null || member.Data.Length == 0 || member.Length < 1)
                break;
            byte[] bytes = member.Data;
            bool flag = bytes[0] == 0;
            int num3 = member.Length - 1;
            if (!flag)
            {
                j += (num3 / 2);
            }
            else
            {
                j += num3;
            }
            b++;
        }

        // Reads text from the members counted above, index 1 up to b exclusive.
        return MSODrawingUnknownSectionParser(1, b);
    }

    public byte[] GetBytes()
    {
        TextObjectRecord textObject = FirstRecord;
        byte[] result = null;
        if (textObject == null)
            return result;

        int size = textObject.FormatRunCount;
        int collected = 0;
        int count = m_arrMembers.Count;
        int index = count - 1;
        // Walks backward from the last member, adding lengths until the format-run byte count is
        // covered; with FormatRunCount 16 and a last member of length 16, index ends at count-2.
        while (collected < size && index >= 0)
        {
            BiffRecordRaw record = m_arrMembers[index];
            collected += record.Length;
            index--;
        }

        result = size > 0 ? new byte[size] : null;
        int offset = 0;
        for (int i = index + 1; i < count; i++)
        {
            BiffRecordRaw record = m_arrMembers[i];
            if (record.Data == null)
                break;
            // Each copy is clipped to the record's length, its data length and the space left;
            // when FormatRunCount is 0 the result is null and the loop breaks at once.
            int length = Math.Min(Math.Min(record.Length, record.Data.Length), size - offset);
            if (length <= 0)
                break;
            Buffer.BlockCopy(record.Data, 0, result, offset, length);
            offset += length;
        }
        return result;
    }

    public BiffRecordRaw[] GetRecords()
    {
        if (m_arrMembers == null)
            return null;
        return m_arrMembers.ToArray();
    }

    public override void WriteContent(Stream stream, int offset, List<int> arrRecordPositions, List<List<BiffRecordRaw>> arrMembers)
    {
        m_iLength = 0;
        if (arrRecordPositions != null && arrMembers != null)
        {
            // m_iLength is 0, so the recorded position is just offset.
            arrRecordPositions.Add(m_iLength+offset);
            arrMembers.Add(m_arrMembers);
        }

    }
    public override void WriteContent(Stream writer)
    {

    }
    protected override object CloneImpl()
    {
        RecordTable newRecord = (RecordTable)base.CloneImpl();
        // Gives the clone the list from ArrayCloner.CloneBiffRecordList instead of the member list
        // reference.
        newRecord.m_arrMembers = ArrayCloner.CloneBiffRecordList(m_arrMembers);
        return newRecord;
    }

    public override void Reset()
    {
        // Refills from the Context provider, with the same null check as the constructor.
        BiffRecordRaw[] contRecords = Context.Invoke();
        if (contRecords == null)
            throw new ArgumentException("Mso should has continues");

        m_arrMembers.Clear();
        m_arrMembers.AddRange(contRecords);
    }

    public void AddRecord(BiffRecordRaw record)
    {
        m_arrMembers.Add(record);
    }
    #endregion


    private string MSODrawingUnknownSectionParser(int startIndex, int endIndex)
    {
        string result = string.Empty;
        for (int index = startIndex; index < endIndex; index++)
        {
            BinaryRecord member = (BinaryRecord)(m_arrMembers[index]);
            byte[] bytes = member.Data;
            int num = member.Length;
            bool flag = bytes[0] == 0;
            int num3 = num - 1;
            if (!flag)
            {
                int charCount = (num3) / 2;
                result += member.ReadCharacters(0, charCount);
            }
            else
            {
                result += member.ReadCharacters(0, num3);
            }
        }
        return result;
    }
}
