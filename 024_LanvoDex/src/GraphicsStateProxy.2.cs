/*
 * Wraps an IRenderState and exposes its graphics settings as properties. Each getter reads
 * straight from the wrapped state. Each setter first stores the value on that state, then calls
 * AppendOperatorCollection with the result of PdfNamedAction.b for a fixed numeric key, so every
 * change is also recorded through the base class. The state lives in the base class as
 * CurrentLayer and is reached through the private State property. Clone copies that layer and
 * wraps the copy in a new proxy.
 */
using LanvoDex.Actions;
using LanvoDex.General.Render.ViewLayer;
using LanvoDex.General.Render.ViewLayer.Entities;
using LanvoDex.General.Render.ViewLayer.IndependentLayer;

internal sealed class GraphicsStateProxy : GraphicsStateBase, IRenderState
{
    /// <summary>
    /// Starts from a new LayerGraphicsState built for the given layer type, so the proxy owns its
    /// own state.
    /// </summary>
    public GraphicsStateProxy(LayerType layerType) : base(new LayerGraphicsState(layerType))
    {
    }

    /// <summary>
    /// Wraps an existing state, which is how Clone builds the copy.
    /// </summary>
    public GraphicsStateProxy(IRenderState state) : base(state)
    {
    }

    /// <summary>
    /// Read-only, so unlike the settable properties it never appends an operator.
    /// </summary>
    public ColorValue5 Clip { get { return State.Clip; } }

    /// <summary>
    /// The order matters: the state is updated before the operator is appended, so the state
    /// already holds the new value by the time AppendOperatorCollection is called.
    /// </summary>
    public RenderingIntents RenderingIntent { get { return State.RenderingIntent; } set { State.RenderingIntent = value; AppendOperatorCollection(PdfNamedAction.b("", 16)); } }

    public BlendModes BlendMode { get { return State.BlendMode; } set { State.BlendMode = value; AppendOperatorCollection(PdfNamedAction.b("", 13)); } }

    public double Alpha { get { return State.Alpha; } set { State.Alpha = value; AppendOperatorCollection(PdfNamedAction.b("", 7)); } }

    /// <summary>
    /// Get or set the shape of the endpoints for any open path that is stroked.
    /// </summary>
    public LineCap LineCap { get { return State.LineCap; } set { State.LineCap = value; AppendOperatorCollection(PdfNamedAction.b("", 6)); } }

    /// <summary>
    ///Get or set the shape to be used at the corners of paths that are stroked.
    /// </summary>
    public LineJoin LineJoin { get { return State.LineJoin; } set { State.LineJoin = value; AppendOperatorCollection(PdfNamedAction.b("", 15)); } }

    /// <summary>
    ///Get or set the line dash pattern.
    /// </summary>
    public float[] DashPattern { get { return State.DashPattern; } set { State.DashPattern = value; AppendOperatorCollection(PdfNamedAction.b("", 18)); } }

    public float LineWidth { get { return State.LineWidth; } set { State.LineWidth = value; AppendOperatorCollection(PdfNamedAction.b("", 0)); } }

    /// <summary>
    ///Get or set the  miter limit, which determines whether lines meeting at sharp angles are beveled
    ///off rather than forming sharp corner points.
    /// </summary>
    public float MiterLimit { get { return State.MiterLimit; } set { State.MiterLimit = value; AppendOperatorCollection(PdfNamedAction.b("", 3)); } }

    public bool Antialias { get { return State.Antialias; } set { State.Antialias = value; AppendOperatorCollection(PdfNamedAction.b("", 8)); } }

    public float DashOffset { get { return State.DashOffset; } set { State.DashOffset = value; AppendOperatorCollection(PdfNamedAction.b("", 17)); } }

    public float FlatnessTolerance { get { return State.FlatnessTolerance; } set { State.FlatnessTolerance = value; AppendOperatorCollection(PdfNamedAction.b("", 11)); } }

    /// <summary>
    /// Read-only, like Clip, so reading it records nothing.
    /// </summary>
    public IVectorLayer VectorLayer { get { return State.VectorLayer; } }

    public GraphicsPath2 Position { get { return State.Position; } set { State.Position = value; AppendOperatorCollection(PdfNamedAction.b("", 14)); } }

    public ColorValue4 Pen { get { return State.Pen; } set { State.Pen = value; AppendOperatorCollection(PdfNamedAction.b("", 4)); } }

    public ColorValue4 Fill { get { return State.Fill; } set { State.Fill = value; AppendOperatorCollection(PdfNamedAction.b("", 6)); } }

    public IColorSpace StrokeColorSpace { get { return State.StrokeColorSpace; } set { State.StrokeColorSpace = value; AppendOperatorCollection(PdfNamedAction.b("", 10)); } }

    public IColorSpace FillColorSpace { get { return State.FillColorSpace; } set { State.FillColorSpace = value; AppendOperatorCollection(PdfNamedAction.b("", 19)); } }

    public IColorModel ColorMode { get { return State.ColorMode; } set { State.ColorMode = value; AppendOperatorCollection(PdfNamedAction.b("", 1)); } }

    public System.Drawing.Brush Brush { get { return State.Brush; } set { State.Brush = value; AppendOperatorCollection(PdfNamedAction.b("", 7)); } }

    private IRenderState State
    {
        get
        {
            // Every property goes through this cast, so a CurrentLayer that does not implement
            // IRenderState makes any access throw InvalidCastException.
            return (IRenderState)CurrentLayer;
        }
    }

    public override object Clone()
    {
        // The new proxy wraps the object returned by CurrentLayer.Clone() rather than this proxy's
        // own layer.
        IRenderState state = (IRenderState)CurrentLayer.Clone();
        return new GraphicsStateProxy(state);
    }
}
