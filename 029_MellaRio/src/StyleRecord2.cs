/*
 * Reads and writes a style record whose first two bytes hold a 12-bit format index, with a
 * built-in flag in bit 7 of the second byte. A built-in style then carries a name-length byte and
 * a level byte, for 4 bytes in all. A user-defined style instead carries the name length, a zero
 * byte, a marker byte of 1 and the name as UTF-16 bytes. SetStyleName switches the record to
 * user-defined, and ParseStructure, GetStoreSize and InfillInternalData each branch on the
 * built-in flag to choose between the two layouts.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Parser.Biff_Records;

[RecordTypeAttribute(TBIFFRecord.Style)]
[CLSCompliant(false)]
internal class StyleRecord2 : BiffRecordRaw, INamedObject, IRecordStorage
{
    private const ushort XfIndexMask = 0xfff;
    [FieldLayoutAttribute(0, 2)]
    private ushort m_xfIndex;
    /// <summary>
    /// Defaults to true, so a new record uses the built-in layout until SetStyleName is called.
    /// </summary>
    [FieldLayoutAttribute(1, 7, TFieldType.Bit)]
    private bool m_isBuiltIn = true;
    [FieldLayoutAttribute(2, 1)]
    private byte m_nameLength;
    /// <summary>
    /// Level 0xff is written for a built-in style whose level was never set or parsed.
    /// </summary>
    private byte m_level = 0xff;
    private string m_styleName;

    public bool GetIsBuiltIn()
    {
        return m_isBuiltIn;
    }

    public void SetIsBuiltIn(bool value)
    {
        m_isBuiltIn = value;
    }

    public ushort GetXfIndex()
    {
        // Masks to the low 12 bits, so a raw value of 0x8005 reads back as 5.
        return (ushort)(m_xfIndex & 0xfff);
    }

    public void SetXfIndex(ushort value)
    {
        // No mask is applied here; a value above 4095 is kept and makes InfillInternalData throw.
        m_xfIndex = value;
    }

    public byte GetNameLength()
    {
        return m_nameLength;
    }

    public void SetNameLength(byte value)
    {
        m_nameLength = value;
    }

    public byte GetLevel()
    {
        return m_level;
    }

    public void SetLevel(byte value)
    {
        m_level = value;
    }

    public string GetStyleName()
    {
        return m_styleName;
    }

    public void SetStyleName(string value)
    {
        int stringKey = 17;

        if (value == null)
        {
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        }

        if (value.Length == 0)
        {
            throw new System.ArgumentException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        }

        if (value.Length > 255)
        {
            value = value.Substring(0, 254);
        }

        m_styleName = value;
        // Naming a style makes it user-defined, so later stores use the longer layout that
        // includes the name.
        m_isBuiltIn = false;
        // After the cut above, the length is at most 255, so the checked cast fits in a byte.
        m_nameLength = checked((byte)m_styleName.Length);
    }

    public override int MinimumRecordSize => RecordDataLength();
    public int RecordDataLength()
    {
        return 4;
    }

    string INamedObject.Name
    {
        get
        {
            return m_styleName;
        }
    }

    public StyleRecord2()
    {
    }

    public StyleRecord2(Stream stream, out int itemSize)
        : base(stream, out itemSize)
    {
    }

    public StyleRecord2(int reserve)
        : base(reserve)
    {
    }

    public override void ParseStructure(DataProvider provider, int offset, int length, ExcelVersion version)
    {
        m_iLength = length;
        // The raw word still includes the built-in flag bit, which the mask below strips from the
        // index.
        m_xfIndex = provider.ReadUInt16(offset);
        m_isBuiltIn = provider.ReadBit(offset + 1, 7);
        m_nameLength = provider.ReadByte(offset + 2);
        m_xfIndex = (ushort)(m_xfIndex & 0xfff);

        if (m_isBuiltIn)
        {
            // A built-in style must have a 4-byte payload; anything longer throws
            // ApplicationFailureException.
            if (length > 4)
            {
                throw new ApplicationFailureException();
            }

            m_level = provider.ReadByte(offset + 3);
            return;
        }

        provider.ReadByte(offset + 4);
        int nameLength = m_nameLength;
        int bytesRead;
        // The name is read starting at byte 4, using the character count stored at byte 2.
        m_styleName = provider.ReadString(offset + 4, nameLength, out bytesRead, false);
    }

    public override void InfillInternalData(DataProvider provider, int offset, ExcelVersion version)
    {
        byte[] nameBytes;

        if (m_xfIndex > 4095)
        {
            throw new ArgumentOutOfRangeException();
        }

        m_iLength = GetStoreSize(version);
        provider.WriteUInt16(offset, m_xfIndex);
        // WriteBit runs after WriteUInt16 so the flag is set on top of the index; because the
        // index is at most 4095, bit 15 of the word is still zero at this point.
        provider.WriteBit(offset + 1, m_isBuiltIn, 7);
        provider.WriteByte(offset + 2, m_nameLength);

        if (m_isBuiltIn)
        {
            provider.WriteByte(offset + 3, m_level);
            return;
        }

        // For a user-defined style the length byte is rewritten from the actual string, so it
        // stays correct even if m_nameLength differs.
        provider.WriteByte(offset + 2, (byte)m_styleName.Length);
        provider.WriteByte(offset + 3, 0);
        nameBytes = System.Text.Encoding.Unicode.GetBytes(m_styleName);
        provider.WriteByte(offset + 4, 1);
        // The name bytes follow the 5-byte header, which matches the size GetStoreSize reports.
        provider.WriteBytes(offset + 5, nameBytes, 0, nameBytes.Length);
    }

    public override int GetStoreSize(ExcelVersion version)
    {
        if (m_isBuiltIn)
        {
            return 4;
        }

        // For example, a 4-character name gives 8 UTF-16 bytes, so the size is 5 + 8 = 13. A name
        // must be set before this branch runs, because GetByteCount needs a string.
        int nameSize = System.Text.Encoding.Unicode.GetByteCount(m_styleName);
        return 5 + nameSize;
    }

    public override void CopyTo(BiffRecordRaw record)
    {
        StyleRecord2 target;
        int stringKey = 10;

        target = record as StyleRecord2;
        // A null argument and a record of another type both fail the cast and throw
        // ArgumentNullException.
        if (target == null)
        {
            throw new System.ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", stringKey));
        }

        // Copies every stored field, including the length byte and the level, so the target is
        // stored with the same layout as the source.
        target.m_xfIndex = m_xfIndex;
        target.m_isBuiltIn = m_isBuiltIn;
        target.m_nameLength = m_nameLength;
        target.m_level = m_level;
        target.m_styleName = m_styleName;
    }
}
