/*
 * Holds the mirrored graphics settings that ContentWriter3 compares against before writing, along
 * with a copy operation used when saving state.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class GraphicsState5
{
    /// <summary>
    /// ContentWriter3.ApplyTransform changes this matrix in place through the Transform property.
    /// </summary>
    private Matrix transform = new Matrix();
    private LabelPair2 fillColorSpace = LabelPair2.Basic;
    private LabelPair2 strokeColorSpace = LabelPair2.Basic;
    private Color fillColor = Color.Black;
    private Color strokeColor = Color.Black;
    /// <summary>
    /// Fields without an initializer start at zero or null. Together with the initializers here,
    /// these are the values the setters' caches start from, so SetMiterLimit(10) or SetFlatness(1)
    /// just after InitState writes nothing.
    /// </summary>
    private float lineWidth;
    private FontResource font;
    private float fontSize;
    private int lineCap;
    private float flatness = 1f;
    private int renderingIntent;
    private int lineJoin;
    private float miterLimit = 10f;
    private ExtGStateResource softMask;

    internal GraphicsState5()
    {
    }

    internal GraphicsState5 Copy()
    {
        // MemberwiseClone shares the referenced objects. Only the matrix is cloned, because it is
        // the one object changed in place; Color is a value type, and ContentWriter3 replaces the
        // other references rather than mutating them.
        GraphicsState5 graphicsState = (GraphicsState5)this.MemberwiseClone();
        graphicsState.transform = this.transform.Clone();
        return graphicsState;
    }

    internal Matrix Transform
    {
        get { return this.transform; }
        // The setter stores the given Matrix itself, so the caller's object and this state then
        // share it.
        set { this.transform = value; }
    }

    internal LabelPair2 FillColorSpace
    {
        get { return this.fillColorSpace; }
        set { this.fillColorSpace = value; }
    }

    internal LabelPair2 StrokeColorSpace
    {
        get { return this.strokeColorSpace; }
        set { this.strokeColorSpace = value; }
    }

    internal Color FillColor
    {
        get { return this.fillColor; }
        set { this.fillColor = value; }
    }

    internal Color StrokeColor
    {
        get { return this.strokeColor; }
        set { this.strokeColor = value; }
    }

    internal float LineWidth
    {
        get { return this.lineWidth; }
        set { this.lineWidth = value; }
    }

    internal FontResource Font
    {
        get { return this.font; }
        set { this.font = value; }
    }

    internal float FontSize
    {
        get { return this.fontSize; }
        set { this.fontSize = value; }
    }

    internal int LineCap
    {
        get { return this.lineCap; }
        set { this.lineCap = value; }
    }

    internal float Flatness
    {
        get { return this.flatness; }
        set { this.flatness = value; }
    }

    internal int RenderingIntent
    {
        get { return this.renderingIntent; }
        set { this.renderingIntent = value; }
    }

    internal int LineJoin
    {
        get { return this.lineJoin; }
        set { this.lineJoin = value; }
    }

    internal float MiterLimit
    {
        get { return this.miterLimit; }
        set { this.miterLimit = value; }
    }

    internal ExtGStateResource SoftMask
    {
        get { return this.softMask; }
        set { this.softMask = value; }
    }
}
