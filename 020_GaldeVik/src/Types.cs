// Abstract bases and helper classes the barcode code derives from or calls and no file declares;
// members are those the subclasses override and the callers name.
using System;
using System.Collections.Generic;
using System.Drawing;



/// <summary>The rest of IntList: the code names the list by several names and reads it in several forms.</summary>
internal partial class IntList
{
    internal bool ContentEquals(IntList other) { return ᜀ(other); }

    internal int ItemAt(int index) { return this[index]; }
    internal int Length() { return Count; }
    internal bool SameAs(IntList other) { return ᜀ(other); }
    internal int[] ToValues() { return ToArray(); }

    internal IntList(int[] values)
        : base(values)
    {
    }

    internal IntList(IEnumerable<int> values)
        : base(values)
    {
    }

    internal int ᜀ(int index) { return this[index]; }
    internal int Get(int index) { return this[index]; }
    internal int GetAt(int index) { return this[index]; }
    internal int GetItem(int index) { return this[index]; }
    internal int ValueAt(int index) { return this[index]; }
    internal int GetWidth(int index) { return this[index]; }
    internal int GetRun(int index) { return this[index]; }
    internal int GetValue(int index) { return this[index]; }

    // Setting past the end grows the list with zeros up to the index, as the run builders expect.
    internal void ᜂ(int index, int value) { SetAt(index, value); }
    internal void Set(int index, int value) { SetAt(index, value); }
    internal void SetItem(int index, int value) { SetAt(index, value); }
    internal void SetAt(int index, int value)
    {
        while (Count <= index)
        {
            Add(0);
        }
        this[index] = value;
    }

    internal int ᜄ() { return Count; }

    internal int[] ᜂ() { return ToArray(); }

    /// <summary>Sum of all values.</summary>
    internal int ᜅ()
    {
        int sum = 0;
        foreach (int value in this)
        {
            sum += value;
        }
        return sum;
    }

    internal int GetTotal() { return ᜅ(); }

    /// <summary>Smallest value, the width of one module.</summary>
    internal int ᜃ()
    {
        int min = int.MaxValue;
        foreach (int value in this)
        {
            min = Math.Min(min, value);
        }
        return min;
    }

    internal int GetMinRun() { return ᜃ(); }

    /// <summary>The values from index first to index last, both included.</summary>
    internal sprᤸ ᜁ(int first, int last)
    {
        return new sprᤸ(GetRange(first, last - first + 1));
    }

    /// <summary>True when both hold the same values in the same order.</summary>
    internal bool ᜀ(sprᤸ other)
    {
        if (other == null || other.Count != Count)
        {
            return false;
        }
        for (int i = 0; i < Count; i++)
        {
            if (this[i] != other[i])
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>Greatest common divisor of all values (1 for an empty list).</summary>
    internal int CommonDivisor()
    {
        int divisor = 0;
        foreach (int value in this)
        {
            int a = Math.Abs(value), b = divisor;
            while (b != 0)
            {
                int t = a % b;
                a = b;
                b = t;
            }
            divisor = a;
        }
        return divisor == 0 ? 1 : divisor;
    }
}

/// <summary>Enumerates points and reads the image value under each.</summary>
internal abstract class sprឹ : System.Collections.IEnumerator
{
    internal Point CurrentPoint() { return Current(); }
    internal Point ᜀ() { return Current(); }
    internal abstract int MatchPoint(Point point);
    public abstract Point Current();
    public abstract bool MoveNext();
    public abstract void Reset();

    object System.Collections.IEnumerator.Current
    {
        get { return Current(); }
    }
}

/// <summary>A listener on an element node; the node hands each decoded document to it.</summary>
internal abstract class HandlerBase
{
    public abstract void Handle(object sender, NodeEventArgs e);

    internal void Invoke(object sender, NodeEventArgs e)
    {
        Handle(sender, e);
    }
}

/// <summary>A check digit (or check text) computed for one text; GetText returns it.</summary>
internal abstract class EncodedSegment
{
    internal abstract string GetText();

    // The same value under the names the callers use.
    internal string Digits() { return GetText(); }
    internal string GetChecksum() { return GetText(); }
    internal string GetDigits() { return GetText(); }
    internal string GetValue() { return GetText(); }
    internal string ToSelfString() { return GetText(); }
    internal string ᜀ() { return GetText(); }
}

/// <summary>A check digit calculator for one symbology and text; Compute returns the digits.</summary>
internal abstract class CheckDigitBase
{
    internal abstract string Compute();

    // The same value under the names the callers use.
    internal string Calculate() { return Compute(); }
    internal string ComputeCheckDigit() { return Compute(); }
    internal string ComputeCheckDigits() { return Compute(); }
    internal string ᜀ() { return Compute(); }
}

/// <summary>One row of modules of a matrix symbol.</summary>
internal class BitRow
{
    internal bool ᜁ(int index) { return bits[index]; }
    internal void ᜀ(int index, bool value) { bits[index] = value; }

    private readonly bool[] bits;

    internal BitRow(int length)
    {
        bits = new bool[length];
    }

    internal int Length
    {
        get { return bits.Length; }
    }

    internal int Size()
    {
        return bits.Length;
    }

    internal bool Get(int index)
    {
        return bits[index];
    }

    internal void Set(int index, bool value)
    {
        bits[index] = value;
    }

    internal void SetAll(bool value)
    {
        for (int i = 0; i < bits.Length; i++)
        {
            bits[i] = value;
        }
    }
}

/// <summary>A table of values by key (handlers by mode, items by category, ...).</summary>
internal class sprោ : System.Collections.Hashtable
{
    internal object ᜅ(object key) { return this[key]; }
    internal object Get(object key) { return this[key]; }
    internal object ᜎ() { return SyncRoot; }
    internal void ᜂ(object key, object value) { this[key] = value; }
    internal void ᜁ(object key, object value) { this[key] = value; }
    internal bool ᜁ(object key) { return ContainsKey(key); }
}

/// <summary>One stage of a bit stream decoder; returns the next stage (negative ends the run).</summary>
internal abstract class BaseHandler
{
    internal abstract int Process(BitStreamReader reader, ref int position, ref System.Text.StringBuilder result, int mode, int version, ref bool flag, ref System.Collections.ArrayList segments);
}

/// <summary>
/// A polynomial over a GaloisField2, coefficients from the highest degree down, as the
/// Reed-Solomon encoder uses it.
/// </summary>
internal class GaloisPolynomial
{
    private readonly GaloisField2 field;
    private readonly int[] coefficients;

    internal GaloisPolynomial(int[] coefficients)
        : this(GaloisField2.QrCodeField, coefficients)
    {
    }

    internal GaloisPolynomial(GaloisField2 field, int[] coefficients)
    {
        this.field = field;
        int first = 0;
        while (first < coefficients.Length - 1 && coefficients[first] == 0)
        {
            first++;
        }
        this.coefficients = new int[coefficients.Length - first];
        Array.Copy(coefficients, first, this.coefficients, 0, this.coefficients.Length);
    }

    internal int[] Coefficients()
    {
        return coefficients;
    }

    private int Degree
    {
        get { return coefficients.Length - 1; }
    }

    private bool IsZero
    {
        get { return coefficients[0] == 0; }
    }

    internal GaloisPolynomial Multiply(GaloisPolynomial other)
    {
        if (IsZero || other.IsZero)
        {
            return new GaloisPolynomial(field, new int[1]);
        }
        int[] product = new int[coefficients.Length + other.coefficients.Length - 1];
        for (int i = 0; i < coefficients.Length; i++)
        {
            for (int j = 0; j < other.coefficients.Length; j++)
            {
                product[i + j] = GaloisField2.Add(product[i + j], field.Multiply(coefficients[i], other.coefficients[j]));
            }
        }
        return new GaloisPolynomial(field, product);
    }

    internal GaloisPolynomial MultiplyByMonomial(int degree, int coefficient)
    {
        if (coefficient == 0)
        {
            return new GaloisPolynomial(field, new int[1]);
        }
        int[] product = new int[coefficients.Length + degree];
        for (int i = 0; i < coefficients.Length; i++)
        {
            product[i] = field.Multiply(coefficients[i], coefficient);
        }
        return new GaloisPolynomial(field, product);
    }

    /// <summary>Returns the quotient and the remainder.</summary>
    internal GaloisPolynomial[] Divide(GaloisPolynomial divisor)
    {
        GaloisPolynomial quotient = new GaloisPolynomial(field, new int[1]);
        GaloisPolynomial remainder = this;
        int inverseLead = field.Inverse(divisor.coefficients[0]);
        while (remainder.Degree >= divisor.Degree && !remainder.IsZero)
        {
            int degree = remainder.Degree - divisor.Degree;
            int scale = field.Multiply(remainder.coefficients[0], inverseLead);
            int[] term = new int[degree + 1];
            term[0] = scale;
            quotient = quotient.Add(new GaloisPolynomial(field, term));
            remainder = remainder.Add(divisor.MultiplyByMonomial(degree, scale));
        }
        return new GaloisPolynomial[] { quotient, remainder };
    }

    private GaloisPolynomial Add(GaloisPolynomial other)
    {
        int[] longer = coefficients.Length >= other.coefficients.Length ? coefficients : other.coefficients;
        int[] shorter = coefficients.Length >= other.coefficients.Length ? other.coefficients : coefficients;
        int[] sum = new int[longer.Length];
        int offset = longer.Length - shorter.Length;
        Array.Copy(longer, sum, longer.Length);
        for (int i = 0; i < shorter.Length; i++)
        {
            sum[offset + i] = GaloisField2.Add(longer[offset + i], shorter[i]);
        }
        return new GaloisPolynomial(field, sum);
    }
}

/// <summary>A one-to-one map of characters (or codes) that is read both ways.</summary>
internal class CharMap : System.Collections.Hashtable
{
    internal object GetValue(object key) { return this[key]; }

    internal object GetKey(object value)
    {
        foreach (System.Collections.DictionaryEntry pair in this)
        {
            if (Equals(pair.Value, value))
            {
                return pair.Key;
            }
        }
        throw new KeyNotFoundException();
    }
}

/// <summary>A grid of integers read by row and column.</summary>
internal class sprᤪ
{
    private readonly int[,] values;
    private readonly int rows;
    private readonly int columns;

    internal sprᤪ(int[,] values, int rows, int columns)
    {
        this.values = values;
        this.rows = rows;
        this.columns = columns;
    }

    internal int ᜀ() { return rows; }
    internal int ᜁ() { return columns; }
    internal int ᜀ(int row, int column) { return values[row, column]; }
}

/// <summary>Counts (or other values) by key.</summary>
internal class KeyedTable : System.Collections.Hashtable
{
    internal void Put(object key, object value) { this[key] = value; }
    internal void Delete(object key) { Remove(key); }

    internal bool Has(object key) { return ContainsKey(key); }

    internal int GetCount() { return Count; }
    internal System.Collections.ICollection GetKeys() { return Keys; }

    internal object Get(object key) { return this[key]; }
    internal void Set(object key, object value) { this[key] = value; }
}

/// <summary>Designer converter of a label style: shows its properties expanded.</summary>
internal class BarCodeLabelStyleConverter : System.ComponentModel.ExpandableObjectConverter
{
}

/// <summary>Layout metrics of one drawing, in pixels: bar sizes, borders, padding, label and symbol
/// places. The encoders read and set them under the names below.</summary>
internal class FieldDescriptorBase
{
    internal int NarrowBarWidth { get; set; }
    internal int WideBarWidth { get; set; }
    internal int BarHeight { get; set; }
    internal int ShortBarHeight { get; set; }
    internal int AscenderHeight { get; set; }
    internal float Width { get; set; }
    internal float Height { get; set; }
    internal float BorderWidth { get; set; }
    internal float BorderHeight { get; set; }
    internal float PaddingTop { get; set; }
    internal float PaddingBottom { get; set; }
    internal float PaddingLeft { get; set; }
    internal float PaddingRight { get; set; }
    internal float TextMargin { get; set; }
    internal float SupplementSpace { get; set; }
    internal float MainLabelSpacing { get; set; }
    internal float BottomLabelSpacing { get; set; }
    internal SizeF MainLabelSize { get; set; }
    internal SizeF BottomLabelSize { get; set; }
    internal float MainLabelX { get; set; }
    internal float MainLabelY { get; set; }
    internal float BottomLabelX { get; set; }
    internal float BottomLabelY { get; set; }
    internal SizeF SymbolSize { get; set; }
    internal float SymbolX { get; set; }
    internal float SymbolY { get; set; }
    internal float OffsetX { get; set; }
    internal float OffsetY { get; set; }
    internal float RotatedWidth { get; set; }
    internal float RotatedHeight { get; set; }

    internal int ModuleWidth() { return NarrowBarWidth; }
    internal int GetModuleWidth() { return NarrowBarWidth; }
    internal int ᜐ() { return NarrowBarWidth; }
    internal void SetBarWidth(int value) { NarrowBarWidth = value; }
    internal void ᜄ(int value) { NarrowBarWidth = value; }
    internal int GetBarHeight() { return BarHeight; }
    internal int ᜍ() { return BarHeight; }
    internal void SetBarHeight(int value) { BarHeight = value; }
    internal void ᜃ(int value) { BarHeight = value; }
    internal void SetShortBarOffset(int value) { AscenderHeight = value; }
    internal void ᜂ(int value) { AscenderHeight = value; }
    internal void SetShortBarHeight(int value) { ShortBarHeight = value; }
    internal float ᜇ() { return RotatedWidth; }
    internal float alx() { return RotatedHeight; }
    internal float Top() { return SymbolY; }
    internal SizeF TotalSize() { return SymbolSize; }
    internal float BearerWidth() { return BorderWidth; }
}

/// <summary>A whole number of any size, over System.Numerics.BigInteger, in the call forms the
/// postal decoder uses.</summary>
internal struct BigNumber
{
    private readonly System.Numerics.BigInteger value;

    private BigNumber(System.Numerics.BigInteger value) { this.value = value; }

    internal static BigNumber Parse(string text) { return new BigNumber(System.Numerics.BigInteger.Parse(text)); }
    internal static BigNumber FromValue(long number) { return new BigNumber(number); }
    internal static BigNumber Add(BigNumber a, BigNumber b) { return new BigNumber(a.value + b.value); }
    internal static BigNumber Subtract(BigNumber a, BigNumber b) { return new BigNumber(a.value - b.value); }
    internal static BigNumber Multiply(BigNumber a, BigNumber b) { return new BigNumber(a.value * b.value); }
    internal static BigNumber Divide(BigNumber a, BigNumber b) { return new BigNumber(a.value / b.value); }
    internal static BigNumber Remainder(BigNumber a, BigNumber b) { return new BigNumber(a.value % b.value); }
    internal static bool GreaterThan(BigNumber a, BigNumber b) { return a.value > b.value; }
    internal string ToRadixString(uint radix) { return value.ToString(); }
    public override string ToString() { return value.ToString(); }
}

/// <summary>Line spacings of the image sweeps, in pixels: the smallest and largest spacing a
/// caller may ask for, the spacing of the row and column sweeps, and the fewest matching lines.</summary>
internal static class ScanDefaults
{
    internal const int Offset = 1;
    internal const int Multiplier = 3;
    internal const int Spacing = 20;
    internal const int PrimaryMode = 3;
    internal const int SecondaryMode = 3;
}

/// <summary>Digit patterns of the bar-height codes, five bars a digit (H full height, L half):
/// the first table has two full bars a digit (POSTNET), the second three (PLANET).</summary>
internal static class StringHelper
{
    internal static readonly KeyedTable FirstTable = Build("HHLLL", "LLLHH", "LLHLH", "LLHHL", "LHLLH", "LHLHL", "LHHLL", "HLLLH", "HLLHL", "HLHLL");
    internal static readonly KeyedTable SecondTable = Build("LLHHH", "HHHLL", "HHLHL", "HHLLH", "HLHHL", "HLHLH", "HLLHH", "LHHHL", "LHHLH", "LHLHH");

    private static KeyedTable Build(params string[] patterns)
    {
        KeyedTable table = new KeyedTable();
        for (int digit = 0; digit < patterns.Length; digit++)
        {
            table.Set(patterns[digit], (char)('0' + digit));
        }
        return table;
    }
}

/// <summary>Which symbologies draw the control's own display text under the bars: the
/// two-dimensional ones, whose data is not printed as it stands.</summary>
internal static class SymbologyRules
{
    internal static bool SupportsDisplayText(CodeValue symbology)
    {
        switch (symbology)
        {
            case CodeValue.QrCode:
            case CodeValue.MicroQr:
            case CodeValue.DataMatrix:
            case CodeValue.Pdf417:
            case CodeValue.Aztec:
            case CodeValue.MaxiCode:
                return true;
        }
        return false;
    }
}

/// <summary>A list of decimal values (module widths, scales).</summary>
internal class FloatList : List<float>
{
    internal float GetAt(int index) { return this[index]; }
    internal float Total()
    {
        float sum = 0f;
        foreach (float value in this)
        {
            sum += value;
        }
        return sum;
    }
    /// <summary>The value met most often (the first of them on a tie).</summary>
    internal float GetMode()
    {
        float mode = Count > 0 ? this[0] : 0f;
        int best = 0;
        foreach (float value in this)
        {
            int count = FindAll(v => v == value).Count;
            if (count > best)
            {
                best = count;
                mode = value;
            }
        }
        return mode;
    }

    internal float Get(int index) { return this[index]; }
    internal float ValueAt(int index) { return this[index]; }
    internal void Set(int index, float value) { this[index] = value; }
}

/// <summary>Resampling of a run row into rows at other module scales, tried on found regions.
/// The resampling stands in no folder: it offers no extra rows, so the decoders read the row as
/// it stands.</summary>
internal static class Encoder
{
    internal enum EncodeMode
    {
        Normal,
        Alternate,
        Forward,
        Backward
    }

    internal static ElementList Expand(ScaledIntList row, EncodeMode mode, Element symbology) { return null; }

    internal static ElementList Encode(ScaledIntList row, EncodeMode mode, Element symbology) { return null; }
}

/// <summary>Length of the character count field of a QR code segment, by mode indicator
/// (1 numeric, 2 alphanumeric, 4 byte, 8 kanji) and symbol version, as the QR standard sets it.</summary>
internal static class sprិ
{
    internal static int ᜀ(int mode, int version)
    {
        int size = version <= 9 ? 0 : (version <= 26 ? 1 : 2);
        switch (mode)
        {
            case 1:
                return new int[] { 10, 12, 14 }[size];
            case 2:
                return new int[] { 9, 11, 13 }[size];
            case 4:
                return new int[] { 8, 16, 16 }[size];
            case 8:
                return new int[] { 8, 10, 12 }[size];
        }
        return 0;
    }
}
