/*
 * Represents one spreadsheet data-validation record: it decodes the raw record bytes into flags,
 * four message strings, two parsed formulas and a list of cell addresses, and encodes them back.
 * AfterDataLoaded and InfillInternalData walk the same layout in the same order: a 32-bit header,
 * the four strings, two length-prefixed formula blocks, then an address count followed by 8 bytes
 * per address. GetStoreSize must agree with what InfillInternalData writes, because the write
 * buffer is allocated from it before anything is written. The address list and m_wAddressCount are
 * kept in step by every mutator that is shown.
 */
using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;

[RecordType(TBIFFRecord.DV)]
[CLSCompliant(false)]
//this record stores the meta information of cell data validation
internal partial class DataValidationRecord : RawDataRecord, ICloneable
{
    #region BaseProperties
    /// <summary>
    /// Returns the raw header exactly as stored; the boolean properties live in their own fields,
    /// so changing them does not change this value until InfillInternalData merges them into the
    /// written bytes.
    /// </summary>
    public uint Flags
    {
        get { return m_header; }
    }

    /// <summary>
    /// Each boolean option is held in its own field, set from individual header bits on load and
    /// written back over those bits on save.
    /// </summary>
    public bool IgnoreBlanks
    {
        get { return m_bIgnoreBlanks; }
        set { m_bIgnoreBlanks = value; }
    }

    public bool InCellDropdown
    {
        get { return m_bInCellDropdown; }
        set { m_bInCellDropdown = value; }
    }

    public bool ShowInputMessage
    {
        get { return m_bShowInputMessage; }
        set { m_bShowInputMessage = value; }
    }

    public bool ShowErrorMessage
    {
        get { return m_bShowErrorMessage; }
        set { m_bShowErrorMessage = value; }
    }

    public bool AllowMultiSelect
    {
        get { return m_bAllowMultiSelect; }
        set { m_bAllowMultiSelect = value; }
    }

    /// <summary>
    /// Occupies the low four bits of the header; for a header of 0x00300021 this yields 1.
    /// </summary>
    public CellDataType DataType
    {
        get
        {
            return (CellDataType)BiffRecordRaw.GetBits(m_header, 0xfu);
        }
        set
        {
            BiffRecordRaw.SetBits(ref m_header, 0xfu, (uint)value);
        }
    }

    /// <summary>
    /// Occupies bits 4 to 6, so the value is shifted by 4; for a header of 0x00300021, masking
    /// gives 0x20, and shifting gives 2.
    /// </summary>
    public AlertStyleType AlertStyle
    {
        get
        {
            return (AlertStyleType)(BiffRecordRaw.GetBits(m_header, 0x70u) >> 4);
        }
        set
        {
            BiffRecordRaw.SetBits(ref m_header, 0x70u, (uint)value << 4);
        }
    }

    /// <summary>
    /// Occupies bits 20 to 23; for a header of 0x00300021, masking gives 0x300000, and shifting
    /// right by 20 gives 3.
    /// </summary>
    public ValidationComparisonOperator ComparisonOperator
    {
        get
        {
            return (ValidationComparisonOperator)(BiffRecordRaw.GetBits(m_header, 0xf00000u) >> 20);
        }
        set
        {
            BiffRecordRaw.SetBits(ref m_header, 0xf00000u, (uint)value << 20);
        }
    }

    public string PromptTitle
    {
        get { return m_strPromptTitle; }
        set { m_strPromptTitle = value; }
    }

    public string PromptText
    {
        get { return m_strPromptText; }
        set { m_strPromptText = value; }
    }

    public string ErrorTitle
    {
        get { return m_strErrorTitle; }
        set { m_strErrorTitle = value; }
    }

    public string ErrorText
    {
        get { return m_strErrorText; }
        set { m_strErrorText = value; }
    }
    #endregion

    #region PrimitiveTypes

    /// <summary>
    /// Gets or sets ParsedExpression for first area in data validation
    /// </summary>
    public Ptg[] Formula1
    {
        get { return m_arrFormula1; }
        set { m_arrFormula1 = value; }
    }

    /// <summary>
    /// Gets or sets ParsedExpression for second area in data validation
    /// </summary>
    public Ptg[] Formula2
    {
        get { return m_arrFormula2; }
        set { m_arrFormula2 = value; }
    }

    public ushort AddressCount
    {
        get { return m_wAddressCount; }
    }

    /// <summary>
    /// Returns a new array on each call, so changing the result does not alter the record; use
    /// SetAddresses or the Add methods instead.
    /// </summary>
    public TAddr[] Addresses
    {
        get { return m_arrAddresses.ToArray(); }
    }

    /// <summary>
    /// Replaces the whole list; a null argument leaves it empty with a count of zero.
    /// </summary>
    public void SetAddresses(TAddr[] value)
    {
        m_arrAddresses.Clear();
        if (value != null)
        {
            m_arrAddresses.AddRange(value);
        }
        m_wAddressCount = (ushort)m_arrAddresses.Count;
    }

    #endregion

    public int GetFixedSize()
    {
        return 12;
    }

    #region Constructors
    /// <summary>
    /// A new record starts with a zero header, the dropdown, error message and multi-select options
    /// on, and empty strings, so it can be sized and written without loading data first.
    /// </summary>
    public DataValidationRecord()
    {
        m_bInCellDropdown = true;
        m_bShowErrorMessage = true;
        m_bAllowMultiSelect = true;

        m_strPromptTitle = String.Empty;
        m_strPromptText = String.Empty;
        m_strErrorTitle = String.Empty;
        m_strErrorText = String.Empty;

        m_arrAddresses = new List<TAddr>();
    }

    /// <summary>
    /// Applies the same defaults as the parameterless constructor and also passes the size to the
    /// base record.
    /// </summary>
    public DataValidationRecord(int iSize)
        : base(iSize)
    {
        m_bInCellDropdown = true;
        m_bShowErrorMessage = true;
        m_bAllowMultiSelect = true;

        m_strPromptTitle = String.Empty;
        m_strPromptText = String.Empty;
        m_strErrorTitle = String.Empty;
        m_strErrorText = String.Empty;

        m_arrAddresses = new List<TAddr>();
    }
    #endregion

    #region Impliment BiffRecordRaw
    /// <summary>
    /// Decodes the loaded bytes field by field, advancing a running offset, and throws
    /// RecordFormatException if the fields do not end exactly at the record length.
    /// </summary>
    public override void AfterDataLoaded()
    {
        m_header = ReadUInt32(0); 				//0

        //////////////////////////////////////////////////
        m_bIgnoreBlanks = ReadBit(0, 7);
        // The bit positions are relative to a byte of the header, so byte 1 bit 0 is header bit 8,
        // and byte 2 bit 2 is header bit 18.
        m_bInCellDropdown = ReadBit(1, 0);
        m_bShowInputMessage = ReadBit(1, 1);
        m_bShowErrorMessage = ReadBit(2, 2);
        m_bAllowMultiSelect = ReadBit(2, 3);
        ////////////////////////////////////////////////////

        int iOffset = 4;

        // The strings must be read in this fixed order, each receiving the running offset by
        // reference and storing its character count for later writing and sizing.
        PromptTitle = this.ParseString(this.__n5feceb66ffc86f38d952786c(ref iOffset, out m_iCchPromptTitle));
        PromptText = this.ParseString(this.__n5feceb66ffc86f38d952786c(ref iOffset, out m_iCchPromptText));
        ErrorTitle = this.ParseString(this.__n5feceb66ffc86f38d952786c(ref iOffset, out m_iCchErrorTitle));
        ErrorText = this.ParseString(this.__n5feceb66ffc86f38d952786c(ref iOffset, out m_iCchErrorText));

        //Formulas
        ushort uiLength1 = ReadUInt16(iOffset);
        // Skips four bytes: the two-byte length just read and two more bytes, which
        // InfillInternalData writes as zero.
        iOffset += 4;
        byte[] arrFormula1Data = ReadBytes(iOffset, uiLength1);
        iOffset += uiLength1;

        ushort uiLength2 = ReadUInt16(iOffset);
        iOffset += 4;
        byte[] arrFormula2Data = ReadBytes(iOffset, uiLength2);
        iOffset += uiLength2;

        // One provider is reused for both formulas by swapping its buffer, and both are parsed as
        // the 97-2003 format whatever version is later written.
        ByteArrayDataProvider provider = new ByteArrayDataProvider(arrFormula1Data);
        m_arrFormula1 = FormulaUtil.baxs(provider, uiLength1, ExcelVersion.Version97to2003);
        provider.SetBuffer(arrFormula2Data);
        m_arrFormula2 = FormulaUtil.baxs(provider, uiLength2, ExcelVersion.Version97to2003);

        //Addresses
        m_wAddressCount = ReadUInt16(iOffset);
        iOffset += 2;

        m_arrAddresses.Clear();
        // Each address takes 8 bytes, so a count of 3 consumes 24 bytes after the count field.
        for (int i = 0; i < m_wAddressCount; i++)
        {
            m_arrAddresses.Add(ReadAddress(iOffset));
            iOffset += 8;
        }

        if (iOffset != m_iLength)
        {
            throw new RecordFormatException();
        }
    }

    /// <summary>
    /// Allocates the buffer from GetStoreSize and then writes the same layout AfterDataLoaded
    /// reads.
    /// </summary>
    public override void InfillInternalData(ExcelVersion version)
    {
        m_iLength = GetStoreSize(version);
        Data = new byte[m_iLength];

        WriteUInt32(0, m_header);
        // These bit writes follow the header write, so the boolean fields win over whatever those
        // bits held in m_header.
        WriteBit(0, m_bIgnoreBlanks, 7);
        WriteBit(1, m_bInCellDropdown, 0);
        WriteBit(1, m_bShowInputMessage, 1);
        WriteBit(2, m_bShowErrorMessage, 2);
        WriteBit(2, m_bAllowMultiSelect, 3);

        // The strings are written in the same order they are read, using the character counts kept
        // from loading.
        int iPosition = 4;
        __n6b86b273ff34fce19d6b804e(ref iPosition, GetString(m_strPromptTitle), m_iCchPromptTitle);
        __n6b86b273ff34fce19d6b804e(ref iPosition, GetString(m_strPromptText), m_iCchPromptText);
        __n6b86b273ff34fce19d6b804e(ref iPosition, GetString(m_strErrorTitle), m_iCchErrorTitle);
        __n6b86b273ff34fce19d6b804e(ref iPosition, GetString(m_strErrorText), m_iCchErrorText);

        byte[] arrTotal1FormulaData = FormulaUtil.baxs(m_arrFormula1, version);
        // A null encoding is written as a zero length with no formula bytes.
        ushort uiTotal1Size = (ushort)(arrTotal1FormulaData != null ? arrTotal1FormulaData.Length : 0);

        WriteUInt16(iPosition, uiTotal1Size);
        iPosition += 2;
        // A zero word follows each formula length; the reader skips it together with the length.
        WriteUInt16(iPosition, 0);
        iPosition += 2;

        if (uiTotal1Size > 0)
        {
            WriteBytes(iPosition, arrTotal1FormulaData, 0, uiTotal1Size);
            iPosition += uiTotal1Size;
        }

        byte[] arrTotal2FormulaData = FormulaUtil.baxs(m_arrFormula2, version);
        ushort uiTotal2Size = (ushort)(arrTotal2FormulaData != null ? arrTotal2FormulaData.Length : 0);

        WriteUInt16(iPosition, uiTotal2Size);
        iPosition += 2;
        WriteUInt16(iPosition, 0);
        iPosition += 2;

        if (uiTotal2Size > 0)
        {
            WriteBytes(iPosition, arrTotal2FormulaData, 0, uiTotal2Size);
            iPosition += uiTotal2Size;
        }

        // Only m_wAddressCount entries are written, so the counter must match the list.
        WriteUInt16(iPosition, m_wAddressCount);
        iPosition += 2;

        for (int i = 0; i < m_wAddressCount; i++)
        {
            WriteAddress(iPosition, m_arrAddresses[i]);
            iPosition += 8;
        }
    }

    #endregion

    /// <summary>
    /// Increments the counter instead of recounting, so it matches the list only if the two were
    /// already in step.
    /// </summary>
    public void AddAddress(TAddr addr)
    {
        m_arrAddresses.Add(addr);
        m_wAddressCount++;
    }

    /// <summary>
    /// AddRange throws ArgumentNullException for a null array, unlike SetAddresses.
    /// </summary>
    public void AddAddresses(TAddr[] arrAddresses)
    {
        m_arrAddresses.AddRange(arrAddresses);
        m_wAddressCount = (ushort)m_arrAddresses.Count;
    }

    public void AddAddressRange(ICollection<TAddr> addresses)
    {
        m_arrAddresses.AddRange(addresses);
        m_wAddressCount = (ushort)m_arrAddresses.Count;
    }

    /// <summary>
    /// Sums each token's size for the given version and, when requested, adds the extra data size
    /// of attribute tokens; null or empty arrays give 0.
    /// </summary>
    public static int GetPtgsSize(Ptg[] arrPtgs, ExcelVersion version, bool bAddAdditionalData)
    {
        if (arrPtgs == null)
        {
            return 0;
        }

        int iCount = arrPtgs.Length;
        if (iCount == 0)
        {
            return 0;
        }

        int iSize = 0;
        for (int i = 0; i < iCount; i++)
        {
            Ptg ptg = arrPtgs[i];
            iSize += ptg.GetSize(version);

            if (bAddAdditionalData)
            {
                AttributeToken complexPtg = ptg as AttributeToken;
                if (complexPtg != null)
                {
                    iSize += complexPtg.DataSize;
                }
            }
        }

        return iSize;
    }

    /// <summary>
    /// The constant 14 covers the 4-byte header, two 2-byte formula lengths, their two 2-byte zero
    /// words, and the 2-byte address count; for empty formulas and 2 addresses, that adds 16 bytes
    /// plus the four string sizes.
    /// </summary>
    public override int GetStoreSize(ExcelVersion version)
    {
        return 0x0E + Get16BitStringSize(GetString(m_strPromptTitle), m_iCchPromptTitle)
        + Get16BitStringSize(GetString(m_strPromptText), m_iCchPromptText)
        + Get16BitStringSize(GetString(m_strErrorTitle), m_iCchErrorTitle)
        + Get16BitStringSize(GetString(m_strErrorText), m_iCchErrorText)
        + GetPtgsSize(m_arrFormula1, version, true) + GetPtgsSize(m_arrFormula2, version, true)
        + m_wAddressCount * 8;
    }

    /// <summary>
    /// Substitutes the value from RecordTableEnumerator.b for null or empty strings, so sizing and
    /// writing never receive an empty string.
    /// </summary>
    private string GetString(string value)
    {
        if (value == null || value.Length == 0)
        {
            value = RecordTableEnumerator.b("", 12);
        }
        return value;
    }

    /// <summary>
    /// Maps the value from RecordTableEnumerator.b back to an empty string, so loaded records
    /// expose empty text through the properties.
    /// </summary>
    private string ParseString(string value)
    {
        if (value == RecordTableEnumerator.b("", 18))
        {
            value = string.Empty;
        }
        return value;
    }

    #region ICloneable
    /// <summary>
    /// Gives the copy its own formula arrays and its own address list, so adding addresses to
    /// either record does not affect the other.
    /// </summary>
    public object Clone()
    {
        DataValidationRecord valid = (DataValidationRecord)base.Clone();
        valid.m_arrFormula1 = ArrayCloner.ClonePtgArray(m_arrFormula1);
        valid.m_arrFormula2 = ArrayCloner.ClonePtgArray(m_arrFormula2);

        int iCount = m_arrAddresses.Count;
        valid.m_arrAddresses = new List<TAddr>(iCount);

        for (int i = 0; i < iCount; i++)
        {
            valid.m_arrAddresses.Add(m_arrAddresses[i]);
        }

        return valid;
    }
    #endregion

    /// <summary>
    /// Compares the options, header-derived values, the four strings and both formula arrays; the
    /// address list is not part of the comparison.
    /// </summary>
    public override bool Equals(object obj)
    {
        DataValidationRecord other = obj as DataValidationRecord;
        if (other == null)
            return false;
        bool result =
            other.IgnoreBlanks == IgnoreBlanks &&
            other.InCellDropdown == InCellDropdown &&
            other.ShowInputMessage == ShowInputMessage &&
            other.ShowErrorMessage == ShowErrorMessage &&
            other.AllowMultiSelect == AllowMultiSelect &&
            other.DataType == DataType &&
            other.AlertStyle == AlertStyle &&
            other.ComparisonOperator == ComparisonOperator &&
            other.PromptTitle == PromptTitle &&
            other.PromptText == PromptText &&
            other.ErrorTitle == ErrorTitle &&
            other.ErrorText == ErrorText &&
            Ptg.CompareArrays(other.Formula1, Formula1) &&
            Ptg.CompareArrays(other.Formula2, Formula2);
        return result;
    }

    /// <summary>
    /// Formulas contribute only their lengths, and addresses are summed, so their order does not
    /// change the hash.
    /// </summary>
    public override int GetHashCode()
    {
        int iFormula1Length = m_arrFormula1 != null ? m_arrFormula1.Length : 0;
        int iFormula2Length = m_arrFormula2 != null ? m_arrFormula2.Length : 0;

        int iAddressHash = 0;
        for (int i = 0; i < Addresses.Length; i++)
        {
            iAddressHash += Addresses[i].GetHashCode();
        }

        int hashCode = 0;
        hashCode = IgnoreBlanks.GetHashCode() ^
            InCellDropdown.GetHashCode() ^
            ShowInputMessage.GetHashCode() ^
            ShowErrorMessage.GetHashCode() ^
            AllowMultiSelect.GetHashCode() ^
            this.DataType.GetHashCode() ^
            this.AlertStyle.GetHashCode() ^
            this.ComparisonOperator.GetHashCode() ^
            PromptTitle.GetHashCode() ^
            PromptText.GetHashCode() ^
            ErrorTitle.GetHashCode() ^
            ErrorText.GetHashCode() ^
            iFormula1Length.GetHashCode() ^
            iFormula2Length.GetHashCode() ^
            this.AddressCount.GetHashCode() ^
            iAddressHash.GetHashCode();
        return hashCode;
    }


    #region Fields
    /// <summary>
    /// Holds the data type, alert style and comparison operator bits and any other bits read from
    /// the record.
    /// </summary>
    private uint m_header;

    private bool m_bIgnoreBlanks;
    private bool m_bInCellDropdown;
    private bool m_bShowInputMessage;
    private bool m_bShowErrorMessage;
    private bool m_bAllowMultiSelect;

    private string m_strPromptTitle;
    /// <summary>
    /// Each character count is set when loading and reused when sizing and writing; for a newly
    /// constructed record it stays zero.
    /// </summary>
    private int m_iCchPromptTitle;
    private string m_strPromptText;
    private int m_iCchPromptText;
    private string m_strErrorTitle;
    private int m_iCchErrorTitle;
    private string m_strErrorText;
    private int m_iCchErrorText;

    private Ptg[] m_arrFormula1;
    private Ptg[] m_arrFormula2;

    /// <summary>
    /// Must equal the list's count, because writing and sizing use this value rather than the list.
    /// </summary>
    private ushort m_wAddressCount;
    private List<TAddr> m_arrAddresses;
    #endregion
}
