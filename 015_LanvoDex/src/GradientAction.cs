/// <summary>
/// Named resource holding two colors, which it writes as a single object through an XrefWriter.
/// </summary>
internal class GradientAction : NamedResource
{
    private System.Drawing.Color startColor;
    private System.Drawing.Color endColor;
    public GradientAction(RenderContext context, System.Drawing.Color start, System.Drawing.Color end)
        : base(context)
    {
        startColor = start;
        endColor = end;
    }

    public override void WriteTo(XrefWriter writer)
    {
        {
            // The object is recorded before it is opened, and is closed by WriteEndObject followed
            // by WriteEnd.
            writer.RecordObject(this);
            writer.WriteStartObject();
            // The integer 2 is written under fyf.raf. Then come four values, all under fyf.rag:
            // fyf.rah, the start color, the end color (each color formatted through fyf.ral), and
            // finally fyf.rao.
            writer.WriteNamedInt(PdfContentWriter2.fyf.raf, 2);
            writer.WriteNamedValue(PdfContentWriter2.fyf.rag, PdfContentWriter2.fyf.rah);
            writer.WriteNamedValue(PdfContentWriter2.fyf.rag, string.Format(PdfContentWriter2.fyf.ral, PdfContentWriter2.FormatColor(startColor)));
            writer.WriteNamedValue(PdfContentWriter2.fyf.rag, string.Format(PdfContentWriter2.fyf.ral, PdfContentWriter2.FormatColor(endColor)));
            writer.WriteNamedValue(PdfContentWriter2.fyf.rag, PdfContentWriter2.fyf.rao);
            writer.WriteEndObject();
            writer.WriteEnd();
            return;
        }
    }
}
