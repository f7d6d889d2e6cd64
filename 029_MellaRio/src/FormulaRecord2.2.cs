/*
 * Holds one formula cell record: the cached result as a double, the calculation flags, and the
 * formula both as encoded token bytes and as a parsed Ptg array. ReadData fills the fields from a
 * DataProvider and parses the tokens, and WriteData re-encodes them through UpdateTokenData before
 * writing, so the two forms agree on output. Non-numeric results are kept as tagged bit patterns
 * inside the double; the Is* methods test them and CreateResultValue builds them. The static
 * helpers read or patch the same fields directly in a buffer at fixed offsets, and
 * UpdateReferenceSizes rewrites a token array for a move between the 97-2003 and 2007 encodings.
 */
using System;
using MellaRio;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Parser.Biff_Records.Formula;
using MellaRio.Core.Spreadsheet;

[CLSCompliant(false), RecordType(TBIFFRecord.Formula)]
internal class FormulaRecord2 : BiffCellRecordBase, BiffRecord2, ICloneable, IBiffRecord, FormulaRecord6
{
    /// <summary>
    /// Bit pattern built in the static constructor; WriteErrorBits stores it in a record's result
    /// slot, and clearedValue holds the same bits read as a double.
    /// </summary>
    private static readonly long errorBits;
    private static readonly long stringBits;
    private static readonly double clearedValue;

    /// <summary>
    /// Cached result: either a plain number or a tagged value whose kind and payload the Is*
    /// methods and GetResultByte read from its bits.
    /// </summary>
    private double resultValue;
    private ushort index;
    private bool alwaysCalc;
    private bool shared;
    private bool startedCalc;
    /// <summary>
    /// Four bytes kept between the flags and the token length and written back exactly as read.
    /// </summary>
    private int extraData;
    /// <summary>
    /// Byte length of tokenData; set_TokensArray and UpdateTokenData keep it in step with the
    /// array.
    /// </summary>
    private ushort tokenDataLength;
    /// <summary>
    /// Encoded formula. If parsing fails in ReadData it keeps the raw bytes while tokens stays
    /// null, and those bytes are then written back unchanged.
    /// </summary>
    private byte[] tokenData;
    private Ptg[] tokens;
    private bool isDirty;

    [System.Runtime.CompilerServices.SpecialName]
    public double get_Value() {
        return resultValue;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void set_Value(double value) {
        resultValue = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ushort get_Index() {

            return index;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void set_Index(ushort value) {

            index = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool get_AlwaysCalc() {
        return alwaysCalc;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void set_AlwaysCalc(bool value) {
        alwaysCalc = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool get_Shared() {
        return shared;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void set_Shared(bool value) {
        shared = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool get_StartedCalc() {
        return startedCalc;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void set_StartedCalc(bool value) {

            startedCalc = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public Ptg[] get_TokensArray() {
        return tokens;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void set_TokensArray(Ptg[] value) {
        // Each assignment re-encodes at once so tokenData and tokenDataLength match the array. The
        // encoding here is always the 2007 one, and WriteData re-encodes for the version actually
        // written.
        tokens = value;
        if (value == null) {
            tokenData = null;
            tokenDataLength = 0;
        } else {
            int returnBytes;
            tokenData = FormulaUtil.ConvertTokens(value, out returnBytes, ExcelVersion.Version2007);
            tokenDataLength = (ushort)returnBytes;
        }

    }

    [System.Runtime.CompilerServices.SpecialName]
    public int get_ExtraData() {
        return extraData;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override int GetDataSize() {
            return 24;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool get_IsDirty() {

            return isDirty;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void set_IsDirty(bool value) {

            isDirty = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public double get_NumberValue() {

            return resultValue;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsError() {
        // The mask keeps the top 16 bits and the low byte. The top must be all ones, and the low
        // byte then marks the kind: 1 an error, 2 a string (IsString) and 3 a boolean (IsBoolean).
        return (((ulong)DoubleBitsConverter.Convert(resultValue) & 0xFFFF0000000000FFUL) == 0xFFFF000000000001UL);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsString() {
        return (((ulong)DoubleBitsConverter.Convert(resultValue) & 0xFFFF0000000000FFUL) == 0xFFFF000000000002UL);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsBoolean() {
        return (((ulong)DoubleBitsConverter.Convert(resultValue) & 0xFFFF0000000000FFUL) == 0xFFFF000000000003UL);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsReference() {
        return (((ulong)DoubleBitsConverter.Convert(resultValue) & 0xFFFF0000000000FFUL) == 0xFFFFFF00000000FFUL);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void ClearValue(bool value) {
        // Resets the result to clearedValue, the same bits that WriteErrorBits puts into a buffer.
        resultValue = clearedValue;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool HasErrorCode() {
        // An error counts as having a code only when its payload byte, bits 16 to 23, is nonzero.
        return IsError() && (DoubleBitsConverter.Convert(resultValue) & 0xFF0000L) > 0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetResultBool(bool value) {
        // Stores 1 for true and 0 for false as the payload through CreateResultValue with newType
        // false.
        SetResultValue((byte)(value ? 1 : 0), false);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public byte GetResultByte() {
        // The payload byte is returned only for a string-tagged result; any other result gives 0.
        if (IsString())
        {

            return (byte)((DoubleBitsConverter.Convert(resultValue) & 0xFF0000L) >> 16);
        }

            return 0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetResultByte(byte value) {
        SetResultValue(value, true);
    }

    static FormulaRecord2() {

            // The unsigned literals are reinterpreted bit for bit as signed longs, and unchecked
            // keeps the conversion from throwing on values above long.MaxValue.
            ulong longVal = 18446471231618678784UL;
            errorBits = unchecked((long)longVal);
            clearedValue = DoubleBitsConverter.Convert(errorBits);
            var intVal = 18446465898945477895UL;
            stringBits = unchecked((long)intVal);

    }

    public FormulaRecord2() { }

    /// <summary>
    /// The layout after pos is an 8-byte result, 2 option bytes whose bits 0, 1 and 3 hold
    /// alwaysCalc, shared and startedCalc, 4 bytes of extraData, a 2-byte token length and then the
    /// token bytes.
    /// </summary>
    protected override void ReadData(DataProvider provider, int pos, ExcelVersion version) {


            resultValue = provider.ReadDouble(pos);
            pos += 0x8;
            index = provider.ReadUInt16(pos);
            startedCalc = provider.ReadBit(pos, 3);
            shared = provider.ReadBit(pos, 1);
            alwaysCalc = provider.ReadBit(pos, 0);
            pos += 0x2;
            extraData = provider.ReadInt32(pos);
            pos += 0x4;
            tokenDataLength = provider.ReadUInt16(pos);
            pos += 0x2;
            tokenData = new byte[tokenDataLength];
            // The raw bytes are stored before parsing so they survive a failed parse. On success,
            // set_TokensArray replaces them with a fresh 2007 encoding.
            provider.ReadArray(pos, tokenData);
            ParseTokens(provider, pos, version);

    }

    protected override void WriteData(DataProvider provider, int pos, ExcelVersion version) {
        // Re-encoding first makes the length written here match the bytes that follow it.
        UpdateTokenData(version);
        provider.WriteDouble(pos, resultValue);
        pos += 0x8;
        provider.WriteUInt16(pos, index);
        provider.WriteBit(pos, startedCalc, 3);
        provider.WriteBit(pos, shared, 1);
        provider.WriteBit(pos, alwaysCalc, 0);
        pos += 0x2;
        provider.WriteInt32(pos, extraData);
        pos += 0x4;
        provider.WriteUInt16(pos, tokenDataLength);
        pos += 0x2;
        // With no token bytes, only the zero length is written.
        if (tokenDataLength != 0) {
            provider.WriteBytes(pos, tokenData, 0, tokenData.Length);
        }
    }

    private void ParseTokens(DataProvider data, int pos, ExcelVersion version) {
        int bytesReaded;
        int pCount = pos;
            try {
				// Any exception while decoding is swallowed, which leaves tokens null and the raw
				// tokenData in place.
				var ptgs = FormulaUtil.ConvertTokens(data, pCount, tokenDataLength, out bytesReaded, version);
				set_TokensArray(ptgs);
			} catch {
            }
    }

    private void UpdateTokenData(ExcelVersion version) {
        int returnBytes;
        // There are three cases. A non-empty array is encoded for the target version. An empty
        // array, or no array and no bytes, clears the data. A null array with raw bytes present
        // keeps those bytes as read.
        if (tokens != null && tokens.Length > 0) {
            tokenData = FormulaUtil.ConvertTokens(get_TokensArray(), out returnBytes, version);
            tokenDataLength = (ushort)returnBytes;
        } else if (tokens != null || tokenData == null) {
            tokenData = null;
            tokenDataLength = 0;
        }
        isDirty = false;
    }

    private void SetResultValue(byte value, bool newType) {
        resultValue = CreateResultValue(value, newType);
    }

    public override int GetSize(ExcelVersion version) {
        // The size is 22 fixed bytes plus the tokens, measured from the raw bytes when there is no
        // parsed array. Versions other than 97-2003 add 4 more.
        int size = 22 + (tokens == null && tokenData != null
                         ? tokenData.Length
                         : DataValidationRecord.GetPtgsSize(tokens, version, true));
        if (version != ExcelVersion.Version97to2003) {
            size += 4;
        }
        return size;
    }

    /// <summary>
    /// The base constant is shifted up 24 bits, value lands in bits 16 to 23 (the payload that
    /// GetResultByte and HasErrorCode read), and the low byte is 2 for newType and 1 otherwise. For
    /// example, value 5 with newType true gives 0x050002 in the low 24 bits.
    /// </summary>
    public static double CreateResultValue(byte value, bool newType) {

        long roLong = 1099494850560L;
        roLong = (roLong << 8) + value;

        roLong = (roLong << 16) + (newType ? 2 : 1);
        return DoubleBitsConverter.Convert(roLong);
    }

    /// <summary>
    /// The static helpers take pos as the record start. The result lies 10 bytes in, or 14 for
    /// versions other than 97-2003, so for pos 0 these 8 bytes go to offset 10 or 14.
    /// </summary>
    public static void WriteErrorBits(DataProvider provider, int pos, ExcelVersion version) {
        if (version != ExcelVersion.Version97to2003) {
            pos += 4;
        }
        provider.WriteInt64(pos + 10, errorBits);
    }

    public static void WriteStringBits(DataProvider provider, int pos, ExcelVersion version) {
        if (version != ExcelVersion.Version97to2003) {
            pos += 4;
        }
        provider.WriteInt64(pos + 10, stringBits);
    }

    public static Ptg[] ReadTokensArray(DataProvider data, int pos, ExcelVersion version) {
        pos += 10;
        if (version != ExcelVersion.Version97to2003) {
            pos += 4;
        }
        // This skips the result (8), options (2) and extraData (4) to reach the token length. For
        // pos 0 the length is read at 24, or 28, and the tokens start 2 bytes later.
        pos += 14;
        ushort fmlaLen = data.ReadUInt16(pos);
        pos += 2;
        int returnBytes;
        return FormulaUtil.ConvertTokens(data, pos, fmlaLen, out returnBytes, version);
    }

    /// <summary>
    /// Returns the raw bits of the result slot rather than a double, so callers can inspect tagged
    /// values.
    /// </summary>
    public static long ReadInt64Result(DataProvider data, int pos, ExcelVersion version) {
        pos += 10;
        if (version != ExcelVersion.Version97to2003) {
            pos += 4;
        }
        return data.ReadInt64(pos);
    }

    public static double ReadResultValue(DataProvider data, int pos, ExcelVersion version) {
        pos += 10;
        if (version != ExcelVersion.Version97to2003) {
            pos += 4;
        }
        return data.ReadDouble(pos);
    }

    public static void WriteResultValue(DataProvider data, int pos, ExcelVersion version, double valueToSet) {
        pos += 10;
        if (version != ExcelVersion.Version97to2003) {
            pos += 4;
        }
        data.WriteDouble(pos, valueToSet);
    }

    internal static void SetSharedFlags(DataProvider provider, int pos) {
        // Offset 18 is the result start 10 plus the 8-byte result, which is the low options byte.
        // Bits 0 and 1 (alwaysCalc, shared) are set, and the 0xF7 mask clears bit 3 (startedCalc).
        byte chunk = provider.ReadByte(pos + 18);
        chunk = (byte)(chunk | 0x03);

        chunk = (byte)(chunk & 0xF7);
        provider.WriteByte(pos + 18, chunk);
    }

    public object Clone() {
        // The arrays are replaced with new copies, and each Ptg is cloned, so the clone's formula
        // can be changed without touching this record.
        FormulaRecord2 formula = (FormulaRecord2)base.Clone();
        if (tokenData != null) {
            int num = tokenData.Length;
            formula.tokenData = new byte[num];
            for (int i = num - 1; i >= 0; i--) {
                formula.tokenData[i] = tokenData[i];
            }
        }

        if (tokens != null) {
            int num = tokens.Length;
            formula.tokens = new Ptg[num];
            for (int i = num - 1; i >= 0; i--) {
                formula.tokens[i] = (Ptg)tokens[i].Clone();
            }
        }

        return formula;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public Ptg[] GetTokens() {
        return get_TokensArray();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public void SetTokens(Ptg[] value) {

            set_TokensArray(value);
    }

    /// <summary>
    /// Walks the array once. IF and CHOOSE attribute tokens get their skip lengths recomputed, and
    /// each area token is replaced in place by its converted form. The attribute step measures the
    /// tokens after it before they are converted, because those come later in the loop.
    /// </summary>
    public static void UpdateReferenceSizes(Ptg[] ptgs, bool newType) {
        if (ptgs == null) {
            return;
        }
        AttrToken attr;
        AreaToken area;
        for (int i = 0; i < ptgs.Length; i++) {
            attr = ptgs[i] as AttrToken;
            if (attr != null && (attr.HasChoose() || attr.HasIf())) {
                UpdateAttrSize(ptgs, i, newType);
            }
            area = ptgs[i] as AreaToken;
            if (area != null) {
                ptgs[i] = area.Convert(newType);
            }
        }
    }

    /// <summary>
    /// The attribute's stored length is in source-version bytes, and the following tokens are
    /// summed in both versions until the source sum reaches it. For example, with stored length 7
    /// and next tokens of 3 and 4 source bytes and 5 and 4 target bytes, the walk stops after two
    /// tokens with tokenLen 9, so IF gets 9 and CHOOSE gets 8. At least one token is always read,
    /// and the tokens after index must cover the stored length.
    /// </summary>
    private static void UpdateAttrSize(Ptg[] ptgs, int index, bool newType) {
        ushort strLen1 = 0;
        AttrToken s = (AttrToken)ptgs[index];
        ushort strLen2 = s.Data();
        int refCount = index + 1;
        ushort tokenLen = 0;
        // With newType true, the old lengths are measured as 2007 and the new ones as 97-2003;
        // with false it is the reverse.
        ExcelVersion sourceVersion = newType ? ExcelVersion.Version2007 : ExcelVersion.Version97to2003;
        ExcelVersion targetVersion = newType ? ExcelVersion.Version97to2003 : ExcelVersion.Version2007;
        Ptg temp;
        do {
            temp = ptgs[refCount];
            tokenLen += (ushort)temp.GetSize(targetVersion);
            strLen1 += (ushort)temp.GetSize(sourceVersion);
            refCount++;
        } while (strLen1 < strLen2);
        if (s.HasIf()) {
            s.Data(tokenLen);
            return;
        }
        s.Data((ushort)(tokenLen - 1));
    }
}
