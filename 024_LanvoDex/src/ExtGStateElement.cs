/*
 * Describes a graphics-state resource that carries a stroke alpha and a fill alpha, both starting
 * at 1. Write emits it as a dictionary object. Under PDF/A-1b compliance it writes name entries in
 * place of the two alpha numbers. IsSameAs lets callers detect two states whose alphas are equal.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering;
using LanvoDex.General.Paper.Drawing.Rendering.Pdf;

internal class ExtGStateElement : ContentElement2
{
    private float strokeAlpha = 1f;
    private float fillAlpha = 1f;

    internal ExtGStateElement(PageContext context) : base(context)
    {
    }

    public override void Write(PdfWriter writer)
    {
        writer.BeginObject(this);
        writer.BeginDictionary();
        writer.WriteName(PdfNamedAction.b("", 18), PdfNamedAction.b("", 18));
        // The compliance level decides which entries follow. Only the non-PDF/A-1b branch writes
        // strokeAlpha and fillAlpha.
        if (Context.Options().Compliance() == PdfCompliance.PdfA1b)
        {
            writer.WriteName(PdfNamedAction.b("", 18), PdfNamedAction.b("", 18));
            writer.WriteName(PdfNamedAction.b("", 18), PdfNamedAction.b("", 18));
        }
        else
        {
            writer.WriteNumber(PdfNamedAction.b("", 18), strokeAlpha);
            writer.WriteNumber(PdfNamedAction.b("", 18), fillAlpha);
        }
        writer.EndDictionary();
        writer.EndObject();
    }

    /// <summary>
    /// Null counts as different. Otherwise the two are equal only when both alphas match exactly,
    /// using float equality with no tolerance.
    /// </summary>
    internal bool IsSameAs(ExtGStateElement other)
    {
        if (other == null)
        {
            return false;
        }
        if (StrokeAlpha() != other.StrokeAlpha())
        {
            return false;
        }
        return FillAlpha() == other.FillAlpha();
    }

    internal override PdfResourceType ResourceType
    {
        get { return PdfResourceType.ExtGState; }
    }

    internal float StrokeAlpha()
    {
        return strokeAlpha;
    }

    internal void SetStrokeAlpha(float value)
    {
        strokeAlpha = value;
    }

    internal float FillAlpha()
    {
        return fillAlpha;
    }

    internal void SetFillAlpha(float value)
    {
        fillAlpha = value;
    }
}
