/*
 * Extracts the family and subfamily names from the name table. Read copies the whole table into a
 * private buffer, then reads the header and each twelve-byte name record in turn from FontFile's
 * current position. It takes each record's string bytes straight from the font data. Only platform
 * 0 and 3 strings are used, and the first non-empty match for each name is kept.
 */
using System;
using System.Text;

internal class NameTable : FontTable
{
    public const string NameTag = "name";

    public string FamilyName;

    public string Subfamily;

    public ushort Format;

    public ushort Count;

    public ushort StringOffset;

    private byte[] data;

    public void Read()
    {
        try
        {
            byte[] fontData = FontFile.GetData();
            if (TableRecord.Offset < 0 || TableRecord.Length < 0 || TableRecord.Length > fontData.Length - TableRecord.Offset)
            {
                throw new ArgumentOutOfRangeException("TableRecord");
            }
            // The buffer is sized to the padded length but only Length bytes are copied into it,
            // so the rest stays zero.
            data = new byte[TableRecord.GetPaddedLength()];
            Buffer.BlockCopy(fontData, TableRecord.Offset, data, 0, TableRecord.Length);
            this.Format = FontFile.ReadUInt16();
            Count = FontFile.ReadUInt16();
            StringOffset = FontFile.ReadUInt16();
            for (int i = 0; i < Count; i++)
            {
                NameRecord record = ReadNameRecord();
                byte[] array = new byte[record.Length];
                // A string sits at the table offset plus StringOffset plus the record's own
                // offset, so 100 + 50 + 8 reads from byte 158. This copy comes before the platform
                // check, so a bad string range in any record throws.
                Buffer.BlockCopy(FontFile.GetData(), TableRecord.Offset + this.StringOffset + record.Offset, array, 0, record.Length);
                if (record.PlatformId != 0 && record.PlatformId != 3)
                {
                    continue;
                }
                // Name ID 1 with language 1033 sets the family name, decoded as big-endian UTF-16,
                // and an empty decoded string lets a later record replace it.
                if (record.NameId == 1 && record.LanguageId == 1033 && string.IsNullOrEmpty(this.FamilyName))
                {
                    this.FamilyName = Encoding.BigEndianUnicode.GetString(array, 0, array.Length);
                }
                if (record.NameId == 2 && record.LanguageId == 1033 && string.IsNullOrEmpty(Subfamily))
                {
                    Subfamily = Encoding.BigEndianUnicode.GetString(array, 0, array.Length);
                }
            }
        }
        catch (Exception ex)
        {
            throw ex;
        }
    }

    /// <summary>
    /// Reads six unsigned 16-bit fields in the order the record stores them.
    /// </summary>
    private NameRecord ReadNameRecord()
    {
        NameRecord nameRecord = new NameRecord();
        nameRecord.PlatformId = FontFile.ReadUInt16();
        nameRecord.EncodingId = FontFile.ReadUInt16();
        nameRecord.LanguageId = FontFile.ReadUInt16();
        nameRecord.NameId = FontFile.ReadUInt16();
        nameRecord.Length = FontFile.ReadUInt16();
        nameRecord.Offset = FontFile.ReadUInt16();
        return nameRecord;
    }

    private class NameRecord
    {
        public ushort PlatformId;

        public ushort EncodingId;

        public ushort LanguageId;

        public ushort NameId;

        public ushort Length;

        public ushort Offset;
    }
}
