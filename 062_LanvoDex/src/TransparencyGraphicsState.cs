/*
 * Holds stroke and fill opacity for a PDF resource reported as an ExtGState, and writes them out
 * as a dictionary through the given writer.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Pdf;
using LanvoDex.General.Paper.Drawing.Rendering.Internal.Rendering;
using LanvoDex.Actions;

internal class TransparencyGraphicsState : sprᢘ
{
    private float strokeOpacity;
    private float fillOpacity;

    internal TransparencyGraphicsState(spr᠔ dt)
        : base(dt)
    {
        // Both opacities start at 1, so an untouched state is fully opaque.
        strokeOpacity = 1f;
        fillOpacity = 1f;
    }

    public override void ᜀ(rk writer)
    {
        writer.ᜀ(this);
        writer.ᜉ();
        writer.ᜁ(PdfNamedAction.DecryptString("\u6ee8\u7008\u77cc\u13fa\u8e7e\ua652", 2), PdfNamedAction.DecryptString("\u0916\u36f2\ub4b6\u85da", 2));
        // Unless the document compliance is PDF/A-1b, the two opacity values are written. Under
        // PDF/A-1b they are left out and a fixed pair of name entries is written instead.
        if (eyz.ᜄ().ᜋ() != PdfCompliance.PdfA1b)
        {
            writer.ᜀ(PdfNamedAction.DecryptString("\u0002\u32dc\u8bae\uc5b0\u0ab2\u111d", 2), strokeOpacity);
            writer.ᜀ(PdfNamedAction.DecryptString("\u0002\u32dc\u8bae\uc5b0\u0ab2\u111d", 2), fillOpacity);
        }
        else
        {
            writer.ᜁ(PdfNamedAction.DecryptString("\u3cd2\u43d7\u5a7f\ucce6\u496c\u1734", 2), PdfNamedAction.DecryptString("\u30ff\u8bae\uc5b0\u0ab2\u111d", 2));
            writer.ᜁ(PdfNamedAction.DecryptString("\u3cd2\u43d7\u5a7f\ucce6\u496c\u1734", 2), PdfNamedAction.DecryptString("\u30ff\u8bae\uc5b0\u0ab2\u111d", 2));
        }
        writer.ᜈ();
        writer.ᜂ();
    }

    internal bool HasSameOpacity(TransparencyGraphicsState other)
    {
        // Null gives false. The floats are compared exactly, so 0.5 and 0.50001 count as
        // different.
        return other != null && StrokeOpacity == other.StrokeOpacity && FillOpacity == other.FillOpacity;
    }

    internal override PdfResourceType ᜃ()
    {
        return PdfResourceType.ExtGState;
    }

    internal float StrokeOpacity
    {
        get { return strokeOpacity; }
        set { strokeOpacity = value; }
    }

    internal float FillOpacity
    {
        get { return fillOpacity; }
        set { fillOpacity = value; }
    }
}
