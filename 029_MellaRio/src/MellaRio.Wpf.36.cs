using MellaRio;
using MellaRio.Core.FormatParser.FormatTokens;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Security;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;

[CLSCompliant(false)]
[RecordType(TBIFFRecord.BookBool)]
internal class BookBoolRecord : BiffRecordRaw
{
    // Fields
    [FieldLayout(0, 2)]
    private ushort flags;

    // Methods
    public override void InfillInternalData(DataProvider A_0, int A_1, ExcelVersion A_2)
    {
        A_0.WriteUInt16(A_1, this.flags);
        base.m_iLength = 2;
    }

    public BookBoolRecord(Stream A_0, out int A_1) : base(A_0, out A_1)
    {
    }

    public BookBoolRecord(int A_0) : base(A_0)
    {
    }

    public BookBoolRecord()
    {
    }

    public override void ParseStructure(DataProvider A_0, int A_1, int A_2, ExcelVersion A_3)
    {
        this.flags = A_0.ReadUInt16(A_1);
    }

    public override int MinimumRecordSize => GetDataSize();
    public int GetDataSize()
    {
        return 2;
    }

    public override int MaximumRecordSize => GetSize();
    public int GetSize()
    {
        return 2;
    }

    // Properties
    public ushort Flags
    {
        get
        {
            return this.flags;
        }
        set
        {
            this.flags = value;
        }
    }
}

#if MELLARIO_ENCRYPTEDRECORDBASE_COPY // a second rendering of the built RecordTable3 (RecordTable3.cs: same fields, constructors, FillRecord/Serialize/CollectRecordData/AddRecordData/Clone statement by statement; StateNotifier = RecordChunkWriter, Records = Reader); its one built subclass ImageDataRecord derives from RecordTable3
[CLSCompliant(false)]
internal abstract class EncryptedRecordBase : RawDataRecord, ICloneable
{
    // Fields
    protected RecordEnumerator Records;
    private StateNotifier notifier;
    protected internal List<int> RecordOffsets = new List<int>();
    private int storedLength = -1;

    // Methods
    protected EncryptedRecordBase()
    {
    }

    protected EncryptedRecordBase(Stream A_0, out int A_1) : base(A_0, out A_1)
    {
    }

    protected EncryptedRecordBase(int A_0) : base(A_0)
    {
    }

    protected StateNotifier GetNotifier()
    {
        if (this.notifier == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10));
        }
        return this.notifier;
    }

    public override void AfterDataLoaded()
    {
        this.TryLoadData();
    }

    public override void InfillInternalData(ExcelVersion A_0)
    {
        AutoGrowData = true;
        this.notifier = this.CreateNotifier();
    }

    protected virtual StateNotifier CreateNotifier()
    {
        StateNotifier result = new StateNotifier(this);
        result.odq(new EventHandler(this.OnNotifierChanged));
        return result;
    }

    public override int FillRecord(BinaryReader A_0, DataProvider A_1, IDecryptor A_2, byte[] A_3)
    {
        this.RecordOffsets = new List<int>();
        this.Records = new RecordEnumerator(A_0, A_2, A_1);
        return base.FillRecord(A_0, A_1, A_2, A_3);
    }

    public override int Serialize(BinaryWriter A_0, IEncryptor A_1, int A_2)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
        }
        this.InfillInternalData(ExcelVersion.Version97to2003);
        if (base.m_iLength < 0)
        {
            throw new ApplicationException(RecordTableEnumerator.b("", 9));
        }
        A_0.Write((ushort) base.m_iCode);
        if (this.storedLength >= 0)
        {
            A_0.Write((ushort) this.storedLength);
        }
        else
        {
            A_0.Write((ushort) base.m_iLength);
        }
        A_2 += 4;
        if (base.Data.Length < base.m_iLength)
        {
            throw new ApplicationException(RecordTableEnumerator.b("", 9) + this.GetType().Name);
        }
        if (A_1 != null)
        {
            int startOffset = base.StartDecodingOffset;
            int count = this.RecordOffsets.Count;
            ByteDataProvider provider = new ByteDataProvider(base.Data);
            if (count > 0)
            {
                this.RecordOffsets.Add(base.m_iLength);
                count++;
                int position = base.StartDecodingOffset;
                for (int i = 0; i < count; i++)
                {
                    int offset = this.RecordOffsets[i];
                    int length = offset - position;
                    A_1.Encrypt(provider, position, length, A_2);
                    A_2 += length + 4;
                    position = offset + 4;
                }
            }
            else
            {
                A_1.Encrypt(provider, startOffset, base.m_iLength - startOffset, A_2 + startOffset);
            }
        }
        A_0.Write(base.Data, 0, base.m_iLength);
        return base.m_iLength + 4;
    }

    protected virtual bool TryLoadData()
    {
        if (this.Records == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 12));
        }
        this.Records.algo();
        int totalLength = base.Data.Length;
        this.RecordOffsets.Clear();
        this.RecordOffsets.Add(totalLength);
        ((IEnumerator) this.Records).Reset();
        int addedLength;
        List<byte[]> parts = this.CollectRecordData(out addedLength, ref totalLength);
        int count = parts.Count;
        if (count > 0)
        {
            byte[] data = new byte[addedLength + base.m_iLength];
            Buffer.BlockCopy(base.Data, 0, data, 0, base.m_iLength);
            int position = base.m_iLength;
            for (int i = 0; i < count; i++)
            {
                byte[] part = parts[i];
                int length = part.Length;
                Buffer.BlockCopy(part, 0, data, position, length);
                position += length;
            }
            base.Data = data;
        }
        return count > 0;
    }

    protected List<byte[]> CollectRecordData(out int A_0, ref int A_1)
    {
        ((IEnumerator) this.Records).Reset();
        List<byte[]> result = new List<byte[]>();
        A_0 = 0;
        while (((IEnumerator) this.Records).MoveNext())
        {
            int length = this.AddRecordData(result, this.Records.algn());
            A_1 += length;
            A_0 += length;
            this.RecordOffsets.Add(A_1);
        }
        return result;
    }

    protected virtual int AddRecordData(List<byte[]> A_0, BiffRecordRaw A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 11));
        }
        if (A_1 == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 11));
        }
        byte[] data = A_1.Data;
        A_0.Add(data);
        return data.Length;
    }

    protected virtual void OnNotifierChanged(object A_0, EventArgs A_1)
    {
        StateNotifier source = (StateNotifier) A_0;
        source.odw(new EventHandler(this.OnNotifierChanged));
        this.storedLength = source.odt();
    }

    protected void AddRecord(TBIFFRecord A_0)
    {
        this.Records.algn(A_0);
    }

    public override object Clone()
    {
        EncryptedRecordBase result = (EncryptedRecordBase) base.Clone();
        result.RecordOffsets = ArrayCloner.qxt<int>(this.RecordOffsets);
        return result;
    }
}
#endif

#if MELLARIO_FORMATPARTBASE_TOKENS // the FormatPartBase renderings of YearToken, MinuteToken and MilliSecondToken, named only by the out NumberFormatParser.cs.
internal class YearFormatPart : FormatPartBase
{
    // Fields
    private static readonly Regex TheYearRegex;

    // Methods
    public YearFormatPart()
    {
    }

    static YearFormatPart()
    {
        TheYearRegex = new Regex(RecordTableEnumerator.b("", 3), RegexOptions.Compiled);
    }

    public override int Parse(string A_0, int A_1)
    {
        return base.TryParseRegex(TheYearRegex, A_0, A_1);
    }

    public override string ApplyFormat(ref double A_0, bool A_1, CultureInfo A_2, NumberFormat2 A_3)
    {
        DateTime now;
        if (A_0 > 2.95846599999999E+06)
        {
            now = DateTime.MaxValue;
        }
        else if (A_0 < -657435.0)
        {
            now = DateTime.MinValue;
        }
        else
        {
            now = DateTime.FromOADate(A_0);
        }
        int year = now.Year;
        if (base.FormatText.Length <= 2)
        {
            int num2 = year % 100;
            return num2.ToString(RecordTableEnumerator.b("", 12));
        }
        return year.ToString();
    }

    public override string ApplyFormat(string A_0, bool A_1)
    {
        return string.Empty;
    }

    // Properties
    internal override TokenType TokenType
    {
        get
        {
            return TokenType.Year;
        }
    }
}

internal class MinuteFormatPart : FormatPartBase
{
    // Fields
    private static readonly Regex TheMinuteRegex;

    // Methods
    public MinuteFormatPart()
    {
    }

    static MinuteFormatPart()
    {
        TheMinuteRegex = new Regex(RecordTableEnumerator.b("", 17), RegexOptions.Compiled);
    }

    public override int Parse(string A_0, int A_1)
    {
        return base.TryParseRegex(TheMinuteRegex, A_0, A_1);
    }

    public override string ApplyFormat(ref double A_0, bool A_1, CultureInfo A_2, NumberFormat2 A_3)
    {
        DateTime now;
        if (A_0 > 2.95846599999999E+06)
        {
            now = DateTime.MaxValue;
        }
        else if (A_0 < -657435.0)
        {
            now = DateTime.MinValue;
        }
        else
        {
            now = DateTime.FromOADate(A_0);
        }
        if ((DateTime.MaxValue - now).TotalMilliseconds >= 500.0)
        {
            now = now.AddMilliseconds(500.0);
        }
        int minutes = now.Minute;
        if (base.FormatText.Length > 1)
        {
            return minutes.ToString(RecordTableEnumerator.b("", 19));
        }
        return minutes.ToString();
    }

    public override string ApplyFormat(string A_0, bool A_1)
    {
        return string.Empty;
    }

    protected override void OnFormatChanged()
    {
        base.OnFormatChanged();
        this.FormatText = this.FormatText.ToLower();
    }

    // Properties
    internal override TokenType TokenType
    {
        get
        {
            return TokenType.Minute;
        }
    }
}

internal class MillisecondFormatPart : FormatPartBase
{
    // Fields
    private static readonly int FullPatternLength = RecordTableEnumerator.b("", 4).Length;

    // Methods
    public MillisecondFormatPart()
    {
    }

    public override string ApplyFormat(ref double A_0, bool A_1, CultureInfo A_2, NumberFormat2 A_3)
    {
        DateTime next;
        if (A_0 > 2.95846599999999E+06)
        {
            next = DateTime.MaxValue;
        }
        else if (A_0 < -657435.0)
        {
            next = DateTime.MinValue;
        }
        else
        {
            next = DateTime.FromOADate(A_0);
        }
        int milliSeconds = next.Millisecond;
        int length = base.FormatText.Length;
        string pattern = string.Empty;
        string lastPattern = string.Empty;
        if (length >= FullPatternLength)
        {
            pattern = RecordTableEnumerator.b("", 17);
            lastPattern = base.FormatText.Substring(FullPatternLength);
        }
        else
        {
            int digits = FullPatternLength - length;
            milliSeconds = (int) NumberFormat2.RoundHalfUp(milliSeconds / Math.Pow(10.0, digits));
            pattern = base.FormatText.Substring(1, length - 1);
        }
        return RecordTableEnumerator.b("", 17) + milliSeconds.ToString(pattern) + lastPattern;
    }

    public override string ApplyFormat(string A_0, bool A_1)
    {
        return string.Empty;
    }

    // Properties
    internal override TokenType TokenType
    {
        get
        {
            return TokenType.MilliSecond;
        }
    }
}
#endif
