using System;
using System.Collections.Generic;
using System.IO;
using LanvoDex;
using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.Security;

#if LANVODEX_015_XREF_WRITER
// Out: a cross-reference table writer (offsets of 015's writer objects) named by no compiled file.
internal class PdfXrefWriter : PdfStreamContent
{
    // Fields
    private OffsetTable offsets;
    private System.IO.MemoryStream buffer;
    private System.IO.StreamWriter streamWriter;
    private PdfWriter2 writer;
    private PdfDocumentBase document;

    // Methods
    internal int ObjectCount
    {
        get
        {
            return this.offsets.Count;
        }
    }

    internal PdfXrefWriter(PdfDocumentBase document)
    {
        if (document == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 13));
        }
        this.document = document;
        this.buffer = new MemoryStream(1000);
        this.writer = new ObjectWriter(this.buffer);
        this.writer.__n4e07408562bedb8b60ce05c1(this.document);
        this.offsets = new OffsetTable(16);
    }

    public void WriteObject(IFlagHolder obj, IndirectReference reference)
    {
        long position = this.writer.__n4e07408562bedb8b60ce05c1();
        this.offsets[position] = reference.ObjectNumber;
        PdfSecurity security = this.document.Security;
        bool enabled = security.Enabled;
        security.Enabled = false;
        obj.__n4e07408562bedb8b60ce05c1(this.writer);
        security.Enabled = enabled;
        this.writer.__n4e07408562bedb8b60ce05c1(PdfNamedAction.b("", 17));
    }

    public int GetOffset(long offset)
    {
        return this.offsets.__nb17ef6d19c7a5b1ee83b907c(offset);
    }

    public override void Save(PdfWriter2 writer)
    {
        using (MemoryStream stream = new MemoryStream((int)this.buffer.Length + 100))
        {
            using (this.streamWriter = new StreamWriter(stream))
            {
                this.WriteEntries();
                this.streamWriter.Flush();
                this[PdfNamedAction.b("", 16)] = new PdfNumber(this.streamWriter.BaseStream.Position);
                this.WriteBuffer();
                this.streamWriter.Flush();
                this.SetContentBytes(stream.ToArray());
            }
        }
        this[PdfNamedAction.b("", 16)] = new PdfNumber(this.offsets.Count);
        this[PdfNamedAction.b("", 16)] = new PdfName(PdfNamedAction.b("", 16));
        base.WriteObject(writer);
    }

    private void WriteBuffer()
    {
        byte[] bytes = this.buffer.ToArray();
        this.streamWriter.BaseStream.Write(bytes, 0, bytes.Length);
    }

    private void WriteEntries()
    {
        foreach (long offset in this.offsets.__nb7a56873cd771f2c446d369b())
        {
            this.streamWriter.Write(this.offsets[offset]);
            this.streamWriter.Write(PdfNamedAction.b("", 14));
            this.streamWriter.Write(offset);
            this.streamWriter.Write(PdfNamedAction.b("", 14));
        }
    }

    // Nested Types
    private class OffsetEntry
    {
        // Fields
        internal IFlagHolder Value;
        internal int Generation;

        // Methods
        internal OffsetEntry(IFlagHolder value)
        {
            this.Value = value;
            this.Generation = 0;
        }
    }
}
#endif

#if LANVODEX_015_XREF_WRITER
// Out with 015 XrefWriter (LanvoDex.Front.props): the writer's transparency group settings, named by no compiled file.
internal partial class TransparencySettings : IFlagProvider
{
    // Fields
    private PdfDictionary dictionary = new PdfDictionary();

    // Properties
    public float FillAlpha
    {
        get
        {
            return this.uux(PdfNamedAction.b("", 16));
        }
    }

    public float StrokeAlpha
    {
        get
        {
            return this.uux(PdfNamedAction.b("", 10));
        }
    }

    public PdfBlendMode BlendMode
    {
        get
        {
            string name = this.__n4e07408562bedb8b60ce05c1(PdfNamedAction.b("", 0));
            return (PdfBlendMode)Enum.Parse(typeof(PdfBlendMode), name, true);
        }
    }

    IFlagHolder IFlagProvider.Flag
    {
        get
        {
            return this.dictionary;
        }
    }

    // Methods
    public TransparencySettings(float fillAlpha, float strokeAlpha, PdfBlendMode blendMode)
    {
        if (fillAlpha < 0f)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 10), PdfNamedAction.b("", 10));
        }
        if (strokeAlpha < 0f)
        {
            throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 10), PdfNamedAction.b("", 10));
        }
        if (PdfNewDocument.ConformanceLevel == PdfConformanceLevel.Pdf_A1B)
        {
            fillAlpha = (fillAlpha == 0f) ? 1f : fillAlpha;
            strokeAlpha = (strokeAlpha == 0f) ? 1f : strokeAlpha;
            blendMode = PdfBlendMode.Normal;
        }
        this.dictionary.izq(PdfNamedAction.b("", 10), fillAlpha);
        this.dictionary.izq(PdfNamedAction.b("", 10), strokeAlpha);
        this.dictionary.izq(PdfNamedAction.b("", 10), blendMode.ToString());
    }

    public override bool Equals(object obj)
    {
        bool result = false;
        if (obj != null)
        {
            TransparencySettings other = obj as TransparencySettings;
            if (other != null)
            {
                result = true;
                result &= other.FillAlpha == this.FillAlpha;
                result &= other.StrokeAlpha == this.StrokeAlpha;
                result &= other.BlendMode == this.BlendMode;
            }
        }
        return result;
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }
}
#endif

internal class TextMetrics2 : ICloneable
{
    // Fields
    public float Width;
    public float Height;
    public bool Bold;
    public short Flags;
    public short Weight;
    public string FontName;
    internal string FamilyName;
    public string Text;
    public float Ascent;
    public float Descent;
    public int Leading;
    public int Size;
    public int Depth;
    public float SubscriptScale;
    public float SuperscriptScale;
    private WidthTable widths;

    // Methods
    public TextMetrics2()
    {
    }

    public float GetWidth(PdfStringFormat format)
    {
        return this.Width * 0.001f * this.GetScale(format);
    }

    public float GetHeight(PdfStringFormat format)
    {
        return this.Height * 0.001f * this.GetScale(format);
    }

    public float GetDepth(PdfStringFormat format)
    {
        return this.Depth * 0.001f * this.GetScale(format);
    }

    public float GetExtent(PdfStringFormat format)
    {
        return this.GetWidth(format) + Math.Abs(this.GetHeight(format)) + this.GetDepth(format);
    }

    public float GetScale(PdfStringFormat format)
    {
        float scale = this.Ascent;
        if (format != null)
        {
            switch (format.SubSuperScript)
            {
                case PdfSubSuperScript.SuperScript:
                    scale /= this.SuperscriptScale;
                    break;
                case PdfSubSuperScript.SubScript:
                    scale /= this.SubscriptScale;
                    break;
            }
        }
        return scale;
    }

    public object Clone()
    {
        TextMetrics2 clone = (TextMetrics2)this.MemberwiseClone();
        clone.SetWidths(this.GetWidths().Duplicate());
        return clone;
    }

    public WidthTable GetWidths()
    {
        return this.widths;
    }

    public void SetWidths(WidthTable value)
    {
        this.widths = value;
    }
}

internal abstract class WidthTable : ICloneable
{
    // Methods
    protected WidthTable()
    {
    }

    public abstract WidthTable Duplicate();

    internal abstract PdfArray ToPdfArray();

    object ICloneable.Clone()
    {
        return this.Duplicate();
    }

    // Properties
    public abstract int this[int index] { get; }

    public abstract int Count { get; }
}

#if LANVODEX_015_XREF_WRITER
// Out with 015 XrefWriter (LanvoDex.Front.props): the writer's /W width arrays (ArrayWidthTable, ListWidthTable over
// IWidthRange, which no file holds, WidthRange), named by no compiled file; their base WidthTable stays.
internal class ArrayWidthTable : WidthTable
{
    // Fields
    private int[] widths;

    // Methods
    internal ArrayWidthTable(int[] widths)
    {
        if (widths == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 7));
        }
        this.widths = widths;
    }

    public override WidthTable Duplicate()
    {
        ArrayWidthTable table = this.MemberwiseClone() as ArrayWidthTable;
        table.widths = (int[])this.widths.Clone();
        return table;
    }

    internal override PdfArray ToPdfArray()
    {
        PdfArray array = new PdfArray(this.widths);
        return array;
    }

    // Properties
    public override int this[int index]
    {
        get
        {
            if (index < 0 || index >= this.widths.Length)
            {
                throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 6), PdfNamedAction.b("", 6));
            }
            return this.widths[index];
        }
    }

    public override int Count
    {
        get
        {
            return this.widths.Length;
        }
    }
}

internal class ListWidthTable : WidthTable
{
    // Fields
    private List<IWidthRange> ranges;
    private int capacity;

    // Methods
    public ListWidthTable(int capacity)
    {
        this.ranges = new List<IWidthRange>();
        this.capacity = capacity;
    }

    public void Add(IWidthRange range)
    {
        if (range == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 12));
        }
        this.ranges.Add(range);
    }

    public override WidthTable Duplicate()
    {
        ListWidthTable table = this.MemberwiseClone() as ListWidthTable;
        table.ranges = new List<IWidthRange>(this.ranges.Count);
        foreach (IWidthRange range in this.ranges)
        {
            table.ranges.Add(range.Duplicate());
        }
        return table;
    }

    internal override PdfArray ToPdfArray()
    {
        PdfArray array = new PdfArray();
        foreach (IWidthRange range in this.ranges)
        {
            range.__n5feceb66ffc86f38d952786c(array);
        }
        return array;
    }

    // Properties
    public int Capacity
    {
        get
        {
            return this.capacity;
        }
    }

    public override int this[int index]
    {
        get
        {
            int width = this.Capacity;
            foreach (IWidthRange range in this.ranges)
            {
                if (index >= range.__n5feceb66ffc86f38d952786c() && index <= range.GetEnd())
                {
                    width = range[index];
                }
            }
            return width;
        }
    }

    public override int Count
    {
        get
        {
            return this.ranges.Count;
        }
    }
}

internal class WidthRange : IWidthRange
{
    // Fields
    private int start;
    private int end;
    private int width;

    // Methods
    public WidthRange(int start, int end, int width)
    {
        if (start > end)
        {
            throw new ArgumentException(PdfNamedAction.b("", 13));
        }
        this.start = start;
        this.end = end;
        this.width = width;
    }

    internal override int __n5feceb66ffc86f38d952786c()
    {
        return this.start;
    }

    internal override int GetEnd()
    {
        return this.end;
    }

    internal override void __n5feceb66ffc86f38d952786c(PdfArray array)
    {
        array.Add(new PdfNumber(this.__n5feceb66ffc86f38d952786c()));
        array.Add(new PdfNumber(this.GetEnd()));
        array.Add(new PdfNumber(this.width));
    }

    internal override IWidthRange Duplicate()
    {
        IWidthRange range = this.MemberwiseClone() as IWidthRange;
        return range;
    }

    // Properties
    internal override int this[int index]
    {
        get
        {
            if (index < this.__n5feceb66ffc86f38d952786c() || index > this.GetEnd())
            {
                throw new ArgumentOutOfRangeException(PdfNamedAction.b("", 2), PdfNamedAction.b("", 2));
            }
            return this.width;
        }
    }
}
#endif
