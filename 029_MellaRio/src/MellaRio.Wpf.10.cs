/*
 * CellEntry2 ties one entry of a CellRangeCollection2 to a ShapeWrapper built from the parent
 * worksheet's Sorting() result. It forwards nearly all of its public properties either to that
 * wrapper or to the RangeSegmenter the wrapper returns from GetProps(). Render writes row-format
 * settings, derived from the span and width fields, onto the wrapper's context. RecordList6 is a
 * typed CollectionBase of ReferenceKey items that can append freely or only when no equivalent
 * item is already stored.
 */
using System;
using System.Collections;

internal class CellEntry2
{
    #region  Fields and constructors
    private ShapeWrapper body;
    private CellRangeCollection2 parent;
    private bool isSpanned;
    private string label;
    private int span;
    private short width;

    public string Label
    {
        get
        {            
            return label;
        }
        set
        {
            label = value;
        }
    }

    /// <summary>
    /// Builds an unspanned entry: span and width keep their default of zero, so Render takes its
    /// span-zero branch and computes byteLength 1. The label comes from the worksheet's
    /// Records().NextKey(), which is called once per construction.
    /// </summary>
    internal CellEntry2(CellRangeCollection2 book)
    {
        parent = book;
        Worksheet2 drawing = parent.Worksheet;
        body = new ShapeWrapper(drawing.Sorting(), this);
        isSpanned = false;
        label = parent.Worksheet.Records().NextKey();
    }

    /// <summary>
    /// Builds a spanned entry; analysisType goes through the same narrowing cast as the Width
    /// setter.
    /// </summary>
    internal CellEntry2(CellRangeCollection2 book,int length, int analysisType)
    {
        isSpanned = true;
        span = length;
        width = (short)analysisType;
        parent = book;
        Worksheet2 drawing = parent.Worksheet;
        body = new ShapeWrapper(drawing.Sorting(), this);
        label = parent.Worksheet.Records().NextKey();
    }
    #endregion
    #region  Properties
    internal bool IsSpanned
    {
        get{return isSpanned;}
        set{isSpanned = value;}
    }

    /// <summary>
    /// Calls Body.GetProps() on every access, and Text, Note, Options, Flags, Font, Fill, Border,
    /// GetRange, ListItems and DefaultOptions all go through it.
    /// </summary>
    internal RangeSegmenter Format
    {
        get { return Body.GetProps(); }
    }


    /// <summary>
    /// Sets Kind to ScaleMode.None first, then Level, Index, Span and Count, each on a row format
    /// fetched again from body.Context.
    /// </summary>
    internal void Render()
    {
        // Both branches below reassign this value before it is read.
        int byteLength = width + 1;
        body.Context.GetRowFormat().Kind(ScaleMode.None);

        // Span 0 gives level 1. A span up to 1048570 passes span - 1 to ComputeSpanLength, so span
        // 10 passes 9. A larger span passes span - 5.
        if (span == 0)
        {
            body.Context.GetRowFormat().Level(1);
        }
        else if (span <= 1048570)
        {
            body.Context.GetRowFormat().Level(body.ComputeSpanLength(0, 0, span - 1, 0x69));
        }
        else
        {
            body.Context.GetRowFormat().Level(body.ComputeSpanLength(0, 0, span - 5, 0x69));
        }

        // Width 10 gives byteLength 11, while width 16381 gives 16378; the result is the third
        // argument to SumSpanHeight.
        if (width <= 16380)
        {
            byteLength = width + 1;
        }
        else
        {
            byteLength = width - 3;
        }
        body.Context.GetRowFormat().Index(body.SumSpanHeight(0, 0, byteLength, 0xf0));
        body.Context.GetRowFormat().Span(0x80);
        body.Context.GetRowFormat().Count(0x4a);
    }
    #endregion
    #region  Methods
    public ShapeWrapper Body
    {
        get
        {            
            return body;
        }
    }

    public int Span
    {
        get
        {            
            return span;
        }
        internal set
        {
            span = value;
        }
    }

    public int Width
    {
        get
        {            
            return width;
        }
        // The narrowing cast to short wraps out-of-range values in an unchecked context, so 40000
        // is stored as -25536.
        internal set
        {
            width = (short)value;
        }
    }

    public string Text
    {
        get { return Format.Text(); }
        set { Format.Text(value); }
    }

    public string Note
    {
        get { return Format.Title; }
        set { Format.Title = value; }
    }

    public FontInfo2 Options
    {
        get { return Format.Range(); }
    }

    public CellReference GetRange(int nInterations, int nFactor)
    {
        return Format.FindOrAddSegment(nInterations, nFactor);
    }

    public ArrayList ListItems()
    {
        return Format.Segments();
    }
    internal FontInfo2 DefaultOptions()
    {
        return Format.CurrentRange();
    }

    internal int Flags
    {
        get
        {
            return Format.Span();
        }
        set 
        { 
            Format.Span(value); 
        }
    }

    /// <summary>
    /// Inverts the wrapper's hidden flag, so assigning true calls IsHidden(false).
    /// </summary>
    public bool IsVisible
    {
        get
        {
            return !body.IsHidden();
        }
        set
        {
            body.IsHidden(!value);
        }
    }

    public BlendMode Font
    {
        get
        {            
            return Format.Mode();
        }
        set
        {
            Format.Mode(value);
        }
    }

    public ItemKind Fill
    {
        get
        {
            return Format.Kind();
        }
        set
        {
            Format.Kind(value);
        }
    }

    public ItemKind Border
    {
        get
        {
            return Format.Alignment();
        }
        set
        {
            Format.Alignment(value);
        }
    }

    /// <summary>
    /// Copies format settings, the spanned flag and the label, but leaves this entry's span, width
    /// and wrapper as they were, so both entries end up with the same label string.
    /// </summary>
    internal void CopyFrom(CellEntry2 source)
    {
        Format.CopyFrom(source.Format);
        isSpanned = source.isSpanned;
        label = source.label;
    }


    public bool IsLocked
    {
        get
        {            
            return body.Locked;
        }
        set
        {            
            body.Locked = value;
        }
    }

    public double Height
    {
        get
        {            
            return Body.GetHeightCharacters();
        }
        set
        {            
            Body.SetHeightCharacters(value);
        }
    }

    /// <summary>
    /// Margin maps to the wrapper's width in characters, Padding to its width in units, and Scale
    /// to its height in units.
    /// </summary>
    public double Margin
    {
        get
        {            
            return Body.GetWidthCharacters();
        }
        set
        {            
            Body.SetWidthCharacters(value);
        }
    }

    public double Padding
    {
        get
        {            
            return Body.GetWidthUnits();
        }
        set
        {            
            Body.SetWidthUnits(value);
        }
    }

    public double Scale
    {
        get
        {            
            return Body.GetHeightUnits();
        }
        set
        {            
            Body.SetHeightUnits(value);
        }
    }
    #endregion
}

internal class RecordList6 : CollectionBase
{
    #region  Constructors
    /// <summary>
    /// Defaults to true; the parameterless constructor keeps that value, while the other
    /// constructor takes the caller's.
    /// </summary>
    private bool rny = true;

    internal RecordList6(bool detectImageByteLength)
    {
        rny = detectImageByteLength;
    }

    internal RecordList6()
    {
        rny = true;
    }
    #endregion

    #region  Methods
    /// <summary>
    /// Adds a new item into collection.
    /// </summary>
    /// <param name="paramsDataImage">New item.</param>
    internal void Add(ReferenceKey paramsDataImage)
    {
        // Performs no duplicate check; AddUnique skips items equivalent to stored ones.
        InnerList.Add(paramsDataImage);
    }

    /// <summary>
    /// Appends a new item at end of collection unless an equivalent item is already present.
    /// </summary>
    /// <param name="paramsDataImage">New item.</param>
    internal void AddUnique(ReferenceKey paramsDataImage)
    {
        int index = 0;

        // This is a linear scan, costing one IsEquivalentTo call per non-null stored item. Null
        // entries are skipped rather than compared, and the first equivalent match returns without
        // adding.
        while (index < Count)
        {
            if (this[index] != null && this[index].IsEquivalentTo(paramsDataImage))
                return;
            index++;
        }

        InnerList.Add(paramsDataImage);
    }

    /// <summary>
    /// Gets element by index in collection.
    /// </summary>
    public ReferenceKey this[int index]
    {
        get
        {
            // An index outside 0 to Count - 1 throws ArgumentOutOfRangeException from the
            // underlying ArrayList.
            return (ReferenceKey)(InnerList[index]);
        }
    }
    #endregion
}
