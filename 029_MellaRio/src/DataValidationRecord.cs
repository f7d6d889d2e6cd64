/*
 * Holds one spreadsheet data-validation rule: the option bits, four message strings, two formula
 * token arrays and the list of cell ranges it covers. ParseRecord turns the raw record bytes into
 * these fields, and WriteRecordBytes lays them out again in the same order. The option word
 * m_uiOptions is shared state: the enum properties read and write bit groups inside it, while five
 * flags are kept as separate booleans that are merged back into that word on write. GetStoreSize17
 * must report exactly the byte count WriteRecordBytes fills, and m_usAddressCount must track
 * m_addressList.
 */
using System;
using System.Collections.Generic;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet.Collections;

[CLSCompliant(false)]
[RecordTypeAttribute(TBIFFRecord.DV)]
internal partial class DataValidationRecord : RawDataRecord, ICloneable
{
    /// <summary>
    /// Returns the option word as parsed or as changed by the enum setters; the five boolean flags
    /// are not folded into it until WriteRecordBytes runs.
    /// </summary>
    public uint RawFlags
    {
        get
        {
            return m_uiOptions;
        }
    }
    public bool ImeMode
    {
        get
        {
            return m_bImeMode;
        }
        set
        {
            m_bImeMode = value;
        }
    }
    public bool AllowBlank
    {
        get
        {
            return m_bAllowBlank;
        }
        set
        {
            m_bAllowBlank = value;
        }
    }
    public bool SuppressDropdown
    {
        get
        {
            return m_bSuppressDropdown;
        }
        set
        {
            m_bSuppressDropdown = value;
        }
    }
    public bool ShowInputMessage
    {
        get
        {
            return m_bShowInputMessage;
        }
        set
        {
            m_bShowInputMessage = value;
        }
    }
    public bool ShowErrorMessage
    {
        get
        {
            return m_bShowErrorMessage;
        }
        set
        {
            m_bShowErrorMessage = value;
        }
    }
    public CellDataType DataType
    {
        get
        {
            // Mask 15 keeps bits 0 to 3 of the option word, so no shift is needed.
            return (CellDataType)BiffRecordRaw.GetUInt32BitsByMask(m_uiOptions, 15u);
        }
        set
        {
            BiffRecordRaw.SetUInt32BitsByMask(ref m_uiOptions, 15u, (uint)value);
        }
    }
    public AlertStyleType ErrorStyle
    {
        get
        {
            // Mask 112 (0x70) keeps bits 4 to 6; shifting right by 4 gives values 0 to 7.
            return (AlertStyleType)(BiffRecordRaw.GetUInt32BitsByMask(m_uiOptions, 112u) >> 4);
        }
        set
        {
            // Shifting left by 4 places the value in bits 4 to 6; for example 2 becomes 0x20,
            // inside mask 0x70.
            BiffRecordRaw.SetUInt32BitsByMask(ref m_uiOptions, 112u, (uint)value << 4);
        }
    }
    public ValidationComparisonOperator Operator
    {
        get
        {
            // Mask 15728640 (0xF00000) keeps bits 20 to 23, so shifting right by 20 gives values 0
            // to 15.
            return (ValidationComparisonOperator)(BiffRecordRaw.GetUInt32BitsByMask(m_uiOptions, 15728640u) >> 20);
        }
        set
        {
            BiffRecordRaw.SetUInt32BitsByMask(ref m_uiOptions, 15728640u, (uint)value << 20);
        }
    }
    public string PromptTitle
    {
        get
        {
            return m_strPromptTitle;
        }
        set
        {
            m_strPromptTitle = value;
        }
    }
    public string ErrorTitle
    {
        get
        {
            return m_strErrorTitle;
        }
        set
        {
            m_strErrorTitle = value;
        }
    }
    public string Prompt
    {
        get
        {
            return m_strPrompt;
        }
        set
        {
            m_strPrompt = value;
        }
    }
    public string ErrorMessage
    {
        get
        {
            return m_strErrorMessage;
        }
        set
        {
            m_strErrorMessage = value;
        }
    }
    public Ptg[] Formula1
    {
        get
        {
            return m_formula1;
        }
        set
        {
            m_formula1 = value;
        }
    }
    public Ptg[] Formula2
    {
        get
        {
            return m_formula2;
        }
        set
        {
            m_formula2 = value;
        }
    }
    public ushort AddressCount
    {
        get
        {
            return m_usAddressCount;
        }
    }
    /// <summary>
    /// The getter hands out a new array from List.ToArray, so changing it does not change the
    /// record; use the setter or AddAddress to change the ranges.
    /// </summary>
    public TAddr[] Addresses
    {
        get
        {
            return m_addressList.ToArray();
        }
        set
        {
            // A null value leaves the list empty and the count at zero.
            m_addressList.Clear();
            if (value != null)
            {
                m_addressList.AddRange(value);
            }
            // Keeps the stored count equal to the list size, because WriteRecordBytes and
            // GetStoreSize17 use the count, not the list.
            m_usAddressCount = (ushort)m_addressList.Count;
        }
    }
    public override int GetFixedSize()
    {
        return 12;
    }
    public DataValidationRecord()
    {
        // New records allow blanks and show both messages; the four strings start empty, not null,
        // so GetHashCode6 can hash them.
        m_bAllowBlank = true;
        m_bShowInputMessage = true;
        m_bShowErrorMessage = true;
        m_strPromptTitle = string.Empty;
        m_strErrorTitle = string.Empty;
        m_strPrompt = string.Empty;
        m_strErrorMessage = string.Empty;
        m_addressList = new List<TAddr>();
    }
    public DataValidationRecord(int size) : base(size)
    {
        m_bAllowBlank = true;
        m_bShowInputMessage = true;
        m_bShowErrorMessage = true;
        m_strPromptTitle = string.Empty;
        m_strErrorTitle = string.Empty;
        m_strPrompt = string.Empty;
        m_strErrorMessage = string.Empty;
        m_addressList = new List<TAddr>();
    }
    public override void ParseRecord()
    {
        // Reads the whole option word first; the five flags are then taken from single bits of its
        // first three bytes.
        m_uiOptions = ReadUInt32(0);
        m_bImeMode = ReadBit(0, 7);
        m_bAllowBlank = ReadBit(1, 0);
        m_bSuppressDropdown = ReadBit(1, 1);
        m_bShowInputMessage = ReadBit(2, 2);
        m_bShowErrorMessage = ReadBit(2, 3);
        int offset = 4;
        // Each string read moves offset past itself and returns a flag that is kept so
        // WriteRecordBytes can write the string the same way.
        PromptTitle = NormalizeReadString(ReadUInt16LengthStringWithFlag(ref offset, out m_bPromptTitleFlag));
        ErrorTitle = NormalizeReadString(ReadUInt16LengthStringWithFlag(ref offset, out m_bErrorTitleFlag));
        Prompt = NormalizeReadString(ReadUInt16LengthStringWithFlag(ref offset, out m_bPromptFlag));
        ErrorMessage = NormalizeReadString(ReadUInt16LengthStringWithFlag(ref offset, out m_bErrorMessageFlag));
        // Only the low two bytes give the formula size; offset moves 4 to skip the two bytes after
        // it as well.
        ushort formula1Size = ReadUInt16(offset);
        offset += 4;
        byte[] formula1Bytes = ReadBytes(offset, formula1Size);
        offset += (int)formula1Size;
        ushort formula2Size = ReadUInt16(offset);
        offset += 4;
        byte[] formula2Bytes = ReadBytes(offset, formula2Size);
        offset += (int)formula2Size;
        ByteArrayDataProvider provider = new ByteArrayDataProvider(formula1Bytes);
        // Both formulas are decoded with the 97 to 2003 token format, whatever version the record
        // will later be written in.
        m_formula1 = MellaRio.Core.Spreadsheet.FormulaUtil.ReadTokens(provider, formula1Size, ExcelVersion.Version97to2003);
        provider.SetBuffer(formula2Bytes);
        m_formula2 = MellaRio.Core.Spreadsheet.FormulaUtil.ReadTokens(provider, formula2Size, ExcelVersion.Version97to2003);
        m_usAddressCount = ReadUInt16(offset);
        offset += 2;
        m_addressList.Clear();
        // Each range is a fixed 8 bytes, so 3 ranges take 24 bytes.
        for (int i = 0; i < m_usAddressCount; i++)
        {
            m_addressList.Add(ReadAddress(offset));
            offset += 8;
        }
        // A record whose fields do not end exactly at its stated length is rejected rather than
        // partly loaded.
        if (offset != m_iLength)
        {
            throw new TableLoadException();
        }
    }
    public override void WriteRecordBytes(ExcelVersion version)
    {
        // The buffer is sized before any write, so GetStoreSize must agree byte for byte with the
        // steps below.
        m_iLength = GetStoreSize(version);
        Data = new byte[m_iLength];
        WriteUInt32(0, m_uiOptions);
        // These writes come after the option word and overwrite its flag bits, so the boolean
        // properties win over any flag bits left in m_uiOptions.
        WriteBit(0, m_bImeMode, 7);
        WriteBit(1, m_bAllowBlank, 0);
        WriteBit(1, m_bSuppressDropdown, 1);
        WriteBit(2, m_bShowInputMessage, 2);
        WriteBit(2, m_bShowErrorMessage, 3);
        int offset = 4;
        // Empty or null strings are swapped by PrepareStringForWrite before writing, the same swap
        // GetStoreSize17 uses when counting bytes.
        WriteUInt16LengthStringWithFlag(ref offset, PrepareStringForWrite(m_strPromptTitle), m_bPromptTitleFlag);
        WriteUInt16LengthStringWithFlag(ref offset, PrepareStringForWrite(m_strErrorTitle), m_bErrorTitleFlag);
        WriteUInt16LengthStringWithFlag(ref offset, PrepareStringForWrite(m_strPrompt), m_bPromptFlag);
        WriteUInt16LengthStringWithFlag(ref offset, PrepareStringForWrite(m_strErrorMessage), m_bErrorMessageFlag);
        byte[] array = MellaRio.Core.Spreadsheet.FormulaUtil.ToBytes(m_formula1, version);
        // A null token array writes a size of zero and no token bytes.
        ushort formulaSize = (ushort)(array != null ? array.Length : 0);
        WriteUInt16(offset, formulaSize);
        offset += 2;
        // The two bytes after each formula size are written as zero; ParseRecord skips them.
        WriteUInt16(offset, (ushort)0);
        offset += 2;
        if (formulaSize > 0)
        {
            WriteBytes(offset, array, 0, formulaSize);
            offset += formulaSize;
        }
        array = MellaRio.Core.Spreadsheet.FormulaUtil.ToBytes(m_formula2, version);
        formulaSize = (ushort)(array != null ? array.Length : 0);
        WriteUInt16(offset, formulaSize);
        offset += 2;
        WriteUInt16(offset, (ushort)0);
        offset += 2;
        if (formulaSize > 0)
        {
            WriteBytes(offset, array, 0, formulaSize);
            offset += formulaSize;
        }
        WriteUInt16(offset, m_usAddressCount);
        offset += 2;
        for (int i = 0; i < m_usAddressCount; i++)
        {
            WriteAddress(offset, m_addressList[i]);
            offset += 8;
        }
    }
    /// <summary>
    /// Raises the count by one; the ushort count wraps if more than 65535 ranges are added.
    /// </summary>
    public void AddAddress(TAddr address)
    {
        m_addressList.Add(address);
        m_usAddressCount++;
    }
    public void AddAddresses(TAddr[] addresses)
    {
        m_addressList.AddRange(addresses);
        m_usAddressCount = (ushort)m_addressList.Count;
    }
    public void AddAddresses(ICollection<TAddr> addresses)
    {
        m_addressList.AddRange(addresses);
        m_usAddressCount = (ushort)m_addressList.Count;
    }
    /// <summary>
    /// Adds each token's size for the given version, plus the extra bytes of attribute tokens when
    /// includeExtraSize is true; a null array counts as 0.
    /// </summary>
    public static int GetFormulasSize(Ptg[] tokens, ExcelVersion version, bool includeExtraSize)
    {
        if (tokens == null)
        {
            return 0;
        }
        int count = tokens.Length;
        int size = 0;
        int i = 0;
        while (i < count)
        {
            Ptg token = tokens[i];
            size += token.GetSize(version);
            if (includeExtraSize)
            {
                AttributeToken attribute = token as AttributeToken;
                if (attribute != null)
                {
                    size += attribute.GetAdditionalSize();
                }
            }
            i++;
        }
        return size;
    }
    public override int GetStoreSize17(ExcelVersion version)
    {
        // The 14 fixed bytes are the 4-byte option word, two 4-byte formula headers and the 2-byte
        // range count; then come the four strings, the two formulas and 8 bytes per range.
        return 14 + Get16BitStringSize(PrepareStringForWrite(m_strPromptTitle), m_bPromptTitleFlag) + Get16BitStringSize(PrepareStringForWrite(m_strErrorTitle), m_bErrorTitleFlag) + Get16BitStringSize(PrepareStringForWrite(m_strPrompt), m_bPromptFlag) + Get16BitStringSize(PrepareStringForWrite(m_strErrorMessage), m_bErrorMessageFlag) + GetFormulasSize(m_formula1, version, true) + GetFormulasSize(m_formula2, version, true) + m_usAddressCount * 8;
    }
    /// <summary>
    /// Swaps a null or empty string for the value from RecordTableEnumerator.b before sizing or
    /// writing.
    /// </summary>
    private string PrepareStringForWrite(string value)
    {
        if (value == null || value.Length == 0)
        {
            value = RecordTableEnumerator.b("", 4);
        }
        return value;
    }
    /// <summary>
    /// Undoes the write-side swap when a read string matches the value from
    /// RecordTableEnumerator.b, giving an empty string.
    /// </summary>
    private string NormalizeReadString(string value)
    {
        if (value == RecordTableEnumerator.b("", 16))
        {
            value = string.Empty;
        }
        return value;
    }
    public object Clone()
    {
        // After the base copy, the formula arrays are cloned through ArrayCloner and the clone
        // gets its own range list, so adding ranges to one record does not change the other.
        DataValidationRecord obj = (DataValidationRecord)base.Clone();
        obj.m_formula1 = ArrayCloner.ClonePtgArray(m_formula1);
        obj.m_formula2 = ArrayCloner.ClonePtgArray(m_formula2);
        int count = m_addressList.Count;
        obj.m_addressList = new List<TAddr>(count);
        for (int i = 0; i < count; i++)
        {
            obj.m_addressList.Add(m_addressList[i]);
        }
        return obj;
    }
    /// <summary>
    /// Compares the flags, the three bit fields, the four strings and both formulas; the range list
    /// is not compared.
    /// </summary>
    public override bool Equals(object obj)
    {
        if (!(obj is DataValidationRecord other))
        {
            return false;
        }
        if (other.ImeMode != ImeMode)
        {
            return false;
        }
        if (other.AllowBlank != AllowBlank)
        {
            return false;
        }
        if (other.SuppressDropdown != SuppressDropdown)
        {
            return false;
        }
        if (other.ShowInputMessage != ShowInputMessage)
        {
            return false;
        }
        if (other.ShowErrorMessage != ShowErrorMessage)
        {
            return false;
        }
        if (other.DataType != DataType)
        {
            return false;
        }
        if (other.ErrorStyle != ErrorStyle)
        {
            return false;
        }
        if (other.Operator != Operator)
        {
            return false;
        }
        if (other.PromptTitle != PromptTitle)
        {
            return false;
        }
        if (other.ErrorTitle != ErrorTitle)
        {
            return false;
        }
        if (other.Prompt != Prompt)
        {
            return false;
        }
        if (other.ErrorMessage != ErrorMessage)
        {
            return false;
        }
        if (!Ptg.CompareArrays(other.Formula1, Formula1))
        {
            return false;
        }
        return Ptg.CompareArrays(other.Formula2, Formula2);
    }
    /// <summary>
    /// Only the lengths of the formula arrays go into the hash, so equal formulas always hash
    /// alike; ranges add the sum of their hashes.
    /// </summary>
    public override int GetHashCode6()
    {
        int length = 0;
        if (m_formula1 != null)
        {
            length = m_formula1.Length;
        }
        int formula1Length = length;
        length = 0;
        if (m_formula2 != null)
        {
            length = m_formula2.Length;
        }
        int formula2Length = length;
        int addressHash = 0;
        int index = 0;
        while (index < Addresses.Length)
        {
            addressHash += Addresses.GetValue(index).GetHashCode();
            index++;
        }
        int hashCode = ImeMode.GetHashCode();
        int hashCode2 = AllowBlank.GetHashCode();
        int hashCode3 = SuppressDropdown.GetHashCode();
        int hashCode4 = ShowInputMessage.GetHashCode();
        int hashCode5 = ShowErrorMessage.GetHashCode();
        int hashCode6 = DataType.GetHashCode();
        int hashCode7 = ErrorStyle.GetHashCode();
        int hashCode8 = Operator.GetHashCode();
        int hashCode9 = PromptTitle.GetHashCode();
        int hashCode10 = ErrorTitle.GetHashCode();
        int hashCode11 = Prompt.GetHashCode();
        int hashCode12 = ErrorMessage.GetHashCode();
        int hashCode13 = formula1Length.GetHashCode();
        int hashCode14 = formula2Length.GetHashCode();
        ushort addressCount = AddressCount;
        return hashCode ^ hashCode2 ^ hashCode3 ^ hashCode4 ^ hashCode5 ^ hashCode6 ^ hashCode7 ^ hashCode8 ^ hashCode9 ^ hashCode10 ^ hashCode11 ^ hashCode12 ^ hashCode13 ^ hashCode14 ^ addressCount.GetHashCode() ^ addressHash.GetHashCode();
    }
}
