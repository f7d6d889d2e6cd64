/*
 * Gathers small pieces of a barcode library: a point list, three check-digit segments, a merger
 * that groups decoded items by category, and an abstract image contract whose alias methods
 * forward to its abstract members. It also holds three visitors that hand a node's payload to
 * static routines, two bit-stream handlers, a scan step that adds postal results, and a singleton
 * encoder. Each check-digit segment keeps its input string and computes the digit only when
 * GetText is called. The scan step reads the encoding flags and appends extracted items to the
 * same listener list the image object exposes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Security.Permissions;

/// <summary>
/// A List of PointF whose only additions are an array export and an indexer that hides the base one
/// and forwards to it.
/// </summary>
class PointList2 : List<System.Drawing.PointF>
{
    internal PointList2()
        : base()
    { }

    internal PointList2(int capacity)
        : base(capacity)
    { }

    /// <summary>
    /// Returns a new array copy, so changing it leaves the list untouched.
    /// </summary>
    internal System.Drawing.PointF[] ToPoints()
    {
        return ToArray();
    }

    internal new System.Drawing.PointF this[int index]
    {
        get { return base[index]; }
        set { base[index] = value; }
    }
}

class Mod10CheckDigit : EncodedSegment
{
    readonly string data;
    public Mod10CheckDigit(string content)
    {
        data = content;
    }

    /// <summary>
    /// Null, empty or whitespace-only input yields null instead of a digit; otherwise every
    /// character must be a decimal digit, because int.Parse throws on anything else.
    /// </summary>
    internal override string GetText()
    {
        if (data == null || data.Trim() == "")
        {
            return null;
        }

        return Compute(data);
    }

    private string Compute(string content)
    {
        // Weights alternate 2,1,2,1 from the first character on, so the weighting is anchored at
        // the left end of the string.
        int[] paridad = new int[content.Length];

        int suma = 0;

        for (int i = 0; i < paridad.Length; i++)
        {
            if (i % 2 == 0)
                paridad[i] = 2;
            else
                paridad[i] = 1;
        }

        for (int j = 0; j < content.Length; ++j)
        {
            char a = content[j].ToString()[0];
            int b = int.Parse(a.ToString());

            int c = b * paridad[j];

            // A product of 10 to 18 adds its digit sum, because c % 10 + 1 equals the sum of its
            // two digits; for example 7 × 2 = 14 adds 5.
            if (c >= 10)
                suma += (c % 10 + 1);
            else
                suma += c;
        }

        // The digit is whatever brings the sum up to a multiple of ten; for "12" the products are
        // 2 and 2, the sum is 4, and the result is "6". A sum already divisible by ten gives "0".
        int k = suma % 10;

        if (k == 0)
            k = 0;
        else
            k = 10 - k;

        return k.ToString();
    }
}

/// <summary>
/// Same input rules as Mod10CheckDigit, but with weights 4 and 9 and no digit-sum step for products
/// of 10 or more.
/// </summary>
class WeightedMod10CheckDigit : EncodedSegment
{
    readonly string data;
    public WeightedMod10CheckDigit(string content)
        : base()
    {
        data = content;
    }

    internal override string GetText()
    {
        if (data == null || data.Trim() == "")
        {
            return null;
        }

        return Compute(data);
    }

    private string Compute(string content)
    {
        int[] paridad = new int[content.Length];
        int suma = 0;

        for (int i = 0; i < paridad.Length; i++)
        {
            // Even positions get weight 4 and odd positions weight 9, counted from the left.
            paridad[i] =

                (i % 2 == 0) ? 4 : 9;
        }

        for (int j = 0; j < content.Length; ++j)
        {
            char a = content[j].ToString()[0];
            int b = int.Parse(a.ToString());

            int c = b * paridad[j];

            suma += c;
        }

        // For "12" the sum is 1 × 4 + 2 × 9 = 22, so k becomes 2 and the result is "8".
        int k = suma % 10;
        // When the sum is a multiple of ten, the text returned comes from the DecodeString call
        // and not from k.
        if (k == 0)
            return GaldeVik.WebUI.BarCodeHtmlHelper.DecodeString("", 2);
        k = 10 - k;

        return k.ToString();
    }
}

/// <summary>
/// Computes one check character from the position of each input character in a fixed character
/// string, using the same input rules as the other segments.
/// </summary>
class Mod43CheckDigit : EncodedSegment
{
    readonly string data;
    public Mod43CheckDigit(string content)
    {
        data = content;
    }

    internal override string GetText()
    {
        if (data == null || data.Trim() == "")
        {
            return null;
        }

        return Compute(data);
    }

    private string Compute(string content)
    {
        int n = 0;
        int i = 0;
        // State 1 resets the counters, state 2 tests whether characters remain, state 3 adds one
        // character's position and steps on, and state 0 leaves the loop; together they form a
        // plain loop over the string.
        int estado = 1;

        while (true)
        {
            if (estado == 1)
            {
                i = 0;
                n = 0;
                estado = 2;
            }
            else if (estado == 2)
            {
                if (i < content.Length)
                    estado = 3;
                else
                    estado = 0;
            }
            else if (estado == 3)
            {
                // IndexOf gives the character's zero-based position in the string, or -1 when the
                // character is not in it.
                n += "0123456789-. *$/+%".IndexOf(content[i]);
                ++i;
                estado = 2;
            }
            else if (estado == 0)
            {
                break;
            }
        }

        // The sum modulo 43 picks the result character from the same string; for "12" the
        // positions are 1 and 2, n is 3, and the result is "3".
        return "0123456789-. *$/+%".Substring(n % 43, 1);
    }
}

class EntryMerger : ScanOptions2
{
    private sprោ reader;

    internal EntryMerger(sprោ reader)
    {
        this.reader = reader;
    }

    /// <summary>
    /// Looks up the list stored for the item's category through the reader; when that lookup yields
    /// nothing that casts to PathBuilderList, a new list is made and given to reader.ᜁ under the
    /// category before the item is merged into it.
    /// </summary>
    public void MergeEntry(BarcodeItem item)
    {
        PathBuilderList ac = null;

        ac = (reader.ᜅ(item.Category) as PathBuilderList);

        if (ac == null)
        {
            ac = new PathBuilderList();
            reader.ᜁ(item.Category, ac);
        }

        MergeInto(ac, item);
    }

    /// <summary>
    /// Two entries match when their texts are equal under ordinal comparison, their categories are
    /// equal, and their ranks agree. A rank of zero or less matches any rank, so ranks 0 and 3
    /// merge while 2 and 3 stay separate. Only the first match absorbs the new item's text and
    /// rank; with no match the item is appended, so the list holds no two entries that match each
    /// other.
    /// </summary>
    public void MergeInto(PathBuilderList collection, BarcodeItem item)
    {
        bool found = false;
        foreach(BarcodeItem o in collection)
        {
            bool sameEntry = string.CompareOrdinal(o.Text(), item.Text()) == 0 && o.Category == item.Category;
            bool sameRank = o.Rank() <= 0 || item.Rank() <= 0 || o.Rank() == item.Rank();
            if (sameEntry && sameRank)
            {
                found = true;

                o.AddText(item.Text());
                o.ApplyRank(item.Rank());
                break;
            }
        }

        if (!found)
        {
            collection.Add(item);
        }
    }
}

/// <summary>
/// Abstract contract for an image being scanned: pixel access, thresholds, bounds, the result list
/// and scan settings. Each concrete member below it is a one-line forwarder to an abstract member,
/// so subclasses implement only the abstract set.
/// </summary>
abstract class sprᤠ : IDisposable
{

    internal abstract void Attach(PixelSourceBase source, int sourceWidth, int sourceHeight);
    internal abstract long[] Histogram { get; set; }
    internal abstract PixelSourceBase PixelSource { get; set; }
    internal abstract ScanMode ScanMode { get; }
    internal abstract int SourceDimension { get; }
    internal abstract int ComputeThreshold { get; }
    internal abstract PathBuilderList Listener { get; }
    internal abstract ElementNode Observer { get; }
    internal abstract Brush2 ImageSource();
    internal abstract System.Drawing.Rectangle ImageBounds { get; }
    internal abstract EncodingMode Metrics();
    internal abstract int ComputeOtsu(ByteSource source);
    internal abstract int ComputeRegionThreshold(System.Drawing.Rectangle region);
    internal abstract float Interpolate(float x, float y);
    internal abstract int SamplePixel(int x, int y);
    internal abstract byte GetPixel(int x, int y);
    internal abstract void SetCaption(string value);
    internal abstract bool IsActive();
    
    internal abstract int Width();
    internal abstract int Height();
    internal abstract ScanOptions.ScanStrength ScanStrength { get; }
    internal abstract int ComputeContrast { get; }
    internal abstract int Margin { get; }
    internal abstract BinarizationOptions ThresholdSettings { get; }
    internal abstract bool IsInverted { get; }
    internal abstract int ClampToRange(int value);
    internal abstract bool IsStageComplete();
    internal abstract bool IsPrepared();
    internal abstract void Prepare();
    internal abstract int[] ThresholdTable { get; set; }
    internal abstract int UpperBound { get; set; }
    internal abstract int LowerBound { get; set; }
    internal abstract int Stage { get; set; }
    internal abstract int DefaultLevel { get; set; }
    internal abstract long FeatureFlags { get; set; }

    public abstract void Dispose();

    // The same members under the short names some callers use.
    internal int ᜀ(System.Drawing.Rectangle roi) { return ComputeRegionThreshold(roi); }
    internal ScanMode aeq() { return ScanMode; }
    internal int ᜐ() { return SourceDimension; }
    internal int ᜀ() { return ComputeThreshold; }
    internal PathBuilderList aeo() { return Listener; }
    internal ElementNode ᜅ() { return Observer; }
    internal PixelSourceBase ᜎ() { return PixelSource; }
    internal void ᜀ(PixelSourceBase value) { PixelSource = value; }
    internal long[] ᜌ() { return Histogram; }
    internal void ᜀ(long[] value) { Histogram = value; }
    internal Brush2 ᜍ() { return ImageSource(); }
    internal EncodingMode aep() { return Metrics(); }
    internal byte ᜀ(int x, int y) { return GetPixel(x, y); }
    internal int ᜁ(int x, int y) { return SamplePixel(x, y); }
    internal int ᜀ(ByteSource shape) { return ComputeOtsu(shape); }
    internal float ᜀ(float x, float y) { return Interpolate(x, y); }
    internal System.Drawing.Rectangle ᜋ() { return ImageBounds; }
    internal void ᜀ(PixelSourceBase rgb, int channel, int channelIndex) { Attach(rgb, channel, channelIndex); }
    internal bool aer() { return IsActive(); }
    internal int ᜆ() { return UpperBound; }
    internal void ᜂ(int value) { UpperBound = value; }
    internal int nm() { return LowerBound; }
    internal void ᜀ(int value) { LowerBound = value; }
    internal int aem() { return Stage; }
    internal void ᜄ(int value) { Stage = value; }
    internal int ᜄ() { return DefaultLevel; }
    internal void ᜃ(int value) { DefaultLevel = value; }
    internal long ᜇ() { return FeatureFlags; }
    internal void ᜀ(long value) { FeatureFlags = value; }
    internal void ᜀ(string value) { SetCaption(value); }
    internal int[] ᜃ() { return ThresholdTable; }
    internal void ᜀ(int[] value) { ThresholdTable = value; }
    internal int ᜁ() { return Width(); }
    internal int ᜈ() { return Height(); }
    internal int ᜁ(int index) { return ClampToRange(index); }
    internal bool ᜑ() { return IsStageComplete(); }
    internal bool ael() { return IsPrepared(); }
    internal void ᜏ() { Prepare(); }
    internal ScanOptions.ScanStrength aen() { return ScanStrength; }
    internal int ᜉ() { return ComputeContrast; }
    internal int nc() { return Margin; }
    internal BinarizationOptions ᜂ() { return ThresholdSettings; }
    internal bool ᜊ() { return IsInverted; }

    // The same members in the call forms other callers use.
    internal System.Drawing.Rectangle GetBounds() { return ImageBounds; }
    internal System.Drawing.Rectangle Bounds() { return ImageBounds; }
    internal System.Drawing.Rectangle GetRegion() { return ImageBounds; }
    internal PathBuilderList GetItems() { return Listener; }
    internal PathBuilderList GetResults() { return Listener; }
    internal PathBuilderList Results() { return Listener; }
    internal long[] GetHistogram() { return Histogram; }
    internal void SetHistogram(long[] value) { Histogram = value; }
    internal Brush2 GetImage() { return ImageSource(); }
    internal void SetImage(PixelSourceBase value) { PixelSource = value; }
    internal void SetPixels(PixelSourceBase value) { PixelSource = value; }
    internal void SetPixelSource(PixelSourceBase value) { PixelSource = value; }
    internal int GetWidth() { return Width(); }
    internal int GetHeight() { return Height(); }
    internal int GetThreshold(System.Drawing.Rectangle region) { return ComputeRegionThreshold(region); }
    internal int GetEdgeThreshold(System.Drawing.Rectangle region) { return ComputeRegionThreshold(region); }
    internal int GetTraceLimit(System.Drawing.Rectangle region) { return ComputeRegionThreshold(region); }
    internal int EstimateThreshold(ByteSource source) { return ComputeOtsu(source); }
    internal float SampleAt(float x, float y) { return Interpolate(x, y); }
    internal byte GetValue(int x, int y) { return GetPixel(x, y); }
    internal void SetStage(string value) { SetCaption(value); }
    internal void SetThresholds(int[] value) { ThresholdTable = value; }
    internal void SetFirstLevel(int value) { LowerBound = value; }
    internal void SetSecondLevel(int value) { UpperBound = value; }
    internal void SetLevelCount(int value) { Stage = value; }
    internal void SetMeanLevel(int value) { DefaultLevel = value; }
    internal void SetPeakCount(long value) { FeatureFlags = value; }
    internal long SearchFlags() { return FeatureFlags; }
    internal bool IsComplete() { return IsStageComplete(); }
    internal bool ShouldStop() { return IsStageComplete(); }
    internal EncodingMode GetBarcodeType() { return Metrics(); }
    internal ScanMode GetKind() { return ScanMode; }
    internal ScanMode Kind() { return ScanMode; }
    internal EncodingMode GetMode() { return Metrics(); }
    internal ScanMode GetCheckMode() { return ScanMode; }
    internal ScanMode GetValidationMode() { return ScanMode; }
    // Options no setting reaches: the code never turns them on.
    internal bool IsCompact() { return false; }
    internal bool IsSymbologyIdSuppressed() { return false; }
    internal ElementNode Progress() { return Observer; }
    internal int RowOf(System.Drawing.Rectangle region) { return ComputeRegionThreshold(region); }
}

/// <summary>
/// Each of these three visitors passes next.ᜀ() to one static routine and ignores previous.
/// </summary>
class SymbolVisitor : HandlerBase, IHandler
{
    public override void Handle(object previous, spr៎ next)
    {
        BarcodeItemProcessor.ProcessItems(next.ᜀ());
    }

    /// <summary>
    /// Register dispatches a fresh instance, not this one.
    /// </summary>
    public void Register(ElementNode context)
    {
        context.Dispatch(new SymbolVisitor());
    }
}

class WriterVisitor : HandlerBase, IHandler
{
    public override void Handle(object previous, spr៎ next)
    {
        Code93Encoder2.CollectSegments(next.ᜀ());
    }

    public void Register(ElementNode context)
    {
        context.Dispatch(new WriterVisitor());
    }
}

class SinkVisitor : HandlerBase, IHandler
{
    public override void Handle(object previous, spr៎ next)
    {
        CheckSink.CountSymbols(next.ᜀ());
    }

    public void Register(ElementNode context)
    {
        context.Dispatch(new SinkVisitor());
    }
}

class sprៅ : BaseHandler
{
    /// <summary>
    /// Reads a count whose bit width comes from sprិ.ᜀ(8, version), then one 13-bit value per
    /// counted character; only reader and result are used, and it always returns 0.
    /// </summary>
    internal override int Process(BitStreamReader reader, ref int position, ref StringBuilder result, int count, int version, ref bool flag, ref System.Collections.ArrayList segments)
    {
        int cs;
        int cp;
        
        char[] c;

        cp = reader.ReadBits(sprិ.ᜀ(8, version));
        // Each 13-bit value expands to two byte-sized chars, hence twice the count.
        c = new char[2 * cp];
        int i = 0;

        while (cp > 0)
        {
            int cp2 = reader.ReadBits(13);
            // The quotient by 0xC0 becomes the high byte and the remainder the low byte; then
            // 0x8140 is added below 0x1F00 and 0xC140 from there up. For example, 0 gives 0x8140,
            // and 5952 (31 × 192) gives 0x1F00 and then 0xE040.
            cs = (cp2 / 0xc0) << 8 | cp2 % 0xc0;

            if (cs >= 0x1F00)
            {
                cs += 0xC140;
            }
            else
            {
                cs += 0x8140;
            }

            // The two bytes are stored as separate chars, high byte first, with no decoding to a
            // single character here.
            c[i] = (char)(byte)(cs >> 8);
            c[i + 1] = (char)(byte)cs;
            i += 2;
            --cp;
        }

        result.Append(new string(c));
        return 0;
    }
}


class FlagEncoder : BaseHandler
{
    /// <summary>
    /// Reads no bits and only sets the flag to true for the caller.
    /// </summary>
    internal override int Process(BitStreamReader reader, ref int position, ref StringBuilder result, int count, int version, ref bool flag, ref System.Collections.ArrayList segments)
    {
        flag = true;
        return 0;
    }
}

class ComponentBuilder : AsyncOperation
{
    internal ComponentBuilder()
    {
    }

    /// <summary>
    /// Returns an empty list rather than null when extraction finds nothing.
    /// </summary>
    static private PathBuilderList CollectItems(sprᤠ binary)
    {
        PathBuilderList coll = new PathBuilderList();

        PathBuilderList coll_a = null;
        coll_a = BarcodeScanner.ExtractShapes(binary);
        if (coll_a != null && coll_a.Count > 0)
        {
            coll.AddRange(coll_a);
        }
        return coll;
    }

    internal override void Invoke(sprᤠ problemBinary)
    {
        EncodingMode flags = problemBinary.aep();
        // Any one of these five postal flags is enough to run extraction; with none set, the
        // listener list is left unchanged.
        bool postExists = (flags & EncodingMode.Y_POSTAL) != 0;
        bool prePostExists = (flags & EncodingMode.Y_PREPOST) != 0;
        bool prepmmExists = (flags & EncodingMode.Y_PREPMM) != 0;
        bool preppExists = (flags & EncodingMode.Y_PREPP) != 0;
        bool postOnly = (flags & EncodingMode.Y_POST_ONLY) != 0;

        if (postExists || prePostExists || prepmmExists || preppExists || postOnly)
        {
            PathBuilderList col = CollectItems(problemBinary);
            // Results are appended to the image object's own listener list, so they add to items
            // other steps have put there.
            problemBinary.aeo().AddRange(col);
        }
    }

    /// <summary>
    /// Returns a new PageCache instead of a copy of this builder.
    /// </summary>
    internal override AsyncOperationBase Clone()
    {
        return new PageCache();
    }

}

class Code93Encoder4 : spr៌
{
    static private Code93Encoder4 instance;

    /// <summary>
    /// Creates the single instance on first use and returns the same object afterwards.
    /// </summary>
    static internal Code93Encoder4 Instance()
    {
        if (instance == null)
        {
            instance = new Code93Encoder4();
        }
        return instance;
    }

    internal override EncodingMode Mode
    {
        get { return EncodingMode.Y_POST; }
    }

    internal override int StartBarCount
    {
        get { return 3; }
    }

    internal override int StopBarCount
    {
        get { return 16; }
    }

    internal override int QuietZoneModules
    {
        get { return 7; }
    }

    /// <summary>
    /// Returns null when FilterPattern rejects the text; otherwise it returns the decimal form of a
    /// number built from the reversed pattern.
    /// </summary>
    internal override string Encode(string text)
    {
        string pattern = FilterPattern(text);
        if (pattern == null)
        {
            return null;
        }
        char[] reversed = pattern.ToCharArray();
        System.Array.Reverse(reversed);
        pattern = new string(reversed);
        long total = 0;
        int j = 0;
        while (j < pattern.Length)
        {
            // At position j an 'N' adds 1 << j and any other character adds 1 << (j + 1). For the
            // reversed pattern "NX" that gives 1 + 4 = 5.
            bool after = pattern[j] == 'N';
            int i = j + 1;
            int value = after ?
                          1 << (i - 1)
                        : 1 << i;
            total += value;
            ++j;
        }
        return total.ToString();
    }
}
