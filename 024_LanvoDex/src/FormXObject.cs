/*
 * Wraps a PdfStream as a form object with bounds, an optional transformation matrix, a resource
 * dictionary and an optional visibility group. One constructor starts a new stream from given
 * bounds; the other reads bounds and matrix from an existing stream. WriteEntries copies the
 * fields into the stream dictionary on each GetBrush call and whenever the stream invokes the
 * handler registered through ObjectChanged2. Bounds and matrix pass through a y-axis flip in both
 * directions, and Canvas draws into the same stream.
 */
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.Graphics.Layer;

internal class FormXObject : IBrushProvider
{
    #region Constructors
    
    internal FormXObject(RectangleF bounds, ObjectResolver resolver)
    {
        this.resolver = resolver;
        this.stream = new PdfStream();
        this.bounds = bounds;
        this.resources = new PageResourceDictionary();
        this.stream.ObjectChanged2(new DictionaryChangedHandler(this.HandleSaving));
    }

    /// <summary>
    /// The stream must already hold the bounds entry as an array; resources are not read here and
    /// stay null, so WriteResources writes nothing for this form.
    /// </summary>
    internal FormXObject(PdfStream stream, ObjectResolver resolver)
    {
        this.resolver = resolver;
        this.stream = stream;
        this.Initialize();
        this.stream.ObjectChanged2(new DictionaryChangedHandler(this.HandleSaving));
    }

    #endregion
    
    #region Methods (private)

    /// <summary>
    /// Writes F·M·F, where F is the y-flip (1,0,0,-1,0,0), as six numbers in element order; a
    /// translation by (10,20) held in the field is written as a translation by (10,-20). Nothing is
    /// written while matrix is null.
    /// </summary>
    private void WriteMatrix(PdfDictionary dictionary)
    {
        if (this.matrix != null)
        {
            LanvoDex.Graphics.PdfMatrix pdfMatrix = new LanvoDex.Graphics.PdfMatrix();
            pdfMatrix.Multiply(new LanvoDex.Graphics.PdfMatrix(1f, 0f, 0f, -1f, 0f, 0f));
            pdfMatrix.Multiply(this.matrix);
            pdfMatrix.Multiply(new LanvoDex.Graphics.PdfMatrix(1f, 0f, 0f, -1f, 0f, 0f));
            PdfArray elements = new PdfArray();
            elements.Add(new PdfNumber(pdfMatrix.Elements[0]));
            elements.Add(new PdfNumber(pdfMatrix.Elements[1]));
            elements.Add(new PdfNumber(pdfMatrix.Elements[2]));
            elements.Add(new PdfNumber(pdfMatrix.Elements[3]));
            elements.Add(new PdfNumber(pdfMatrix.Elements[4]));
            elements.Add(new PdfNumber(pdfMatrix.Elements[5]));
            this.stream.SetValue2(PdfNamedAction.b("@GAA", 8), elements);
        }
    }

    /// <summary>
    /// Only PdfLayer and LayerVisibilityGroup are handled, each written as an indirect reference to
    /// the object its GetBrush returns; null or any other implementation adds no entry.
    /// </summary>
    private void WriteVisibilityGroup(PdfDictionary dictionary)
    {
        if (this.visibilityGroup is LanvoDex.Graphics.Layer.PdfLayer)
        {
            LanvoDex.Graphics.Layer.PdfLayer layer = this.visibilityGroup as LanvoDex.Graphics.Layer.PdfLayer;
            dictionary.SetValue2(PdfNamedAction.b("_MP", 8), new IndirectReference(((IBrushProvider)layer).GetBrush()));
        }
        if (this.visibilityGroup is LayerVisibilityGroup)
        {
            LayerVisibilityGroup group = this.visibilityGroup as LayerVisibilityGroup;
            dictionary.SetValue2(PdfNamedAction.b("_MP", 8), new IndirectReference(((IBrushProvider)group).GetBrush()));
        }
    }

    private void WriteResources(PdfDictionary dictionary)
    {
        if (this.resources != null)
        {
            dictionary.SetValue2(PdfNamedAction.b("_WS", 6), this.resources);
        }
    }

    /// <summary>
    /// Ignores sender and context and rewrites every entry, keeping the dictionary in line with the
    /// current fields.
    /// </summary>
    private void HandleSaving(object sender, ISignatureContext context)
    {
        this.WriteEntries();
    }

    /// <summary>
    /// Stores left, bottom, right and top with y negated: X=10, Y=20, Width=100, Height=50 gives
    /// [10, -70, 110, -20].
    /// </summary>
    private void WriteBounds(PdfDictionary dictionary)
    {
        float left = this.bounds.X;
        float bottom = this.bounds.Y + this.bounds.Height;
        float right = this.bounds.X + this.bounds.Width;
        float top = this.bounds.Y;
        bottom = -bottom;
        top = -top;
        PdfArray box = new PdfArray();
        box.Add(new PdfNumber(left));
        box.Add(new PdfNumber(bottom));
        box.Add(new PdfNumber(right));
        box.Add(new PdfNumber(top));
        this.stream.SetValue2(PdfNamedAction.b("oXZ", 1), box);
    }

    /// <summary>
    /// The entry is resolved through resolver before apol turns the array into the RectangleF.
    /// </summary>
    private void ReadBounds(PdfDictionary dictionary)
    {
        PdfArray box = this.resolver.aibh(dictionary.kiu(PdfNamedAction.b("oXZ", 1))) as PdfArray;
        this.bounds = box.apol();
    }

    /// <summary>
    /// Leaves resources unchanged when the stream has no such key.
    /// </summary>
    private void ReadResources(PdfDictionary dictionary)
    {
        if (this.stream.ContainsKey2(PdfNamedAction.b("VXS", 12)))
        {
            this.resources = new PageResourceDictionary((this.stream.kiu(PdfNamedAction.b("VXS", 12)) as PdfDictionary));
        }
    }

    #endregion 
    
    #region Properties

    /// <summary>
    /// Created on first access with the bounds size, the GetResources callback and this stream,
    /// then reused.
    /// </summary>
    public LanvoDex.Graphics.PdfCanvas Canvas
    {
        get
        {
            if (this.canvas == null)
            {
                this.canvas = new LanvoDex.Graphics.PdfCanvas(this.bounds.Size, new LanvoDex.Graphics.PdfCanvas.qf(this.GetResources), this.stream);
            }
            return this.canvas;
        }
    }

    public System.Drawing.RectangleF Bounds
    {
        get
        {
            return this.bounds;
        }
    }

    public LanvoDex.Graphics.Layer.IPdfVisibilityGroup VisibilityGroup
    {
        get
        {
            return this.visibilityGroup;
        }

        set
        {
            this.visibilityGroup = value;
        }
    }
    #endregion 

    #region Methods (instance)

    /// <summary>
    /// Writes the entries first so the returned stream reflects the current matrix, resources and
    /// visibility group.
    /// </summary>
    PdfObject IBrushProvider.GetBrush()
    {
        this.WriteEntries();
        return this.stream;
    }

    /// <summary>
    /// Overridable; the name entry is added only when absent, then resources, bounds, matrix and
    /// visibility group are written in that order.
    /// </summary>
    protected virtual void WriteEntries()
    {
        PdfDictionary dictionary = this.stream;
        if (!dictionary.ContainsKey2(PdfNamedAction.b("oXZ", 3)))
        {
            dictionary.SetValue2(PdfNamedAction.b("oXZ", 3), new PdfName(PdfNamedAction.b("oXZ", 3)));
        }
        if (!dictionary.ContainsKey2(PdfNamedAction.b("oXZ", 3)))
        {
            dictionary.SetValue2(PdfNamedAction.b("oXZ", 3), new PdfName(PdfNamedAction.b("oXZ", 3)));
        }
        this.WriteResources(dictionary);
        this.WriteBounds(dictionary);
        this.WriteMatrix(dictionary);
        this.WriteVisibilityGroup(dictionary);
    }
    
    protected virtual void Initialize()
    {
        PdfDictionary dictionary = this.stream;
        this.ReadBounds(dictionary);
        this.ReadMatrix(dictionary);
        this.ReadAdditionalEntries(dictionary);
    }

    /// <summary>
    /// Stores F·M·F for the read matrix M; F is its own inverse, so WriteMatrix turns it back into
    /// M and reading then rewriting keeps the original six numbers. The array needs six PdfNumber
    /// elements.
    /// </summary>
    private void ReadMatrix(PdfDictionary dictionary)
    {
        if (dictionary.ContainsKey2(PdfNamedAction.b("@GAA", 12)))
        {
            PdfArray elements = ObjectResolver.aibd(dictionary.kiu(PdfNamedAction.b("@GAA", 12))) as PdfArray;
            this.matrix = new LanvoDex.Graphics.PdfMatrix((elements.apoh(0) as PdfNumber).aedt(), (elements.apoh(1) as PdfNumber).aedt(), (elements.apoh(2) as PdfNumber).aedt(), (elements.apoh(3) as PdfNumber).aedt(), (elements.apoh(4) as PdfNumber).aedt(), (elements.apoh(5) as PdfNumber).aedt());
            LanvoDex.Graphics.PdfMatrix flipped = new LanvoDex.Graphics.PdfMatrix();
            flipped.Multiply(new LanvoDex.Graphics.PdfMatrix(1f, 0f, 0f, -1f, 0f, 0f));
            flipped.Multiply(this.matrix);
            flipped.Multiply(new LanvoDex.Graphics.PdfMatrix(1f, 0f, 0f, -1f, 0f, 0f));
            this.matrix = flipped;
        }
    }

    private void ReadAdditionalEntries(PdfDictionary dictionary)
    {
        return;
    }

    /// <summary>
    /// Passed to the canvas as a callback, so the canvas sees the current resources field.
    /// </summary>
    private PageResourceDictionary GetResources()
    {
        return this.resources;
    }

    #endregion 
    
    #region Fields
    
    private ObjectResolver resolver;
    private PdfStream stream;
    private RectangleF bounds;
    /// <summary>
    /// Held in flipped form; null means no matrix entry is written.
    /// </summary>
    private LanvoDex.Graphics.PdfMatrix matrix;
    private PageResourceDictionary resources;
    private LanvoDex.Graphics.PdfCanvas canvas;
    private LanvoDex.Graphics.Layer.IPdfVisibilityGroup visibilityGroup;

    #endregion
}
