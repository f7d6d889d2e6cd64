/*
 * Wraps a content stream together with its bounds, an optional transform matrix and an optional
 * visibility group, and keeps those values written into the stream's dictionary. One constructor
 * starts a new empty stream for a given rectangle, and the other reads bounds and matrix back from
 * an existing stream. UpdateDictionary runs whenever the stream raises its changing event and
 * whenever IProvider2.Content is read. Canvas is created on first use and draws into the same
 * stream.
 */
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.General;
using LanvoDex.Graphics;
using LanvoDex.Graphics.Fonts;
using LanvoDex.Graphics.Layer;

internal class PdfContentLayer : IProvider2
{
    private PdfFileWriter writer;
    private PdfStream stream;
    private RectangleF bounds;
    private PdfMatrix matrix;
    private ResourceRegistry resources;
    private PdfCanvas canvas;
    private IPdfVisibilityGroup visibilityGroup;

    public RectangleF Bounds
    {
        get
        {
            return bounds;
        }
    }

    /// <summary>
    /// Built lazily, so its size is the bounds size at first access; GetResources is passed as a
    /// delegate so the canvas reaches this layer's registry.
    /// </summary>
    public PdfCanvas Canvas
    {
        get
        {
            if (canvas == null)
            {
                canvas = new PdfCanvas(bounds.Size, new PdfCanvas.ResourceLookup(GetResources), stream);
            }

            return canvas;
        }
    }

    public IPdfVisibilityGroup VisibilityGroup
    {
        get
        {
            return visibilityGroup;
        }
        set
        {
            visibilityGroup = value;
        }
    }

    internal PdfContentLayer(RectangleF A_0, PdfFileWriter A_1)
    {
        writer = A_1;
        stream = new PdfStream();
        bounds = A_0;
        resources = new ResourceRegistry();
        // Registering here makes every change to the stream refresh the dictionary entries.
        stream.AddChanging(new ChangeHandler(OnStreamChanging));
    }

    internal PdfContentLayer(PdfStream A_0, PdfFileWriter A_1)
    {
        writer = A_1;
        stream = A_0;
        LoadFromDictionary();
        stream.AddChanging(new ChangeHandler(OnStreamChanging));
    }

    private void OnStreamChanging(object A_0, PayloadEventArgs A_1)
    {
        UpdateDictionary();
    }

    IEnabledState IProvider2.Content
    {
        get
        {
            // Refreshing before returning means callers see the current bounds, matrix and
            // visibility group.
            UpdateDictionary();
            return stream;
        }
    }

    /// <summary>
    /// The two name entries are only added when missing, so values already present are kept;
    /// bounds, matrix and group are rewritten on every call.
    /// </summary>
    protected virtual void UpdateDictionary()
    {
        if (!stream.ContainsName(PdfNamedAction.b("", 13)))
        {
            stream[PdfNamedAction.b("", 13)] = new PdfName(PdfNamedAction.b("", 13));
        }

        if (!stream.ContainsName(PdfNamedAction.b("", 13)))
        {
            stream[PdfNamedAction.b("", 13)] = new PdfName(PdfNamedAction.b("", 13));
        }

        WriteBounds(stream);
        WriteMatrix(stream);
        WriteVisibilityGroup(stream);
    }

    /// <summary>
    /// The y values are negated and swapped, so bounds (10, 20, 100, 50) become [10, -70, 110,
    /// -20]; the array goes into this layer's stream.
    /// </summary>
    private void WriteBounds(PdfObjectDictionary A_0)
    {
        float a = bounds.X;
        float num = bounds.Y + bounds.Height;
        float num2 = bounds.X + bounds.Width;
        float num3 = bounds.Y;
        num = 0f - num;
        num3 = 0f - num3;
        PdfArray2 array = new PdfArray2();
        array.Add(new PdfNumber(a));
        array.Add(new PdfNumber(num));
        array.Add(new PdfNumber(num2));
        array.Add(new PdfNumber(num3));
        stream[PdfNamedAction.b("", 1)] = array;
    }

    private void WriteMatrix(PdfObjectDictionary A_0)
    {
        // Skipped when no matrix was read; otherwise the matrix is placed between two y-flip
        // matrices so it matches the negated y axis of the bounds.
        if (matrix != null)
        {
            PdfMatrix pdfMatrix = new PdfMatrix();
            pdfMatrix.Multiply(new PdfMatrix(1f, 0f, 0f, -1f, 0f, 0f));
            pdfMatrix.Multiply(matrix);
            pdfMatrix.Multiply(new PdfMatrix(1f, 0f, 0f, -1f, 0f, 0f));
            PdfArray2 array = new PdfArray2();
            array.Add(new PdfNumber(pdfMatrix.Elements[0]));
            array.Add(new PdfNumber(pdfMatrix.Elements[1]));
            array.Add(new PdfNumber(pdfMatrix.Elements[2]));
            array.Add(new PdfNumber(pdfMatrix.Elements[3]));
            array.Add(new PdfNumber(pdfMatrix.Elements[4]));
            array.Add(new PdfNumber(pdfMatrix.Elements[5]));
            stream[PdfNamedAction.b("", 14)] = array;
        }
    }

    /// <summary>
    /// Only LayerVisibilityGroup and PdfLayer are written, as an indirect reference to their
    /// content; a null or other group writes nothing and leaves any earlier entry in place.
    /// </summary>
    private void WriteVisibilityGroup(PdfObjectDictionary A_0)
    {
        if (visibilityGroup != null)
        {
            LayerVisibilityGroup group;
            if (visibilityGroup is LayerVisibilityGroup)
            {
                group = (visibilityGroup as LayerVisibilityGroup);
                A_0[PdfNamedAction.b("", 9)] = new IndirectObjectEntry(((IProvider2)group).Content);
            }
            else if (visibilityGroup is PdfLayer)
            {
                PdfLayer pdfLayer = visibilityGroup as PdfLayer;
                A_0[PdfNamedAction.b("", 9)] = new IndirectObjectEntry(((IProvider2)pdfLayer).Content);
            }
        }
    }

    protected virtual void LoadFromDictionary()
    {
        ReadBounds(stream);
        ReadMatrix(stream);
        ReadExtraEntries(stream);
    }

    private void ReadBounds(PdfObjectDictionary A_0)
    {
        // The entry must resolve to an array, otherwise the cast yields null and ToRectangle
        // throws.
        PdfArray2 array = writer.WriteObject(A_0[PdfNamedAction.b("", 17)]) as PdfArray2;
        bounds = array.ToRectangle();
    }

    private void ReadMatrix(PdfObjectDictionary A_0)
    {
        // The flip on both sides undoes itself, so a matrix read here and later written by
        // WriteMatrix gets back the values stored in the stream; each of the six entries must be a
        // PdfNumber.
        if (A_0.ContainsName(PdfNamedAction.b("", 14)))
        {
            PdfArray2 array = PdfFileWriter.ResolveObject(A_0[PdfNamedAction.b("", 14)]) as PdfArray2;
            matrix = new PdfMatrix((array[0] as PdfNumber).FloatValue(), (array[1] as PdfNumber).FloatValue(), (array[2] as PdfNumber).FloatValue(), (array[3] as PdfNumber).FloatValue(), (array[4] as PdfNumber).FloatValue(), (array[5] as PdfNumber).FloatValue());
            PdfMatrix pdfMatrix = new PdfMatrix();
            pdfMatrix.Multiply(new PdfMatrix(1f, 0f, 0f, -1f, 0f, 0f));
            pdfMatrix.Multiply(matrix);
            pdfMatrix.Multiply(new PdfMatrix(1f, 0f, 0f, -1f, 0f, 0f));
            matrix = pdfMatrix;
        }
    }

    private void ReadExtraEntries(PdfObjectDictionary A_0)
    {
    }

    private ResourceRegistry GetResources()
    {
        return resources;
    }
}
