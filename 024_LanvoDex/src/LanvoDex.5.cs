/*
 * Holds several helpers: a segment node that gathers bytes into a string, a hashtable-backed
 * string set with a freeze flag, an abstract context wrapper, two plain data holders, and a
 * formatter that turns per-index spacing values into one delimited text line. TextSegmentWriter
 * adds to its buffer in AppendByte and exposes the text only after Finish2; Reset clears both.
 * ReportFormatter walks the indices its base reports, skips indices whose character is not valid
 * in XML, and trims trailing semicolons from the result.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Text;

internal class TextSegmentWriter : SegmentNode
{
    private string collectedText;
    private System.Text.StringBuilder buffer;

    /// <summary>
    /// Match mode is turned on, and the start and end markers come from the same call with the same
    /// key.
    /// </summary>
    public TextSegmentWriter(SegmentNode parent, byte[] data) : base(parent, data)
    {
        int key = 7;
        SetMatchMode(true);
        EndMarkers = new byte[][] { System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", key)) };
        StartMarkers = new byte[][] { System.Text.Encoding.ASCII.GetBytes(LanvoDex.Actions.PdfNamedAction.b("", key)) };
        buffer = new System.Text.StringBuilder();
    }

    public string GetCollectedText()
    {
        return collectedText;
    }

    public void SetCollectedText(string value)
    {
        collectedText = value;
    }

    /// <summary>
    /// The builder is replaced and the text is set to null, so GetCollectedText returns null until
    /// Finish2 runs again.
    /// </summary>
    public override void Reset()
    {
        collectedText = null;
        buffer = new System.Text.StringBuilder();
        base.InitializeState();
    }

    /// <summary>
    /// Each byte is decoded as ASCII on its own, so .NET's ASCII decoder turns any byte above 127
    /// into '?'.
    /// </summary>
    protected override void AppendByte(int index)
    {
        buffer.Append(System.Text.Encoding.ASCII.GetString(new byte[] { Data[index] }));
        base.Advance(index);
    }

    /// <summary>
    /// Collected text only becomes visible here. Before this call the getter returns the previous
    /// value, or null after Reset.
    /// </summary>
    protected override void Finish2()
    {
        collectedText = buffer.ToString();
        base.Finish();
    }
}

internal class StringSet : System.Collections.IEnumerable
{
    private bool frozen;
    private System.Collections.Hashtable items;

    public StringSet()
    {
        items = new System.Collections.Hashtable();
    }

    /// <summary>
    /// Hashtable.Add throws on a duplicate key or a null key, so adding a string that is already
    /// present fails rather than being ignored.
    /// </summary>
    public void Add(string value)
    {
        items.Add((object)value, (object)value);
    }

    public void Remove(string value)
    {
        items.Remove((object)value);
    }

    public bool Contains(string value)
    {
        return items.ContainsKey((object)value);
    }

    public int Count
    {
        get { return items.Keys.Count; }
    }

    public void Clear()
    {
        items.Clear();
    }

    /// <summary>
    /// The flag is only stored. Add, Remove and Clear do not read it.
    /// </summary>
    public bool IsFrozen
    {
        get { return frozen; }
    }

    internal void Unfreeze()
    {
        frozen = false;
    }

    internal void Freeze()
    {
        frozen = true;
    }

    /// <summary>
    /// Keys and values are the same strings. Hashtable enumeration order is not insertion order.
    /// </summary>
    public System.Collections.IEnumerator GetEnumerator()
    {
        return items.Keys.GetEnumerator();
    }
}

/// <summary>
/// Every context property and Attach are passed straight to the wrapped context, so subclasses only
/// need to supply ApplyFilter.
/// </summary>
internal abstract class DelegatingFilter : IDocumentContext
{
    private IDocumentContext inner;

    public abstract void ApplyFilter(string value);

    public DelegatingFilter(IDocumentContext inner)
    {
        this.inner = inner;
    }

    public StreamHandle Document
    {
        get { return inner.Document; }
    }

    public PageResources2 Page
    {
        get { return inner.Page; }
    }

    public AnnotationList2 Resources
    {
        get { return inner.Resources; }
    }

    public DestinationRef2 Options
    {
        get { return inner.Options; }
    }

    public OutlineTree Parent
    {
        get { return inner.Parent; }
    }

    public IMessageSink2 MessageSink
    {
        get { return inner.MessageSink; }
    }

    public FontCollection Cache
    {
        get { return inner.Cache; }
    }

    public void Attach(SegmentedByteBuffer buffer)
    {
        inner.Attach(buffer);
    }
}

internal class GlyphMetrics2
{
    public int width;
    public int height;
    public int depth;
    public int offset;
    public int length;
    public int extent;
    public int span;
    public int pitch;
    public int stride;
    public int limit;

    public GlyphMetrics2()
    {
    }
}

/// <summary>
/// Both tables have 256 entries indexed by a byte value, and every entry is zero until it is
/// filled.
/// </summary>
internal class ConversionTables
{
    internal ushort[] ForwardTable;
    internal ushort[] ReverseTable;

    public ConversionTables()
    {
        ForwardTable = new ushort[256];
        ReverseTable = new ushort[256];
    }
}

internal class ReportFormatter : ReportWriter.GlyphSpacings
{
    private static System.Globalization.CultureInfo formatCulture;

    internal ReportFormatter(ReportWriter writer) : base(writer)
    {
    }

    /// <summary>
    /// For example, a value of 12.5 with a total of 50 gives 12.5*100/50 = 25, rounded to four
    /// decimals and formatted with the static culture. A zero total yields infinity or NaN, which
    /// Math.Round passes through.
    /// </summary>
    private string FormatPercent(float value, float total)
    {
        int key = 15;
        double percent = System.Math.Round((double)(value * 100f / total), 4);
        return percent.ToString(LanvoDex.Actions.PdfNamedAction.b("", key), (System.IFormatProvider)formatCulture);
    }

    /// <summary>
    /// Accepts tab, LF and CR, then 0x20–0xD7FF, 0xE000–0xFFFD and 0x10000–0x10FFFF. For example,
    /// 55296 (a surrogate) lies between 55295 and 57344, so it returns false.
    /// </summary>
    private bool IsValidXmlChar(int codePoint)
    {
        if (codePoint == 9 || codePoint == 10 || codePoint == 13)
        {
            return true;
        }
        if (codePoint < 32)
        {
            return false;
        }
        if (codePoint <= 55295)
        {
            return true;
        }
        if (codePoint < 57344)
        {
            return false;
        }
        if (codePoint <= 65533)
        {
            return true;
        }
        if (codePoint < 65536)
        {
            return false;
        }
        return codePoint <= 1114111;
    }

    internal string BuildOutput(float scale, string text)
    {
        ReportWriter.ReportItem item = default(ReportWriter.ReportItem);
        float first = default(float), second = default(float), third = default(float);
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        int key = 12;
        // The loop is bounded by GetSpacingCount, but text is indexed with the same index, so a
        // non-empty text shorter than that count throws. A null or empty text turns filtering off.
        for (int index = 0; index < GetSpacingCount(); index++)
        {
            if (!string.IsNullOrEmpty(text) && !IsValidXmlChar((int)text[index]))
            {
                continue;
            }
            item = GetItem(index);
            if (item != null)
            {
                // A primary code of 1 is left out, and the secondary code is written only when the
                // primary is written.
                if (item.GetPrimaryCode() != 1)
                {
                    builder.Append(LanvoDex.Actions.PdfNamedAction.b("", key) + item.GetPrimaryCode());
                    if (item.GetSecondaryCode() != 1)
                    {
                        builder.Append(LanvoDex.Actions.PdfNamedAction.b("", key) + item.GetSecondaryCode());
                    }
                    builder.Append(LanvoDex.Actions.PdfNamedAction.b("", key));
                }
                builder.Append(item.GetName());
            }
            first = GetPrimarySpacing(index);
            second = GetSecondarySpacing(index);
            third = GetTertiarySpacing(index);
            // -1 means no primary value and 0 means no secondary or tertiary value. A bare
            // separator keeps the field positions aligned when later values follow. For example,
            // first -1, second 0 and third 2 write two bare separators and then the third value.
            if (first != -1f)
            {
                builder.Append(LanvoDex.Actions.PdfNamedAction.b("", key) + FormatPercent(first, scale));
            }
            else if (second != 0f || third != 0f)
            {
                builder.Append(LanvoDex.Actions.PdfNamedAction.b("", key));
            }
            if (second != 0f)
            {
                builder.Append(LanvoDex.Actions.PdfNamedAction.b("", key) + FormatPercent(second, scale));
            }
            else if (third != 0f)
            {
                builder.Append(LanvoDex.Actions.PdfNamedAction.b("", key));
            }
            if (third != 0f)
            {
                builder.Append(LanvoDex.Actions.PdfNamedAction.b("", key) + FormatPercent(third, scale));
            }
            builder.Append(LanvoDex.Actions.PdfNamedAction.b("", key));
        }
        // Only semicolons at the very end of the whole string are removed, not those between
        // entries.
        return builder.ToString().TrimEnd(new char[] { ';' });
    }

    /// <summary>
    /// The culture is built once from a decoded name. An unknown name makes the CultureInfo
    /// constructor throw, which fails the type's static initialization.
    /// </summary>
    static ReportFormatter()
    {
        int key = 2;
        formatCulture = new System.Globalization.CultureInfo(LanvoDex.Actions.PdfNamedAction.b("", key));
    }
}
