/*
 * Serializes a list of items into a rewound in-memory content stream by passing them through an
 * ElementConverter into a ContentWriter, either across Begin, Write and Finish calls or in one
 * CreateStream call; both paths first set the document's two settings flags. Alongside this sit a
 * 256-entry gamma lookup table, a builder that collects seven points into two three-point curves,
 * a content source over a byte array, and a writer that emits an index block as a position, a
 * count and payload.
 */
using System;
using System.Collections;
using System.IO;

internal class ContentStreamBuilder
{
    private ElementConverter converter;
    private ContentWriter writer;
    /// <summary>
    /// Must run before Write or Finish, since converter and writer stay null until here; the
    /// settings flags are set before the writer is created and begun.
    /// </summary>
    public void Begin(RenderDocument document)
    {
        converter = new ElementConverter();
        document.GetSettings().SetSecondFlag(value: true);
        document.GetSettings().SetFirstFlag(value: true);
        writer = new ContentWriter(document, new MemoryStream());
        writer.Begin();
    }

    /// <summary>
    /// Can be called repeatedly between Begin and Finish, so several item lists append to the same
    /// writer.
    /// </summary>
    public void Write(ArrayList items)
    {
        converter.Convert(items, writer, writer.GetDocument().GetSettings().Context);
    }

    public Stream Finish()
    {
        writer.End();
        // Rewinds only when bytes were written, so the caller reads from the start; an empty
        // stream is already at position zero.
        if (writer.GetStream().Length > 0)
        {
            writer.GetStream().Seek(0L, SeekOrigin.Begin);
        }
        return writer.GetStream();
    }

    public static Stream CreateStream(ArrayList items, RenderDocument document)
    {
        ElementConverter obj = new ElementConverter();
        MemoryStream memoryStream = new MemoryStream();
        ContentWriter obj2 = new ContentWriter(document, memoryStream);
        document.GetSettings().SetSecondFlag(value: true);
        document.GetSettings().SetFirstFlag(value: true);
        obj2.Begin();
        obj.Convert(items, obj2, document.GetSettings().Context);
        obj2.End();
        if (memoryStream.Length > 0)
        {
            memoryStream.Seek(0L, SeekOrigin.Begin);
        }
        return memoryStream;
    }
}

internal class GammaTable : IBytesProvider
{
    public float Gamma;
    public byte[] Table;
    public float Amplitude;
    public float Offset;
    public GammaTable(float amplitude, float gamma, float offset)
    {
        Amplitude = amplitude;
        Gamma = gamma;
        Offset = offset;
    }

    /// <summary>
    /// Rebuilds and replaces Table on every call, so changes to Amplitude, Gamma or Offset take
    /// effect on the next request.
    /// </summary>
    public virtual byte[] GetTable()
    {
        BuildTable();
        return Table;
    }

    byte[] IBytesProvider.GetBytes()
    {
        return GetTable();
    }

    private void BuildTable()
    {
        int i;
        int num;
        for (Table = new byte[256], i = 0; i <= 255; i++)
        {
            // Example: amplitude 1, gamma 1, offset 0 and i = 128 give 255 × 128/255 = 128.
            // Math.Round defaults to rounding halves to even, and out-of-range results are clamped
            // to 0..255 below.
            num = (int)Math.Round(255.0 * ((double)Amplitude * Math.Pow((double)(i / 255f), Gamma) + (double)Offset));
            if (num < 0)
            {
                num = 0;
            }
            if (num > 255)
            {
                num = 255;
            }
            Table[i] = (byte)(num & 0xFF);
        }
    }
}
internal class CurveSegmentBuilder
{
    private bool isBuilt;
    private TransformMatrix[] segments;
    private ContentContext context;
    private int pointIndex;
    private double[] firstY;
    private double[] firstX;
    private double[] secondY;
    private double[] secondX;
    private double originX;
    private double originY;

    public CurveSegmentBuilder(ContentContext context)
    {
        isBuilt = false;
        this.context = context;
    }

    public bool IsBuilt()
    {
        return isBuilt;
    }

    public TransformMatrix[] Segments()
    {
        return segments;
    }

    /// <summary>
    /// Starts a new collection: isBuilt stays true from here until BuildSegments runs, and
    /// pointIndex restarts at the origin slot.
    /// </summary>
    public void Reset()
    {
        isBuilt = true;
        pointIndex = 0;
        segments = new TransformMatrix[2];
        firstY = new double[3];
        firstX = new double[3];
        secondY = new double[3];
        secondX = new double[3];
    }

    /// <summary>
    /// Needs Reset first, otherwise segments and the point arrays are null; unfilled slots keep
    /// their zero values.
    /// </summary>
    public void BuildSegments()
    {
        segments[0] = CurveFactory.Create(context, firstX[0], firstY[0], firstX[1], firstY[1], firstX[2], firstY[2]);
        segments[1] = CurveFactory.Create(context, secondX[0], secondY[0], secondX[1], secondY[1], secondX[2], secondY[2]);
        isBuilt = false;
    }

    public void AddPoint(double x, double y)
    {
        double num = x;
        double num2 = y;
        // Point 0 is the origin, point 1 is offset by it, points 2–3 complete the first curve and
        // 4–6 fill the second. Example: origin (10, 20) and point 1 (1, 2) store (11, 22). Indexes
        // past 6 are ignored but still counted.
        switch (pointIndex)
        {
            case 0:
                originX = num;
                originY = num2;
                break;
            case 1:
                firstX[pointIndex - 1] = num + originX;
                firstY[pointIndex - 1] = num2 + originY;
                break;
            case 2:
            case 3:
                firstX[pointIndex - 1] = num;
                firstY[pointIndex - 1] = num2;
                break;
            case 4:
            case 5:
            case 6:
                secondX[pointIndex - 4] = num;
                secondY[pointIndex - 4] = num2;
                break;
        }
        pointIndex++;
    }
}
internal class ByteBlobSource : ContentSource
{
    private byte[] data;
    private ByteBlobSource()
    {
    }
    public ByteBlobSource(byte[] data)
    {
        this.data = data;
    }

    /// <summary>
    /// Each call wraps the same array in a new MemoryStream, and Clone passes the same array
    /// reference to the copy.
    /// </summary>
    public override Stream OpenStream()
    {
        return new MemoryStream(data);
    }

    public override object Clone()
    {
        return new ByteBlobSource(data);
    }
}
internal class RecordWriter
{
    private ByteWriter writer;

    public RecordWriter(ByteWriter writer)
    {
        this.writer = writer;
    }

    /// <summary>
    /// Writes the position, then Count as a ushort; only a non-empty block adds Flags, Count + 1
    /// offsets (indexes 0 through Count, each written with Flags as an int) and every data byte.
    /// </summary>
    internal void WriteBlock(IndexBlock block, long position)
    {
        writer.Write(position);
        writer.Append((ushort)block.Count);
        if (block.Count > 0)
        {
            writer.Write(block.Flags);
            for (int i = 0; i <= block.Count; i++)
            {
                writer.Write((int)block.Flags, block.Offsets[i]);
            }
            for (int j = 0; j < block.Data.Length; j++)
            {
                writer.Append(block.Data[j]);
            }
        }
    }
}
