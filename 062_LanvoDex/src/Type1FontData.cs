/*
 * Holds the state of one Type 1 font as settable properties, each a direct wrapper over a private
 * field with no checks or derived values, so callers can fill and read them in any order. The
 * constructor gives every reference field except the name and the data a fresh default object, so
 * only those two start null.
 */
using System;

internal class Type1FontData
{
    private StringList header;
    private FontDescriptor metrics;
    private string name;
    /// <summary>
    /// Marked obsolete, yet the constructor still creates it and LegacyTable still exposes it.
    /// </summary>
    [Obsolete("please use Type1Font.Encoding instead")]
    private CacheEntry legacyTable;
    private int flags;
    private int count;
    private FontMatrixHolder fontMatrix;
    private SampleSet boundingBox;
    private int index;
    private TextValue widths;
    private double scale;
    private FontInfo context;
    private CharsetTable charset;
    private byte[] data;

    public Type1FontData()
    {
        header = new StringList();
        metrics = new FontDescriptor();
        legacyTable = new CacheEntry();
        fontMatrix = new FontMatrixHolder();
        boundingBox = new SampleSet();
        widths = new TextValue();
        context = new FontInfo();
        charset = new CharsetTable();
        // The six values 1, 0, 0, 1, 0, 0 form an identity matrix, so a font whose matrix is never
        // set maps coordinates unchanged.
        fontMatrix.Values = new double[]
    {
        1,
        0,
        0,
        1,
        0,
        0
    };
        // The bounding box starts as four zeros, an empty box, until real values are assigned.
        boundingBox.Samples = new double[]
    {
        0,
        0,
        0,
        0
    };
    }

    /// <summary>
    /// The getter returns the same array reference the setter received, and it is null until
    /// something is assigned.
    /// </summary>
    public byte[] Data
    {
        get { return data; }
        set { data = value; }
    }

    public StringList Header
    {
        get { return header; }
        set { header = value; }
    }

    public FontDescriptor Metrics
    {
        get { return metrics; }
        set { metrics = value; }
    }

    public string Name
    {
        get { return name; }
        set { name = value; }
    }

    public CacheEntry LegacyTable
    {
        get { return legacyTable; }
        set { legacyTable = value; }
    }

    public int Flags
    {
        get { return flags; }
        set { flags = value; }
    }

    public int Count
    {
        get { return count; }
        set { count = value; }
    }

    public FontMatrixHolder FontMatrix
    {
        get { return fontMatrix; }
        set { fontMatrix = value; }
    }

    public SampleSet BoundingBox
    {
        get { return boundingBox; }
        set { boundingBox = value; }
    }

    public int Index
    {
        get { return index; }
        set { index = value; }
    }

    public TextValue Widths
    {
        get { return widths; }
        set { widths = value; }
    }

    public double Scale
    {
        get { return scale; }
        set { scale = value; }
    }

    public FontInfo Context
    {
        get { return context; }
        set { context = value; }
    }

    public CharsetTable Charset
    {
        get { return charset; }
        set { charset = value; }
    }
}
