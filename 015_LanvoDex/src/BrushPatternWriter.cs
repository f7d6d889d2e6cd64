internal partial class BrushPatternWriter : NamedResource
{
    /// <summary>
    /// IsReady on this font decides whether the font data streams are created and written.
    /// </summary>
    private FontResource font;

    internal BrushPatternWriter(RenderContext context, FontResource font)
        : base(context)
    {
        this.font = font;
        if (font.IsReady())
        {
            // Exists only if the font was ready here; later uses check IsReady again first.
            fontFileWriter = new PdfContentWriter(context, true);
        }
    }

    public override void WriteTo(XrefWriter writer)
    {
        // Must run first, since it creates auxiliaryWriter; the descriptor is written even when
        // the font is not ready.
        WriteDescriptor(writer);
        if (!font.IsReady())
        {
            return;
        }
        if (font is StyledFont)
        {
            (font as StyledFont).Cache = writer.cache;
        }
        // Load fills the font buffer, after a StyledFont receives the writer's cache; the buffer
        // is then rewound before fontFileWriter writes it.
        font.Load(fontFileWriter.ContentBuffer());
        auxiliaryWriter.WriteTo(writer);
        fontFileWriter.ContentBuffer().Position = 0L;
        fontFileWriter.WriteTo(writer);
    }

    private void WriteDescriptor(XrefWriter writer)
    {
        writer.RecordObject(this);
        writer.WriteStartObject();
        writer.WriteNamedValue(LanvoDex.Actions.PdfNamedAction.b("", 15), LanvoDex.Actions.PdfNamedAction.b("", 15));
        writer.WriteNamedValue(LanvoDex.Actions.PdfNamedAction.b("", 15), string.Format(LanvoDex.Actions.PdfNamedAction.b("", 15), font.GetFontAlias()));
        ushort weight = font.Handle.GetOs2Table().WeightClass;
        // Integer division in both factors: weight 400 gives 6 × 6 = 36, weight 700 gives 10 × 10
        // = 100.
        writer.WriteNamedInt(LanvoDex.Actions.PdfNamedAction.b("", 15), weight / 65 * (weight / 65));
        writer.WriteNamedInt(LanvoDex.Actions.PdfNamedAction.b("", 15), font.Descent());
        writer.WriteNamedInt(LanvoDex.Actions.PdfNamedAction.b("", 15), font.Ascent());
        writer.WriteNamedInt(LanvoDex.Actions.PdfNamedAction.b("", 15), font.Leading());
        writer.WriteNamedInt(LanvoDex.Actions.PdfNamedAction.b("", 15), font.FontFlags());
        writer.WriteNamedNumber(LanvoDex.Actions.PdfNamedAction.b("", 15), font.ItalicAngle());
        writer.WriteRectangle(LanvoDex.Actions.PdfNamedAction.b("", 15), font.BoundingBox());
        writer.WriteNamedInt(LanvoDex.Actions.PdfNamedAction.b("", 15), weight);
        if (font.IsReady())
        {
            auxiliaryWriter = new PdfContentWriter(context);
            // The auxiliary stream holds a single byte, 128; the keys of both streams are then
            // written as entries.
            auxiliaryWriter.WriteByte((byte)128);
            writer.WriteNamedValue(LanvoDex.Actions.PdfNamedAction.b("", 15), auxiliaryWriter.Key());
            writer.WriteNamedValue(LanvoDex.Actions.PdfNamedAction.b("", 15), fontFileWriter.Key());
        }
        writer.WriteEndObject();
        writer.WriteEnd();
    }
}
