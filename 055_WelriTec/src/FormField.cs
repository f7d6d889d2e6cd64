/*
 * Holds one form field's record and moves it between a BinaryReader and a Stream. One constructor
 * builds a default text, check-box or drop-down field; the other parses an FFData header and, when
 * its Length exceeds 68, reads the flags, two index words and a run of strings whose encoding
 * depends on a leading 0xff marker. Most properties are views over the packed m_flags word. Save
 * writes the header, an all-ones marker and the fields, then seeks back to rewrite the header with
 * the measured length.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using WelriTec;

/// <summary>
/// Represents binary data of a form field.
/// </summary>
internal class FormField
{
    #region Constant
    /// <summary>
    /// Sentinel value of Kind: while Kind holds 25, IsEndReached reports m_checked and
    /// EffectiveKind reports m_dropDownIndex instead of Kind itself; the type constructor ends by
    /// storing it.
    /// </summary>
    internal const int EndMarker = 25;
    #endregion
    #region Fields
    private FieldType m_fldtype;
    private FFData m_ffData;

    private ushort m_flags;
    private ushort m_rgbHelp;
    private ushort m_rgbStat;
    private string m_strName;
    private string m_defaultText;
    private bool m_checked;
    private ushort m_dropDownIndex;
    private string m_hps;
    private string m_stuTypeTxt;
    private string m_entryMcr;
    private string m_exitMcr;
    private string m_macro;
    private List<string> m_dropList;
    /// <summary>
    /// Set only by the reading constructor when the 0xff marker is found; it makes ReadFieldString
    /// use two-byte lengths and UTF-16 text instead of one-byte lengths decoded by StringDecoder.
    /// </summary>
    private bool m_isUnicode;
    #endregion
    #region Properties
    internal WelriTec.Documents.FormFieldType FormType
    {
        // Low two bits of m_flags; the type constructor leaves them as 0 for text input, 1 for
        // check box and 2 for drop-down.
        get { return (WelriTec.Documents.FormFieldType) (m_flags & 0b_0000_0011); }
    }

    /// <summary>
    /// Gets FieldType.
    /// </summary>
    internal FieldType FieldKind
    {
        get { return m_fldtype; }
    }
    /// <summary>
    /// Form Field (FFData) data.
    /// </summary>
    internal short RawFlags
    {
        get { return (short)m_flags; }
        set { m_flags = (ushort)value; }
    }
    internal int PrimaryIndex
    {
        get
        {
            return m_rgbHelp;
        }
        set
        {
            m_rgbHelp = (ushort)value;
        }
    }
    internal int SecondaryIndex
    {
        get
        {
            return m_rgbStat;
        }
        set
        {
            m_rgbStat = (ushort)value;
        }
    }
    internal string Name
    {
        get { return m_strName; }
        set { m_strName = value; }
    }
    internal bool IsEndReached
    {
        get
        {
            // Kind 0 gives false and 1 gives true (the values SetKindFlag writes), the sentinel 25
            // defers to m_checked, and any other Kind throws.
            int kind = Kind;
            switch (kind)
            {
                case 0:
                    return false;
                case 1:
                    return true;
            }
            if (kind == EndMarker)
            {
                return m_checked;
            }
            throw new ArgumentException("Unexpected check box state");
        }
    }
    internal bool IsChecked
    {
        get { return m_checked; }
        set { m_checked = value; }
    }
    internal int DropDownIndex
    {
        get { return m_dropDownIndex; }
        set { m_dropDownIndex = (ushort)value; }
    }
    internal string DefaultText
    {
        get { return m_defaultText; }
        set { m_defaultText = value; }
    }
    /// <summary>
    /// Gets/ Sets HelpText for form field
    /// </summary>
    internal string HelpText
    {
        get { return m_hps; }
        set { m_hps = value; }
    }
    internal int Kind
    {
        // Bits 2 to 6 of m_flags, range 0 to 31; the setter clears them and ORs in value shifted
        // by 2 without masking, so a value above 31 spills into bit 7 and up.
        get { return (m_flags & 0b_0111_1100) >> 2; }
        set { m_flags = (ushort)(m_flags & ~0b_0111_1100 | value << 2); }
    }
    internal string StatusText
    {
        get { return m_stuTypeTxt; }
        set { m_stuTypeTxt = value; }
    }
    /// <summary>
    /// Gets or sets the name of the macro that runs when the user enters this field.
    /// </summary>
    internal string OnEnter
    {
        get { return m_entryMcr; }
        set { m_entryMcr = value; }
    }
    /// <summary>
    /// Gets or sets the name of the macro that runs when the user quits this field.
    /// </summary>
    internal string OnExit
    {
        get { return m_exitMcr; }
        set { m_exitMcr = value; }
    }
    internal string OnChange
    {
        get { return m_macro; }
        set { m_macro = value; }
    }
    internal int EffectiveKind
    {
        get
        {
            // Example: a new drop-down has Kind 25, so this returns m_dropDownIndex (0); after
            // SelectItem picks entry 3, Kind becomes 3 and is returned directly.
            if (Kind == EndMarker)
            {
                return m_dropDownIndex;
            }
            return Kind;
        }
        set
        {
            Kind = value;
        }
    }
    internal List<string> Items
    {
        get { return m_dropList; }
    }
    /// <summary>
    /// Gets the drop down string of selected field.
    /// </summary>
    internal string SelectedItem
    {
        get
        {
            // Only drop-down fields create m_dropList, so for other types, or a drop-down read
            // from a record of length 68 or less, the list is null; the index must also be below
            // Items.Count.
            return m_dropList[EffectiveKind];
        }
    }
    internal bool IsLocked
    {
        // Bit 14 of m_flags; IsRequired uses bit 10 and IsEditable bit 9, and each setter changes
        // only its own bit.
        get { return (m_flags & (ushort)0b_0100_0000_0000_0000) != 0; }
        set { m_flags = (ushort)(value ? m_flags | 0b_0100_0000_0000_0000 : m_flags & ~0b_0100_0000_0000_0000); }
    }
    internal bool IsRequired
    {
        get { return (m_flags & (ushort)0b_0000_0100_0000_0000) != 0; }
        set { m_flags = (ushort)(value ? m_flags | 0b_0000_0100_0000_0000 : m_flags & ~0b_0000_0100_0000_0000); }
    }
    internal bool IsEditable
    {
        get { return (m_flags & (ushort)0b_0000_0010_0000_0000) != 0; }
        set { m_flags = (ushort)(value ? m_flags | 0b_0000_0010_0000_0000 : m_flags & ~0b_0000_0010_0000_0000); }
    }

    internal TextFormFieldType TextType
    {
        // Bits 11 to 13; as with Kind, the setter shifts without masking, so the enum value must
        // lie in 0 to 7.
        get { return (TextFormFieldType) ((m_flags & 0b_0011_1000_0000_0000) >> 11); }
        set
        {
            m_flags = (ushort)(m_flags & ~0b_0011_1000_0000_0000 | (int)value << 11);
        }
    }

    #endregion

    internal void SetKindFlag(bool value)
    {
        Kind = value ? 1 : 0;
    }

    internal void SelectItem(string value)
    {
        // Case-insensitive match; the first hit is stored through EffectiveKind into Kind,
        // replacing the sentinel, and with no match nothing changes. Example: items A, B and value
        // b set Kind to 1.
        for (int i = 0; i < m_dropList.Count; i++)
        {
            if (string.Compare(m_dropList[i], value, true) == 0)
            {
                EffectiveKind = i;
                return;
            }
        }
    }
    
    #region Constructors
    internal FormField(FieldType type)
    {           
        m_fldtype = type;

        switch (type)
        {
            case FieldType.FieldFormTextInput:
                {
                    m_flags = 0;
                    break;
                }
            case FieldType.FieldFormCheckBox:
                {
                    m_flags = 1;                        
                    break;
                }
            case FieldType.FieldFormDropDown:
                {
                    m_flags = 0b_1000_0000_0000_0010;
                    m_dropList = new List<string>();
                    break;
                }
            default:
                {
                    throw new Exception("Unrecognized form data type");
                }
        }
        m_ffData = new FFData();
        // Stores the sentinel in bits 2 to 6: a check box ends with m_flags = 1 | 25 << 2 = 101
        // (0x65).
        Kind = EndMarker;
    }
    /// <summary>
    /// Initialize new FormField instance with specified fldType
    /// </summary>
    /// <param name="type">Specified field type</param>
    /// <param name="reader">Reader positioned at the structure</param>
    internal FormField(FieldType type, BinaryReader reader)
    {
        m_fldtype = type;
        // All length checks below measure from this position, so FFData.Length counts its own
        // header too.
        long startPos = reader.BaseStream.Position;
        m_ffData = new FFData(reader);

        // A record of length 68 or less stops after the header and leaves every other field at its
        // default.
        if(m_ffData.Length > 68)
        {
            byte flag = reader.ReadByte();
            // 0xff begins the four-byte all-ones marker that Save writes; the other three bytes
            // are skipped, and the byte after them is the low flag byte.
            if (flag == 0xff)
            {
                reader.BaseStream.Position += 3;
                flag = reader.ReadByte();
                m_isUnicode = true;
            }
            m_flags = reader.ReadByte();
            // In Unicode form the second byte is the high byte: 0x65 then 0x00 yield 0x0065.
            if (m_isUnicode)
            {
                m_flags = (ushort)((m_flags << 8) + flag);
            }
            else
            {
                m_flags += flag;
            }
            m_rgbHelp = reader.ReadUInt16();
            m_rgbStat = reader.ReadUInt16();
            if (!m_isUnicode)
            {
                reader.BaseStream.Position += 2;
            }
            m_strName = ReadFieldString(reader, true);

            // FieldLink is rejected; any type not listed reads no type-specific value and goes on
            // to the strings.
            switch (type)
            {
                case FieldType.FieldLink:
                    {
                        throw new NotImplementedException("FFDATA with len > 68 for \ndata == FLKID");
                    }
                case FieldType.FieldFormTextInput:
                    {
                        m_defaultText = ReadFieldString(reader, true);
                        break;
                    }
                case FieldType.FieldFormCheckBox:
                    {
                        m_checked = reader.ReadUInt16() != 0;
                        break;
                    }
                case FieldType.FieldFormDropDown:
                    {
                        m_dropDownIndex = reader.ReadUInt16();
                        break;
                    }
            }

            m_hps = ReadFieldString(reader, true);
            m_stuTypeTxt = ReadFieldString(reader, true);
            m_entryMcr = ReadFieldString(reader, true);
            m_exitMcr = ReadFieldString(reader, true);
            m_macro = ReadFieldString(reader, true);

            if (type == FieldType.FieldFormDropDown)
            {
                // Skips the word Save writes as 0xffff, then reads the entry count; a count larger
                // than the bytes left in the record is rejected before the list is allocated.
                reader.ReadUInt16();
                int cch = reader.ReadInt32();
                if (cch > m_ffData.Length - (reader.BaseStream.Position - startPos))
                    throw new ArgumentException("Error while reading form field data");
                m_dropList = new List<string>();
                for (int i = 0; i < cch; i++)
                {
                    m_dropList.Add(ReadFieldString(reader, false));
                }
            }

            // Reading past the declared length throws; stopping short seeks to the record's end,
            // so trailing bytes are skipped and the reader sits just after the record.
            if (reader.BaseStream.Position - startPos > m_ffData.Length)
                throw new ArgumentException("Error while reading form field data");
            else if (reader.BaseStream.Position - startPos == m_ffData.Length)
                return;                              

            reader.BaseStream.Position = startPos + this.m_ffData.Length;
        }
    }
    #endregion
    /// <summary>
    /// Write data to stream
    /// </summary>
    /// <param name="stream">Target stream</param>
    internal void Save(Stream stream)
    {
        BinaryWriter writer = new BinaryWriter(stream);
        long startPos = writer.BaseStream.Position;
        // Written now as a placeholder so the fields land after it, then rewritten below with the
        // real length.
        this.m_ffData.WriteFFdata(stream);
        // The all-ones marker makes the reading constructor take the Unicode path, matching
        // WriteString's UTF-16 output.
        writer.Write(uint.MaxValue);
        writer.Write(m_flags);
        writer.Write(m_rgbHelp);
        writer.Write(m_rgbStat);
        WriteString(m_strName, writer, true);

        // Any type other than the three form types, FieldLink included, throws here after part of
        // the record is already written.
        switch (m_fldtype)
        {
            case FieldType.FieldFormTextInput:
                {
                    WriteString(m_defaultText, writer, true);
                    break;
                }
            case FieldType.FieldFormCheckBox:
                {                        
                    writer.Write((ushort)(m_checked ? 1 : 0));
                    break;
                }
            case FieldType.FieldFormDropDown:
                {
                    writer.Write(m_dropDownIndex);
                    break;
                }
            default:
                {
                    throw new Exception("noimp/FFD");
                }
        }
        WriteString(m_hps, writer, true);
        WriteString(m_stuTypeTxt, writer, true);
        WriteString(m_entryMcr, writer, true);
        WriteString(m_exitMcr, writer, true);
        WriteString(m_macro, writer, true);
        if (m_fldtype == FieldType.FieldFormDropDown)
        {
            // This word is skipped on read; the count follows as four bytes, which the reader
            // takes as an Int32.
            writer.Write((ushort)0xffff);
            writer.Write((uint)m_dropList.Count);
            foreach (var content in m_dropList)
            {
                WriteString(content, writer, false);
            }
        }
        long endPos = writer.BaseStream.Position;
        // Length spans from before the header to here; the stream must support seeking, since the
        // header is rewritten at startPos and the position is then restored to endPos.
        this.m_ffData.Length = (int)(endPos - startPos);
        writer.BaseStream.Position = startPos;
        this.m_ffData.WriteFFdata(stream);
        writer.BaseStream.Position = endPos;
    }

    internal static string ReadString(BinaryReader reader, bool hasTerminator)
    {
        // Length is a character count, so twice that many bytes are read and decoded as UTF-16
        // little-endian; an optional two-byte terminator is consumed and discarded.
        int length = reader.ReadInt16();
        byte[] bytes = reader.ReadBytes(length * 2);
        string text = Encoding.Unicode.GetString(bytes);
        if (hasTerminator)
        {
            reader.ReadInt16();
        }
        return text;
    }

    internal string ReadFieldString(BinaryReader reader, bool hasTerminator)
    {
        int length;
        if (m_isUnicode)
        {
            // In Unicode mode a two-byte character count is doubled to get bytes; otherwise a
            // single length byte gives the byte count.
            length = reader.ReadInt16() * 2;
        }
        else
        {
            length = reader.ReadByte();
        }
        byte[] bytes = reader.ReadBytes(length);
        string text = string.Empty;
        if (m_isUnicode)
        {
            text = Encoding.Unicode.GetString(bytes);
        }
        else
        {
            text = StringDecoder.Decode(bytes);
        }
        if (hasTerminator)
        {
            if (m_isUnicode)
            {
                reader.ReadInt16();
            }
            else
            {
                reader.ReadByte();
            }
        }
        return text;
    }

    internal static void WriteString(string value, BinaryWriter writer, bool hasTerminator)
    {
        // Null is written as an empty string. Example: "Ab" with a terminator gives the bytes 02
        // 00 41 00 62 00 00 00.
        string text = value != null ? value : "";
        writer.Write((short)text.Length);
        writer.Write(Encoding.Unicode.GetBytes(text));
        if (hasTerminator)
        {
            writer.Write((short)0);
        }
    }
}
