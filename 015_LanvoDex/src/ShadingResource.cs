/*
 * Represents a linear gradient brush as a shading resource. The constructor derives a bounds
 * rectangle from the brush's start and end points and builds a GradientAction from its two
 * colours. WriteShading records this object's offset, writes its dictionary ending with the
 * gradient's key, and then writes the gradient action right after it.
 */
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering;

internal class ShadingResource : NamedResource
{
    private RenderContext context;
    private LinearGradientBrush2 brush;
    private RectangleF bounds;
    internal GradientAction shading;

    public ShadingResource(RenderContext context, LinearGradientBrush2 brush) : base(context)
    {
        this.brush = brush;
        shading = new GradientAction(context, brush.StartColor, brush.EndColor);
        this.context = context;
        // Width and height are end minus start, so they can be zero or negative: a start of
        // (10,20) and an end of (110,20) give width 100 and height 0.
        bounds = new RectangleF(
            brush.StartPoint.X,
            brush.StartPoint.Y,
            brush.EndPoint.X - brush.StartPoint.X,
            brush.EndPoint.Y - brush.StartPoint.Y);
    }

    internal override PdfResourceType ResourceType
    {
        get { return PdfResourceType.Shading; }
    }

    internal void WriteShading(XrefWriter writer)
    {
        int key = 15;
        writer.RecordObject(this);
        writer.WriteStartObject();
        // The literal 2 is the same value that ShadingType returns.
        writer.WriteNamedInt(PdfNamedAction.b("", key), 2);
        writer.WriteRectangle(PdfNamedAction.b("", key), bounds);
        writer.WriteNamedValue(PdfNamedAction.b("", key), PdfNamedAction.b("", key));
        writer.WriteNamedValue(PdfNamedAction.b("", key), shading.Key);
        writer.WriteEndObject();
        writer.WriteEnd();
        shading.WriteTo(writer);
    }

    public override void WriteTo(XrefWriter writer)
    {
        WriteShading(writer);
    }

    protected int ShadingType
    {
        get { return 2; }
    }
}
