// One bfrange entry of the ToUnicode CMap 015 CMap.cs writes (GetRanges/WriteRanges): codes Start..End mapped to Unicode (hex text)
// rising by one per code; written from those callers. 015 CodeRange.cs (an order/low/high IComparable) is another sense.
using System.Globalization;

internal class CodeRange
{
    private int start;

    private int end;

    private string unicode;

    public CodeRange(int start, int end, string unicode)
    {
        this.start = start;
        this.end = end;
        this.unicode = unicode;
    }

    public int Start
    {
        get { return start; }
        set { start = value; }
    }

    public int End
    {
        get { return end; }
        set { end = value; }
    }

    public string Unicode
    {
        get { return unicode; }
    }

    // More than one 16-bit unit (CMap.cs's own test: hex text longer than 4 digits), which a rising range cannot hold.
    public bool IsMultiUnit()
    {
        return unicode.Length > 4;
    }

    // The Unicode value of the first code less that code: code + delta is each code's value in the range.
    public int GetDelta()
    {
        return int.Parse(unicode, NumberStyles.HexNumber) - start;
    }
}
