/*
 * Holds a stroke and fill opacity pair for a PDF graphics-state resource and writes it as a
 * dictionary object. Both alphas start at 1 and can be set through the properties before Write
 * runs. Write opens the object and then the dictionary, and closes them in reverse order.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering;
using LanvoDex.General.Paper.Drawing.Rendering.Pdf;

internal class ExtGStateResource : ResourceBase
{
    private float strokeAlpha = 1f;
    private float fillAlpha = 1f;

    internal bool SameAs(ExtGStateResource other)
    {
        if (other == null)
        {
            return false;
        }
        if (StrokeAlpha != other.StrokeAlpha)
        {
            return false;
        }
        // Floats are compared exactly, so 0.5f and 0.50001f count as different resources.
        return FillAlpha == other.FillAlpha;
    }

    public override void Write(PdfWriter2 writer)
    {
        int num = 13;
        writer.BeginObject(this);
        writer.BeginDictionary();
        writer.WriteName(PdfNamedAction.b(string.Empty, num), PdfNamedAction.b(string.Empty, num));
        // Under PdfA1b the alpha values are never written, and two fixed name entries take their
        // place.
        if (ComplianceProvider.Current.Compliance == PdfCompliance.PdfA1b)
        {
            writer.WriteName(PdfNamedAction.b(string.Empty, num), PdfNamedAction.b(string.Empty, num));
            writer.WriteName(PdfNamedAction.b(string.Empty, num), PdfNamedAction.b(string.Empty, num));
        }
        else
        {
            writer.WriteReal(PdfNamedAction.b(string.Empty, num), strokeAlpha);
            writer.WriteReal(PdfNamedAction.b(string.Empty, num), fillAlpha);
        }
        writer.EndDictionary();
        writer.EndObject();
    }

    internal ExtGStateResource(DocumentContext2 context)
        : base(context)
    {
    }

    internal override PdfResourceType ResourceType
    {
        get
        {
            return PdfResourceType.ExtGState;
        }
    }

    internal float StrokeAlpha
    {
        get
        {
            return strokeAlpha;
        }
        set
        {
            strokeAlpha = value;
        }
    }

    internal float FillAlpha
    {
        get
        {
            return fillAlpha;
        }
        set
        {
            fillAlpha = value;
        }
    }
}
