/*
 * Maps a record with a 24-byte fixed header and up to six trailing strings onto typed fields.
 * AfterDataLoaded reads the header from fixed offsets and splits the words at 14 and 16 into both
 * raw values and single-bit booleans. It then reads the strings in the order caption, title,
 * label, note, remark, tag. InfillInternalData writes the same layout back in the same order,
 * letting the buffer grow for the strings and recomputing m_iLength. The string lengths have no
 * setters of their own; each string setter updates its length.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;

[RecordType(TBIFFRecord.ViewExtendedInfo)]
[CLSCompliant(false)]
internal class ViewExtendedInfoRecord : RawDataRecord
{
    #region Fields
    private ushort m_uiFlags;
    /// <summary>
    /// Set from the header on load, or to value.Length by the matching string setter; a positive
    /// value is what makes the string get read or written.
    /// </summary>
    private short m_iCaptionLength;
    private short m_iTitleLength;
    private short m_iLabelLength;
    private ushort m_uiSpacing;
    private ushort m_uiWidth;
    private ushort m_uiHeight;
    /// <summary>
    /// Raw word at offset 14; bits 0, 5 and 6 are also copied into the three booleans below, and
    /// bits 1 to 4 hold the zoom scale.
    /// </summary>
    private ushort m_uiOptions;
    private bool m_bShowGridlines;
    private bool m_bShowFormulas;
    private bool m_bShowZeros;
    /// <summary>
    /// Raw word at offset 16, whose low eight bits are also copied into the eight booleans that
    /// follow.
    /// </summary>
    private ushort m_uiColumns;
    private bool m_bShowHeaders;
    private bool m_bShowOutline;
    private bool m_bShowRuler;
    private bool m_bShowComments;
    private bool m_bShowLayout;
    private bool m_bShowSpelling;
    private bool m_bShowRowHeaders;
    private bool m_bShowColumnHeaders;
    private short m_iNoteLength;
    private short m_iRemarkLength;
    private short m_iTagLength;
    /// <summary>
    /// Stay null until a setter or AfterDataLoaded assigns them; a string whose header length is
    /// zero is not read.
    /// </summary>
    private string m_strCaption;
    private string m_strTitle;
    private string m_strLabel;
    private string m_strNote;
    private string m_strRemark;
    private string m_strTag;
    #endregion

    #region Constructors
    /// <summary>
    /// Creates empty ViewExtendedInfoRecord
    /// </summary>
    public ViewExtendedInfoRecord()
        : base()
    {
    }

    /// <summary>
    /// Creates and parses ViewExtendedInfoRecord
    /// </summary>
    /// <param name="stream">Stream to read data from</param>
    /// <param name="iOffset">Index to read from</param>
    public ViewExtendedInfoRecord(System.IO.Stream stream, out int iOffset)
        : base(stream, out iOffset)
    {
    }

    public ViewExtendedInfoRecord(int preReservedLength)
        : base(preReservedLength)
    {
    }
    #endregion

    #region Accessors
    public ushort GetFlags()
    {
        return m_uiFlags;
    }

    public void SetFlags(ushort value)
    {
        m_uiFlags = value;
    }

    public short GetCaptionLength()
    {
        return m_iCaptionLength;
    }

    public short GetTitleLength()
    {
        return m_iTitleLength;
    }

    public short GetLabelLength()
    {
        return m_iLabelLength;
    }

    public ushort GetSpacing()
    {
        return m_uiSpacing;
    }

    public void SetSpacing(ushort value)
    {
        m_uiSpacing = value;
    }

    public ushort GetWidth()
    {
        return m_uiWidth;
    }

    public void SetWidth(ushort value)
    {
        m_uiWidth = value;
    }

    public ushort GetHeight()
    {
        return m_uiHeight;
    }

    public void SetHeight(ushort value)
    {
        m_uiHeight = value;
    }

    public ushort GetOptions()
    {
        return m_uiOptions;
    }

    public bool GetShowGridlines()
    {
        return m_bShowGridlines;
    }

    public void SetShowGridlines(bool value)
    {
        m_bShowGridlines = value;
    }

    public bool GetShowFormulas()
    {
        return m_bShowFormulas;
    }

    public void SetShowFormulas(bool value)
    {
        m_bShowFormulas = value;
    }

    public bool GetShowZeros()
    {
        return m_bShowZeros;
    }

    public void SetShowZeros(bool value)
    {
        m_bShowZeros = value;
    }

    public ushort GetZoomScale()
    {
        // Mask 30 (binary 11110) selects bits 1 to 4 of the options word, and the shift right by
        // one brings them down to bit 0, giving values 0 to 15.
        return (ushort)(BiffRecordRaw.GetUInt16BitsByMask(m_uiOptions, 30) >> 1);
    }

    public void SetZoomScale(ushort value)
    {
        // The value is shifted up one bit to line up with mask 30; for example, 5 becomes 10
        // (binary 01010) and sits in bits 1 to 4, while values above 15 reach past the mask. The
        // result lives in m_uiOptions, which InfillInternalData writes out whole.
        BiffRecordRaw.SetUInt16BitsByMask(ref m_uiOptions, 30, (ushort)(value << 1));
    }

    public ushort GetColumns()
    {
        return m_uiColumns;
    }

    public void SetColumns(ushort value)
    {
        m_uiColumns = value;
    }

    public bool GetShowHeaders()
    {
        return m_bShowHeaders;
    }

    public void SetShowHeaders(bool value)
    {
        m_bShowHeaders = value;
    }

    public bool GetShowOutline()
    {
        return m_bShowOutline;
    }

    public void SetShowOutline(bool value)
    {
        m_bShowOutline = value;
    }

    public bool GetShowRuler()
    {
        return m_bShowRuler;
    }

    public void SetShowRuler(bool value)
    {
        m_bShowRuler = value;
    }

    public bool GetShowComments()
    {
        return m_bShowComments;
    }

    public void SetShowComments(bool value)
    {
        m_bShowComments = value;
    }

    public bool GetShowLayout()
    {
        return m_bShowLayout;
    }

    public void SetShowLayout(bool value)
    {
        m_bShowLayout = value;
    }

    public bool GetShowSpelling()
    {
        return m_bShowSpelling;
    }

    public void SetShowSpelling(bool value)
    {
        m_bShowSpelling = value;
    }

    public bool GetShowRowHeaders()
    {
        return m_bShowRowHeaders;
    }

    public void SetShowRowHeaders(bool value)
    {
        m_bShowRowHeaders = value;
    }

    public bool GetShowColumnHeaders()
    {
        return m_bShowColumnHeaders;
    }

    public void SetShowColumnHeaders(bool value)
    {
        m_bShowColumnHeaders = value;
    }

    public short GetNoteLength()
    {
        return m_iNoteLength;
    }

    public short GetRemarkLength()
    {
        return m_iRemarkLength;
    }

    public short GetTagLength()
    {
        return m_iTagLength;
    }

    public string GetCaption()
    {
        return m_strCaption;
    }

    public void SetCaption(string value)
    {
        // Null is rejected because the stored length is taken from value.Length, and the writer
        // uses the string whenever that length is positive.
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }

        m_strCaption = value;
        // The cast wraps for strings longer than 32767 characters under C#'s default unchecked
        // context, and a length that is not positive makes InfillInternalData skip the string.
        m_iCaptionLength = (short)value.Length;
    }

    public string GetTitle()
    {
        return m_strTitle;
    }

    public void SetTitle(string value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }

        m_strTitle = value;
        m_iTitleLength = (short)value.Length;
    }

    public string GetLabel()
    {
        return m_strLabel;
    }

    public void SetLabel(string value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }

        m_strLabel = value;
        m_iLabelLength = (short)value.Length;
    }

    public string GetNote()
    {
        return m_strNote;
    }

    public void SetNote(string value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }

        m_strNote = value;
        m_iNoteLength = (short)value.Length;
    }

    public string GetRemark()
    {
        return m_strRemark;
    }

    public void SetRemark(string value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }

        m_strRemark = value;
        m_iRemarkLength = (short)value.Length;
    }

    public string GetTag()
    {
        return m_strTag;
    }

    public void SetTag(string value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }

        m_strTag = value;
        m_iTagLength = (short)value.Length;
    }
    #endregion

    #region Overrides
    public override void AfterDataLoaded()
    {
        // The first seven header fields are two bytes each at offsets 0 to 12: flags, three string
        // lengths, spacing, width and height.
        m_uiFlags = ReadUInt16(0);
        m_iCaptionLength = ReadInt16(2);
        m_iTitleLength = ReadInt16(4);
        m_iLabelLength = ReadInt16(6);
        m_uiSpacing = ReadUInt16(8);
        m_uiWidth = ReadUInt16(10);
        m_uiHeight = ReadUInt16(12);
        // The options word is kept whole, and bits 0, 5 and 6 are also copied into booleans. After
        // a boolean setter the two copies can differ, and InfillInternalData resolves this in
        // favour of the booleans.
        m_uiOptions = ReadUInt16(14);
        m_bShowGridlines = ReadBit(14, 0);
        m_bShowFormulas = ReadBit(14, 5);
        m_bShowZeros = ReadBit(14, 6);
        // The same split applies to the word at 16, where bits 0 to 7 each get a boolean.
        m_uiColumns = ReadUInt16(16);
        m_bShowHeaders = ReadBit(16, 0);
        m_bShowOutline = ReadBit(16, 1);
        m_bShowRuler = ReadBit(16, 2);
        m_bShowComments = ReadBit(16, 3);
        m_bShowLayout = ReadBit(16, 4);
        m_bShowSpelling = ReadBit(16, 5);
        m_bShowRowHeaders = ReadBit(16, 6);
        m_bShowColumnHeaders = ReadBit(16, 7);
        // The other three string lengths follow the two flag words, at 18, 20 and 22, rather than
        // sitting next to the first three.
        m_iNoteLength = ReadInt16(18);
        m_iRemarkLength = ReadInt16(20);
        m_iTagLength = ReadInt16(22);

        // Strings are read only when the record is longer than the 24-byte header; otherwise all
        // six stay null even if their lengths are positive.
        if (m_iLength > 24)
        {
            // Strings are packed back to back after the header, and each ReadString continues from
            // the offset left by the previous one. This order must match the write order in
            // InfillInternalData.
            int iOffset = 24;

            if (m_iCaptionLength > 0)
            {
                m_strCaption = ReadString(ref iOffset, m_iCaptionLength);
            }

            if (m_iTitleLength > 0)
            {
                m_strTitle = ReadString(ref iOffset, m_iTitleLength);
            }

            if (m_iLabelLength > 0)
            {
                m_strLabel = ReadString(ref iOffset, m_iLabelLength);
            }

            if (m_iNoteLength > 0)
            {
                m_strNote = ReadString(ref iOffset, m_iNoteLength);
            }

            if (m_iRemarkLength > 0)
            {
                m_strRemark = ReadString(ref iOffset, m_iRemarkLength);
            }

            if (m_iTagLength > 0)
            {
                m_strTag = ReadString(ref iOffset, m_iTagLength);
            }
        }
    }

    public override void InfillInternalData(ExcelVersion version)
    {
        // When no buffer exists yet, 24 bytes is allocated, exactly the fixed header.
        if (Data == null)
        {
            Data = new byte[24];
        }

        WriteUInt16(0, m_uiFlags);
        WriteInt16(2, m_iCaptionLength);
        WriteInt16(4, m_iTitleLength);
        WriteInt16(6, m_iLabelLength);
        WriteUInt16(8, m_uiSpacing);
        WriteUInt16(10, m_uiWidth);
        WriteUInt16(12, m_uiHeight);
        // The whole options word is written first and then bits 0, 5 and 6 are overwritten from
        // the booleans, so those bits follow the boolean setters while the zoom bits come from
        // m_uiOptions.
        WriteUInt16(14, m_uiOptions);
        WriteBit(14, m_bShowGridlines, 0);
        WriteBit(14, m_bShowFormulas, 5);
        WriteBit(14, m_bShowZeros, 6);
        // The same order applies to the word at 16: the eight booleans overwrite bits 0 to 7 of
        // m_uiColumns.
        WriteUInt16(16, m_uiColumns);
        WriteBit(16, m_bShowHeaders, 0);
        WriteBit(16, m_bShowOutline, 1);
        WriteBit(16, m_bShowRuler, 2);
        WriteBit(16, m_bShowComments, 3);
        WriteBit(16, m_bShowLayout, 4);
        WriteBit(16, m_bShowSpelling, 5);
        WriteBit(16, m_bShowRowHeaders, 6);
        WriteBit(16, m_bShowColumnHeaders, 7);
        WriteInt16(18, m_iNoteLength);
        WriteInt16(20, m_iRemarkLength);
        WriteInt16(22, m_iTagLength);

        // The length restarts at the header size and grows by the byte count each
        // WriteStringContent returns; that running total is also where the next string starts.
        m_iLength = 24;

        // Set before the string writes, which go past the end of the 24-byte header buffer.
        AutoGrowData = true;

        // Strings are written in the same order AfterDataLoaded reads them, each only when its
        // stored length is positive.
        if (m_iCaptionLength > 0)
        {
            m_iLength += WriteStringContent(m_iLength, m_strCaption);
        }

        if (m_iTitleLength > 0)
        {
            m_iLength += WriteStringContent(m_iLength, m_strTitle);
        }

        if (m_iLabelLength > 0)
        {
            m_iLength += WriteStringContent(m_iLength, m_strLabel);
        }

        if (m_iNoteLength > 0)
        {
            m_iLength += WriteStringContent(m_iLength, m_strNote);
        }

        if (m_iRemarkLength > 0)
        {
            m_iLength += WriteStringContent(m_iLength, m_strRemark);
        }

        if (m_iTagLength > 0)
        {
            m_iLength += WriteStringContent(m_iLength, m_strTag);
        }
    }
    #endregion
}
