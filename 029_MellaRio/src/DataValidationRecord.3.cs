/*
 * Holds one data-validation rule record and converts it to and from its binary layout. Parse reads
 * a 4-byte flag word, four strings, two length-prefixed formula token blocks and a list of 8-byte
 * cell ranges, in that order, then checks that the bytes used match the record length. Serialize
 * writes the same layout into a buffer sized by GetStoreSize, and GetSize adds up those same
 * parts. The range list zdn and its ushort count zdm are kept in step by every method that changes
 * the list, because Serialize loops on zdm.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core;
using MellaRio;
using MellaRio.Collections;

[CLSCompliant(false), RecordTypeAttribute(TBIFFRecord.DV)]
internal partial class DataValidationRecord : BiffRecordBase2, ICloneable
{
    public uint Flags
    {
        get { return zcy; }
    }
    public bool StringLookup
    {
        get { return zcz; }
        set { zcz = value; }
    }
    public bool AllowBlank
    {
        get { return zda; }
        set { zda = value; }
    }
    public bool ShowInputMessage
    {
        get { return zdb; }
        set { zdb = value; }
    }
    public bool ShowErrorMessage
    {
        get { return zdc; }
        set { zdc = value; }
    }
    public bool SuppressCombo
    {
        get { return zdd; }
        set { zdd = value; }
    }
    public CellDataType DataType
    {
        // The low four bits (mask 0x0F) hold the data type and need no shift.
        get { return (CellDataType)eqb(zcy, 15u); }
        set { eqb(ref zcy, 15u, (uint)value); }
    }
    public AlertStyleType AlertStyle
    {
        // Mask 0x70 covers bits 4–6, so shifting right by 4 gives a value from 0 to 7.
        get { return (AlertStyleType)(eqb(zcy, 112u) >> 4); }
        set { eqb(ref zcy, 112u, (uint)value << 4); }
    }
    public ValidationComparisonOperator Operator
    {
        // Mask 0xF00000 covers bits 20–23; for example, operator 3 is stored as 3 << 20 =
        // 0x300000.
        get { return (ValidationComparisonOperator)(eqb(zcy, 15728640u) >> 20); }
        set { eqb(ref zcy, 15728640u, (uint)value << 20); }
    }
    public string Formula1
    {
        get { return zde; }
        set { zde = value; }
    }
    public string Formula2
    {
        get { return zdg; }
        set { zdg = value; }
    }
    public string PromptTitle
    {
        get { return zdi; }
        set { zdi = value; }
    }
    public string ErrorTitle
    {
        get { return zdk; }
        set { zdk = value; }
    }
    public Ptg[] Formula1Tokens
    {
        get { return zdo; }
        set { zdo = value; }
    }
    public Ptg[] Formula2Tokens
    {
        get { return zdp; }
        set { zdp = value; }
    }
    public ushort CellRangeCount
    {
        get { return zdm; }
    }
    public TAddr[] CellRanges
    {
        // Returns a new array each call, so editing it does not change the record; call the setter
        // or the Add methods instead.
        get { return zdn.ToArray(); }
        set
        {
            // Replaces the whole list; null leaves it empty with a count of 0, and the count is
            // cast to ushort, so it must stay within 65535.
            zdn.Clear();
            if (value != null)
            {
                zdn.AddRange(value);
            }
            zdm = (ushort)zdn.Count;
        }
    }
    public override int GetFixedDataSize()
    {
        return 12;
    }
    public DataValidationRecord()
    {
        // New rules default to allowing blanks, showing the error message and suppressing the
        // combo, with all four strings empty rather than null.
        zda = true;
        zdc = true;
        zdd = true;
        zde = string.Empty;
        zdg = string.Empty;
        zdi = string.Empty;
        zdk = string.Empty;
        zdn = new List<TAddr>();
    }
    public DataValidationRecord(int reserve) : base(reserve)
    {
        zda = true;
        zdc = true;
        zdd = true;
        zde = string.Empty;
        zdg = string.Empty;
        zdi = string.Empty;
        zdk = string.Empty;
        zdn = new List<TAddr>();
    }
    public override void Parse()
    {
        int offset;
        ushort formula1Size;
        byte[] formula1Data;
        ushort formula2Size;
        byte[] formula2Data;
        BiffDataReader reader;
        // The whole flag word at offset 0 is kept in zcy, while each bool field is read with the
        // same argument pair that Serialize later writes it with.
        zcy = eqz(0);
        zcz = __n6b86b273ff34fce19d6b804e(0, 7);
        zda = __n6b86b273ff34fce19d6b804e(1, 0);
        zdb = __n6b86b273ff34fce19d6b804e(1, 1);
        zdc = __n6b86b273ff34fce19d6b804e(2, 2);
        zdd = __n6b86b273ff34fce19d6b804e(2, 3);
        // Strings begin after the 4-byte flag word, and each read moves offset past the string it
        // consumed.
        offset = 4;
        Formula1 = FromStoredString(__n5feceb66ffc86f38d952786c(ref offset, out zdf));
        Formula2 = FromStoredString(__n5feceb66ffc86f38d952786c(ref offset, out zdh));
        PromptTitle = FromStoredString(__n5feceb66ffc86f38d952786c(ref offset, out zdj));
        ErrorTitle = FromStoredString(__n5feceb66ffc86f38d952786c(ref offset, out zdl));
        formula1Size = __n6b51d431df5d7f141cbececc(offset);
        // Skips the 2-byte size and two more bytes, which Serialize writes as zero.
        offset += 4;
        formula1Data = eqv(offset, formula1Size);
        offset += formula1Size;
        formula2Size = __n6b51d431df5d7f141cbececc(offset);
        offset += 4;
        formula2Data = eqv(offset, formula2Size);
        offset += formula2Size;
        reader = new BiffDataReader(formula1Data);
        zdo = FormulaUtil.ckc(reader, formula1Size, ExcelVersion.Version97to2003);
        // The same reader is reused for the second formula's bytes.
        reader.__n5feceb66ffc86f38d952786c(formula2Data);
        zdp = FormulaUtil.ckc(reader, formula2Size, ExcelVersion.Version97to2003);
        zdm = __n6b51d431df5d7f141cbececc(offset);
        // Each range then takes 8 bytes, so the range count N adds 2 + 8·N bytes.
        offset += 2;
        zdn.Clear();
        for (int i = 0; i < zdm; i++)
        {
            zdn.Add(erg(offset));
            offset += 8;
        }
        // Any leftover or missing bytes mean the layout did not match the record length, and the
        // record is rejected.
        if (offset != m_iLength)
        {
            throw new RecordFormatException();
        }
    }
    public override void Serialize(ExcelVersion version)
    {
        ushort formula1Size;
        byte[] formula2Bytes;
        ushort formula2Size;
        // The buffer is sized up front, so the bytes written below must add up to GetStoreSize for
        // the same version.
        m_iLength = GetStoreSize(version);
        eqs = new byte[m_iLength];
        // The flag word is written first, and the separate bool fields are written afterwards with
        // the same argument pairs Parse reads them with.
        __n5feceb66ffc86f38d952786c(0, zcy);
        __n5feceb66ffc86f38d952786c(0, zcz, 7);
        __n5feceb66ffc86f38d952786c(1, zda, 0);
        __n5feceb66ffc86f38d952786c(1, zdb, 1);
        __n5feceb66ffc86f38d952786c(2, zdc, 2);
        __n5feceb66ffc86f38d952786c(2, zdd, 3);
        int offset = 4;
        __n6b86b273ff34fce19d6b804e(ref offset, ToStoredString(zde), zdf);
        __n6b86b273ff34fce19d6b804e(ref offset, ToStoredString(zdg), zdh);
        __n6b86b273ff34fce19d6b804e(ref offset, ToStoredString(zdi), zdj);
        __n6b86b273ff34fce19d6b804e(ref offset, ToStoredString(zdk), zdl);
        // Each formula is written as a 2-byte size, then 2 zero bytes, then the token bytes; a
        // 5-byte formula moves offset by 2 + 2 + 5 = 9.
        byte[] formula1Bytes = FormulaUtil.ckc(zdo, version);
        if (formula1Bytes != null)
        {
            formula1Size = (ushort)formula1Bytes.Length;
            __n5feceb66ffc86f38d952786c(offset, formula1Size);
            offset += 2;
            __n5feceb66ffc86f38d952786c(offset, (ushort)0);
            offset += 2;
            __n5feceb66ffc86f38d952786c(offset, formula1Bytes, 0, formula1Size);
            offset += formula1Size;
        }
        else
        {
            // With no token bytes, only the zero size and the zero pad are written, 4 bytes in
            // all.
            formula1Size = 0;
            __n5feceb66ffc86f38d952786c(offset, formula1Size);
            offset += 2;
            __n5feceb66ffc86f38d952786c(offset, (ushort)0);
            offset += 2;
        }

        formula2Bytes = FormulaUtil.ckc(zdp, version);
        if (formula2Bytes != null)
        {
            formula2Size = (ushort)formula2Bytes.Length;
            __n5feceb66ffc86f38d952786c(offset, formula2Size);
            offset += 2;
            __n5feceb66ffc86f38d952786c(offset, (ushort)0);
            offset += 2;
            __n5feceb66ffc86f38d952786c(offset, formula2Bytes, 0, formula2Size);
            offset += formula2Size;
        }
        else
        {
            formula2Size = 0;
            __n5feceb66ffc86f38d952786c(offset, formula2Size);
            offset += 2;
            __n5feceb66ffc86f38d952786c(offset, (ushort)0);
            offset += 2;
        }

        __n5feceb66ffc86f38d952786c(offset, zdm);
        offset += 2;
        // Loops on zdm, not on zdn.Count, so the two must agree or indexing goes past the list.
        for (int i = 0; i < zdm; i++)
        {
            __n5feceb66ffc86f38d952786c(offset, zdn[i]);
            offset += 8;
        }
    }
    public void AddCellRange(TAddr range)
    {
        zdn.Add(range);
        // ushort increment; adding past 65535 ranges wraps the count to 0.
        zdm++;
    }
    public void AddCellRanges(TAddr[] ranges)
    {
        zdn.AddRange(ranges);
        zdm = (ushort)zdn.Count;
    }
    public void AddCellRangeCollection(ICollection<TAddr> ranges)
    {
        zdn.AddRange(ranges);
        zdm = (ushort)zdn.Count;
    }
    /// <summary>
    /// Sums each token's size for the version; ExtraDataPtg tokens add their extra bytes only when
    /// includeExtraData is true. Both null and empty arrays give 0.
    /// </summary>
    public static int GetFormulaSize(Ptg[] tokens, ExcelVersion version, bool includeExtraData)
    {
        if (tokens == null)
            return 0;
        int count = tokens.Length;
        if (count == 0)
            return 0;
        int size = 0;
        for (int i = 0; i < count; i++)
        {
            Ptg token = tokens[i];
            size += token.GetSize(version);
            if (!includeExtraData)
                continue;
            ExtraDataPtg extraData = token as ExtraDataPtg;
            if (extraData != null)
                size += extraData.__n5feceb66ffc86f38d952786c();
        }
        return size;
    }
    public override int GetSize(ExcelVersion version)
    {
        // 14 is the fixed part: 4 flag bytes, a 4-byte header for each formula and the 2-byte
        // range count. The strings, token sizes and 8 bytes per range are added to it.
        return 14 + Get16BitStringSize(ToStoredString(zde), zdf)
                + Get16BitStringSize(ToStoredString(zdg), zdh)
                + Get16BitStringSize(ToStoredString(zdi), zdj)
                + Get16BitStringSize(ToStoredString(zdk), zdl)
                + GetFormulaSize(zdo, version, true)
                + GetFormulaSize(zdp, version, true) + zdm * 8;
    }
    private string ToStoredString(string value)
    {
        // Null and empty both become "\0", so an empty field is still stored as a one-character
        // string.
        if (value != null)
        {
            if (0 == value.Length)
            {
                value = "\0";
            }
        }
        else
        {
            value = "\0";
        }

        return value;
    }
    private string FromStoredString(string value)
    {
        // Undoes ToStoredString: "\0" read from the record becomes string.Empty, so an empty title
        // survives a write and read.
        if ("\0" == value)
        {
            value = string.Empty;
        }

        return value;
    }
    public object Clone()
    {
        DataValidationRecord copy;
        // The base copy is followed by new token arrays and a new range list, so the clone does
        // not share that list with this record.
        copy = (DataValidationRecord)base.Clone();
        copy.zdo = ArrayCopier.was(zdo);
        copy.zdp = ArrayCopier.was(zdp);
        int count = zdn.Count;
        copy.zdn = new List<TAddr>(count);
        for (int i = 0; i < count; i++)
            copy.zdn.Add(zdn[i]);

        return copy;
    }
    public override bool Equals(object obj)
    {
        // Compares the flag values, the four strings and both token arrays through
        // Ptg.CompareArrays; the cell ranges take no part in the comparison.
        DataValidationRecord other = obj as DataValidationRecord;
        if (other == null)
            return false;

        bool result;
        if ((
                (((other.PromptTitle == PromptTitle) && (other.Operator == Operator))
                    && ((other.ShowInputMessage == ShowInputMessage) && Ptg.CompareArrays(other.Formula1Tokens, Formula1Tokens) && (other.StringLookup == StringLookup)))
                    && ((other.Formula2 == Formula2) && (other.AlertStyle == AlertStyle) && (other.AllowBlank == AllowBlank)
                    && (other.ErrorTitle == ErrorTitle)
                    && Ptg.CompareArrays(other.Formula2Tokens, Formula2Tokens))
                    && (other.SuppressCombo == SuppressCombo)
                    && (other.ShowErrorMessage == ShowErrorMessage) && (other.DataType == DataType) && (other.Formula1 == Formula1)))
            return true;

        result = false;
        return result;
    }
    public override int GetHashCode2()
    {
        int formula1Length;
        // Only the token array lengths go into the hash, with null counted as 0.
        if (zdo != null)
            formula1Length = zdo.Length;
        else
            formula1Length = 0;
        int formula2Length;
        int rangesHash;
        int i;
        if (zdp != null)
            formula2Length = zdp.Length;
        else
            formula2Length = 0;
        rangesHash = 0;
        // The range hashes are summed, so the order of the ranges does not change the result.
        for (i = 0; i < CellRanges.Length; i++)
        {
            rangesHash += CellRanges.GetValue(i).GetHashCode();
        }

        int hash;
        // The flag, string and length hashes are combined with XOR; a null formula or title string
        // would throw here.
        hash = StringLookup.GetHashCode() ^ AllowBlank.GetHashCode()
            ^ ShowInputMessage.GetHashCode() ^ ShowErrorMessage.GetHashCode()
            ^ SuppressCombo.GetHashCode() ^ DataType.GetHashCode()
            ^ AlertStyle.GetHashCode() ^ Operator.GetHashCode()
            ^ Formula1.GetHashCode() ^ Formula2.GetHashCode()
            ^ PromptTitle.GetHashCode() ^ ErrorTitle.GetHashCode()
            ^ formula1Length.GetHashCode() ^ formula2Length.GetHashCode();
        ushort rangeCount;
        rangeCount = CellRangeCount;
        return hash ^ rangeCount.GetHashCode() ^ rangesHash.GetHashCode();
    }
}
