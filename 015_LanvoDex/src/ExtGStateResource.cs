/*
 * Holds two scale values for an ExtGState PDF resource, both 1 by default, and writes them out as
 * a dictionary object; IsEqualTo compares two such states by these values.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering;
using LanvoDex.General.Paper.Drawing.Rendering.Pdf;
internal class ExtGStateResource : NamedResource
{
    private float scaleX = 1f;
    private float scaleY = 1f;
    internal ExtGStateResource(RenderContext renderContext) : base(renderContext)
    {
    }
    public override void WriteTo(XrefWriter writer)
    {
        writer.RecordObject(this);
        writer.WriteStartObject();
        writer.WriteNamedValue("ca", "CA");
        // Outside PDF/A-1b the two scale values are written as numbers. Under PDF/A-1b fixed named
        // values are written in their place, so the scales never reach the output.
        if (context.get_Primary().Compliance() != PdfCompliance.PdfA1b)
        {
            writer.WriteNamedNumber("ca", scaleX);
            writer.WriteNamedNumber("ca", scaleY);
        }
        else
        {
            writer.WriteNamedValue("ca", "CA");
            writer.WriteNamedValue("ca", "CA");
        }
        writer.WriteEndObject();
        writer.WriteEnd();
    }
    internal bool IsEqualTo(ExtGStateResource other)
    {
        // A null argument gives false; otherwise both scales must match exactly, with no tolerance
        // for float rounding.
        if (other != null)
        {
            return ScaleX() == other.ScaleX() && ScaleY() == other.ScaleY();
        }
        return false;
    }
    [System.Runtime.CompilerServices.SpecialName]
    internal override PdfResourceType ResourceType() => PdfResourceType.ExtGState;
    [System.Runtime.CompilerServices.SpecialName]
    internal float ScaleX() => scaleX;
    [System.Runtime.CompilerServices.SpecialName]
    internal void ScaleX(float value) => scaleX = value;
    [System.Runtime.CompilerServices.SpecialName]
    internal float ScaleY() => scaleY;
    [System.Runtime.CompilerServices.SpecialName]
    internal void ScaleY(float value) => scaleY = value;
}
