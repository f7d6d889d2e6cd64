/*
 * Reads and writes a variable-length record made of a 24-byte header followed by up to six
 * strings. The header holds a flags word, six string lengths, three size and position words, an
 * options word and a style word, and selected bits of the last two are also kept as separate
 * booleans. ReadFields decodes the header and then, when the record is longer than 24 bytes, reads
 * the strings in a fixed order. WriteFields rebuilds the header, appends the strings in that same
 * order and sets the length to the total. Each string setter keeps its length field in step with
 * the string.
 */
using System;
using System.IO;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser;
using MellaRio.Core.Parser.Biff_Records;

[RecordType(TBIFFRecord.ViewExtendedInfo)]
[CLSCompliant(false)]
internal class ViewExtendedInfoRecord : BiffRecordBase3
{
    #region Fields
    /// <summary>
    /// Header layout: flags at 0; caption, label and comment lengths at 2, 4 and 6; width, height
    /// and top at 8, 10 and 12; options at 14; style at 16; and description, formula and target
    /// lengths at 18, 20 and 22.
    /// </summary>
    private ushort m_usFlags;
    private short m_sCaptionLength;
    private short m_sLabelLength;
    private short m_sCommentLength;
    private ushort m_usWidth;
    private ushort m_usHeight;
    private ushort m_usTop;
    private ushort m_usOptions;
    /// <summary>
    /// These three booleans hold bits 0, 5 and 6 of the options word at offset 14.
    /// </summary>
    private bool m_bHidden;
    private bool m_bLocked;
    private bool m_bSelected;
    private ushort m_usStyle;
    /// <summary>
    /// These eight booleans hold bits 0 through 7 of the style word at offset 16.
    /// </summary>
    private bool m_bFixed;
    private bool m_bGrouped;
    private bool m_bPrinted;
    private bool m_bEnabled;
    private bool m_bDefault;
    private bool m_bSizable;
    private bool m_bMovable;
    private bool m_bChecked;
    private short m_sDescriptionLength;
    private short m_sFormulaLength;
    private short m_sTargetLength;
    /// <summary>
    /// The strings stay null until they are set or read; ReadFields reads each one only when its
    /// length is positive and the record is longer than the header.
    /// </summary>
    private string m_strCaption;
    private string m_strLabel;
    private string m_strComment;
    private string m_strDescription;
    private string m_strFormula;
    private string m_strTarget;
    #endregion

    #region Constructors
    public ViewExtendedInfoRecord()
    {
    }

    public ViewExtendedInfoRecord(Stream iStream, out int iRead)
        : base(iStream, out iRead)
    {
    }

    public ViewExtendedInfoRecord(int recordLength)
        : base(recordLength)
    {
    }
    #endregion

    #region Properties
    public ushort GetFlags()
    {
        return m_usFlags;
    }

    public void SetFlags(ushort value)
    {
        m_usFlags = value;
    }

    /// <summary>
    /// The length getters have no setters, so a length changes only through its matching string
    /// setter or through ReadFields.
    /// </summary>
    public short GetCaptionLength()
    {
        return m_sCaptionLength;
    }

    public short GetLabelLength()
    {
        return m_sLabelLength;
    }

    public short GetCommentLength()
    {
        return m_sCommentLength;
    }

    public ushort GetWidth()
    {
        return m_usWidth;
    }

    public void SetWidth(ushort value)
    {
        m_usWidth = value;
    }

    public ushort GetHeight()
    {
        return m_usHeight;
    }

    public void SetHeight(ushort value)
    {
        m_usHeight = value;
    }

    public ushort GetTop()
    {
        return m_usTop;
    }

    public void SetTop(ushort value)
    {
        m_usTop = value;
    }

    public ushort GetOptions()
    {
        return m_usOptions;
    }

    public bool GetIsHidden()
    {
        return m_bHidden;
    }

    public void SetIsHidden(bool value)
    {
        m_bHidden = value;
    }

    public bool GetIsLocked()
    {
        return m_bLocked;
    }

    public void SetIsLocked(bool value)
    {
        m_bLocked = value;
    }

    public bool GetIsSelected()
    {
        return m_bSelected;
    }

    public void SetIsSelected(bool value)
    {
        m_bSelected = value;
    }

    /// <summary>
    /// Mask 30 (binary 11110) covers bits 1 through 4, and the shift drops bit 0, giving a code
    /// from 0 to 15; for example, an options word of 0x000B yields 0x000A, which shifts to 5.
    /// </summary>
    public ushort GetOptionsCode()
    {
        return (ushort)(BiffRecordRaw.GetUInt16BitsByMask(m_usOptions, (ushort)30) >> 1);
    }

    public void SetOptionsCode(ushort value)
    {
        // The code is shifted left one bit to line it up under mask 30, so a code above 15 loses
        // its upper bits.
        BiffRecordRaw.SetUInt16BitsByMask(ref m_usOptions, (ushort)30, (ushort)(value << 1));
    }

    public ushort GetStyle()
    {
        return m_usStyle;
    }

    /// <summary>
    /// WriteFields replaces bits 0 through 7 of this value with the eight boolean flags, so only
    /// the upper byte set here is kept as given.
    /// </summary>
    public void SetStyle(ushort value)
    {
        m_usStyle = value;
    }

    public bool GetIsFixed()
    {
        return m_bFixed;
    }

    public void SetIsFixed(bool value)
    {
        m_bFixed = value;
    }

    public bool GetIsGrouped()
    {
        return m_bGrouped;
    }

    public void SetIsGrouped(bool value)
    {
        m_bGrouped = value;
    }

    public bool GetIsPrinted()
    {
        return m_bPrinted;
    }

    public void SetIsPrinted(bool value)
    {
        m_bPrinted = value;
    }

    public bool GetIsEnabled()
    {
        return m_bEnabled;
    }

    public void SetIsEnabled(bool value)
    {
        m_bEnabled = value;
    }

    public bool GetIsDefault()
    {
        return m_bDefault;
    }

    public void SetIsDefault(bool value)
    {
        m_bDefault = value;
    }

    public bool GetIsSizable()
    {
        return m_bSizable;
    }

    public void SetIsSizable(bool value)
    {
        m_bSizable = value;
    }

    public bool GetIsMovable()
    {
        return m_bMovable;
    }

    public void SetIsMovable(bool value)
    {
        m_bMovable = value;
    }

    public bool GetIsChecked()
    {
        return m_bChecked;
    }

    public void SetIsChecked(bool value)
    {
        m_bChecked = value;
    }

    public short GetDescriptionLength()
    {
        return m_sDescriptionLength;
    }

    public short GetFormulaLength()
    {
        return m_sFormulaLength;
    }

    public short GetTargetLength()
    {
        return m_sTargetLength;
    }

    public string GetCaption()
    {
        return m_strCaption;
    }

    public void SetCaption(string value)
    {
        if (value == null)
            throw new ArgumentNullException(ParserResourceStrings.GetResourceString(15));

        m_strCaption = value;
        // The length is the character count cast to short, so a string longer than 32767
        // characters wraps to a negative length and WriteFields then skips it.
        m_sCaptionLength = (short)value.Length;
    }

    public string GetLabel()
    {
        return m_strLabel;
    }

    public void SetLabel(string value)
    {
        if (value == null)
            throw new ArgumentNullException(ParserResourceStrings.GetResourceString(1));

        m_strLabel = value;
        m_sLabelLength = (short)value.Length;
    }

    public string GetComment()
    {
        return m_strComment;
    }

    public void SetComment(string value)
    {
        if (value == null)
            throw new ArgumentNullException(ParserResourceStrings.GetResourceString(19));

        m_strComment = value;
        m_sCommentLength = (short)value.Length;
    }

    public string GetDescription()
    {
        return m_strDescription;
    }

    public void SetDescription(string value)
    {
        if (value == null)
            throw new ArgumentNullException(ParserResourceStrings.GetResourceString(16));

        m_strDescription = value;
        m_sDescriptionLength = (short)value.Length;
    }

    public string GetFormula()
    {
        return m_strFormula;
    }

    public void SetFormula(string value)
    {
        if (value == null)
            throw new ArgumentNullException(ParserResourceStrings.GetResourceString(3));

        m_strFormula = value;
        m_sFormulaLength = (short)value.Length;
    }

    public string GetTarget()
    {
        return m_strTarget;
    }

    public void SetTarget(string value)
    {
        if (value == null)
            throw new ArgumentNullException(ParserResourceStrings.GetResourceString(9));

        m_strTarget = value;
        m_sTargetLength = (short)value.Length;
    }
    #endregion

    #region ISerializable interface implementation
    public override void ReadFields()
    {
        m_usFlags = GetUInt16(0);
        m_sCaptionLength = GetInt16(2);
        m_sLabelLength = GetInt16(4);
        m_sCommentLength = GetInt16(6);
        m_usWidth = GetUInt16(8);
        m_usHeight = GetUInt16(10);
        m_usTop = GetUInt16(12);
        m_usOptions = GetUInt16(14);
        m_bHidden = GetBit(14, 0);
        m_bLocked = GetBit(14, 5);
        m_bSelected = GetBit(14, 6);
        m_usStyle = GetUInt16(16);
        m_bFixed = GetBit(16, 0);
        m_bGrouped = GetBit(16, 1);
        m_bPrinted = GetBit(16, 2);
        m_bEnabled = GetBit(16, 3);
        m_bDefault = GetBit(16, 4);
        m_bSizable = GetBit(16, 5);
        m_bMovable = GetBit(16, 6);
        m_bChecked = GetBit(16, 7);
        m_sDescriptionLength = GetInt16(18);
        m_sFormulaLength = GetInt16(20);
        m_sTargetLength = GetInt16(22);

        // A record no longer than the header carries no strings, so the string fields keep their
        // previous values (null on a fresh record).
        if (m_iLength <= 24)
            return;

        // The strings follow the header back to back, and GetString moves offset past each one, so
        // this order has to match WriteFields.
        int offset = 24;
        // A zero or negative length means the string is absent and takes up no bytes.
        if (m_sCaptionLength > 0)
            m_strCaption = GetString(ref offset, m_sCaptionLength);
        if (m_sLabelLength > 0)
            m_strLabel = GetString(ref offset, m_sLabelLength);
        if (m_sCommentLength > 0)
            m_strComment = GetString(ref offset, m_sCommentLength);
        if (m_sDescriptionLength > 0)
            m_strDescription = GetString(ref offset, m_sDescriptionLength);
        if (m_sFormulaLength > 0)
            m_strFormula = GetString(ref offset, m_sFormulaLength);
        if (m_sTargetLength > 0)
            m_strTarget = GetString(ref offset, m_sTargetLength);
    }

    public override void WriteFields(ExcelVersion version)
    {
        // A fresh record gets a buffer just large enough for the header; AutoGrowData, turned on
        // below, lets the strings extend it.
        if (m_data == null)
            m_data = new byte[24];

        SetUInt16(0, m_usFlags);
        SetInt16(2, m_sCaptionLength);
        SetInt16(4, m_sLabelLength);
        SetInt16(6, m_sCommentLength);
        SetUInt16(8, m_usWidth);
        SetUInt16(10, m_usHeight);
        SetUInt16(12, m_usTop);
        // The whole word is written first and the booleans afterwards, so the booleans decide bits
        // 0, 5 and 6 even when the stored word disagrees.
        SetUInt16(14, m_usOptions);
        SetBit(14, m_bHidden, 0);
        SetBit(14, m_bLocked, 5);
        SetBit(14, m_bSelected, 6);
        SetUInt16(16, m_usStyle);
        SetBit(16, m_bFixed, 0);
        SetBit(16, m_bGrouped, 1);
        SetBit(16, m_bPrinted, 2);
        SetBit(16, m_bEnabled, 3);
        SetBit(16, m_bDefault, 4);
        SetBit(16, m_bSizable, 5);
        SetBit(16, m_bMovable, 6);
        SetBit(16, m_bChecked, 7);
        SetInt16(18, m_sDescriptionLength);
        SetInt16(20, m_sFormulaLength);
        SetInt16(22, m_sTargetLength);

        // The length restarts at the header size, and each SetString adds the byte count it wrote,
        // so the final value is the header plus all string bytes.
        m_iLength = 24;
        AutoGrowData = true;

        // This uses the same order and the same positive-length test as ReadFields, so a written
        // record reads back the same set of strings.
        if (m_sCaptionLength > 0)
            m_iLength += SetString(m_iLength, m_strCaption);
        if (m_sLabelLength > 0)
            m_iLength += SetString(m_iLength, m_strLabel);
        if (m_sCommentLength > 0)
            m_iLength += SetString(m_iLength, m_strComment);
        if (m_sDescriptionLength > 0)
            m_iLength += SetString(m_iLength, m_strDescription);
        if (m_sFormulaLength > 0)
            m_iLength += SetString(m_iLength, m_strFormula);
        if (m_sTargetLength > 0)
            m_iLength += SetString(m_iLength, m_strTarget);
    }
    #endregion
}
