/*
 * Reads and writes a container of child records in one fixed order. ReadBody checks a header built
 * by CreateDefault, then passes the reader to Info and Pages, and creates each optional child only
 * when RecordReader.tuh returns true for that child's static value. WriteBody repeats the
 * sequence, skipping null children, then seeks back to rewrite Info with a computed length.
 */
using System.IO;

internal class DocumentContainer :
      RecordBase
{
    public InfoRecord Info { get; set; }

    public CatalogRecord Catalog { get; set; }

    public PagesRecord Pages { get; set; }

    public ResourcesRecord Resources { get; set; }

    public FontsRecord Fonts { get; set; }

    public EncodingRecord Encoding { get; set; }

    public WidthsRecord Widths { get; set; }

    public DescriptorRecord Descriptor { get; set; }

    public GlyphsRecord Glyphs { get; set; }

    public NamesRecord Names { get; set; }

    public MetricsRecord Metrics { get; set; }

    public EncodingRecord Outline { get; set; }

    public WidthsRecord Links { get; set; }

    /// <summary>
    /// Builds a new RecordReader on each call via tuk(15), tui((short)0) and tui(61444); ReadBody
    /// compares against it and WriteBody takes Info from it.
    /// </summary>
    public static RecordReader CreateDefault()
    {
        RecordReader header = new RecordReader();
        header.tuk(15);
        header.tui((short)0);
        header.tui(61444);
        return header;
    }

    protected override void ReadBody(System.IO.BinaryReader reader)
    {
        int messageId = 17;
        // A failed check throws before any child is touched.
        if (!RecordReader.tuh(CreateDefault(), reader))
        {
            throw new System.Exception(LanvoDex.Actions.PdfNamedAction.b("", messageId));
        }
        Info.__n5feceb66ffc86f38d952786c(reader);
        if (RecordReader.tuh(CatalogRecord.abmt(), reader))
        {
            Catalog = new CatalogRecord();
            Catalog.__n5feceb66ffc86f38d952786c(reader);
        }
        Pages.__n5feceb66ffc86f38d952786c(reader);
        // Resources has no test of its own: it is read only when Pages.aeub() is true and
        // Pages.aety() is false.
        if (Pages.aeub() && !Pages.aety())
        {
            Resources = new ResourcesRecord();
            Resources.__n5feceb66ffc86f38d952786c(reader);
        }
        if (RecordReader.tuh(FontsRecord.aeuo(), reader))
        {
            Fonts = new FontsRecord();
            Fonts.__n5feceb66ffc86f38d952786c(reader);
        }
        if (RecordReader.tuh(EncodingRecord.pet(), reader))
        {
            Encoding = new EncodingRecord();
            Encoding.__n5feceb66ffc86f38d952786c(reader);
        }
        if (RecordReader.tuh(WidthsRecord.hmr(), reader))
        {
            Widths = new WidthsRecord();
            Widths.__n5feceb66ffc86f38d952786c(reader);
        }
        if (RecordReader.tuh(DescriptorRecord.tvd(), reader))
        {
            Descriptor = new DescriptorRecord();
            Descriptor.__n5feceb66ffc86f38d952786c(reader);
        }
        if (RecordReader.tuh(GlyphsRecord.abne(), reader))
        {
            Glyphs = new GlyphsRecord();
            Glyphs.__n5feceb66ffc86f38d952786c(reader);
        }
        if (RecordReader.tuh(NamesRecord.adfc(), reader))
        {
            Names = new NamesRecord();
            Names.__n5feceb66ffc86f38d952786c(reader);
        }
        if (RecordReader.tuh(MetricsRecord.adez(), reader))
        {
            Metrics = new MetricsRecord();
            Metrics.__n5feceb66ffc86f38d952786c(reader);
        }
        // Encoding and Outline share the pet() test, as Widths and Links share hmr(); which
        // property a match fills depends only on its place in this sequence.
        if (RecordReader.tuh(EncodingRecord.pet(), reader))
        {
            Outline = new EncodingRecord();
            Outline.__n5feceb66ffc86f38d952786c(reader);
        }
        if (RecordReader.tuh(WidthsRecord.hmr(), reader))
        {
            Links = new WidthsRecord();
            Links.__n5feceb66ffc86f38d952786c(reader);
        }
    }

    protected override void WriteBody(System.IO.BinaryWriter writer)
    {
        // Any Info set by the caller or by ReadBody is replaced here, not written.
        Info = CreateDefault().tui();
        // start is taken before Info is written so the later seek lands on Info's first byte.
        long start = writer.BaseStream.Position;
        Info.__n353767b239099863e13ca954(writer);
        if (Catalog != null)
        {
            Catalog.__n353767b239099863e13ca954(writer);
        }
        Pages.__n353767b239099863e13ca954(writer);
        if (Resources != null)
        {
            Resources.__n353767b239099863e13ca954(writer);
        }
        if (Fonts != null)
        {
            Fonts.__n353767b239099863e13ca954(writer);
        }
        if (Encoding != null)
        {
            Encoding.__n353767b239099863e13ca954(writer);
        }
        if (Widths != null)
        {
            Widths.__n353767b239099863e13ca954(writer);
        }
        if (Descriptor != null)
        {
            Descriptor.__n353767b239099863e13ca954(writer);
        }
        if (Glyphs != null)
        {
            Glyphs.__n353767b239099863e13ca954(writer);
        }
        if (Names != null)
        {
            Names.__n353767b239099863e13ca954(writer);
        }
        if (Metrics != null)
        {
            Metrics.__n353767b239099863e13ca954(writer);
        }
        if (Outline != null)
        {
            Outline.__n353767b239099863e13ca954(writer);
        }
        if (Links != null)
        {
            Links.__n353767b239099863e13ca954(writer);
        }
        long end = writer.BaseStream.Position;
        writer.BaseStream.Position = start;
        // vxz gets the bytes written after start minus 8: start 100 and end 400 give 292. The
        // rewrite must take as many bytes as the first Info write or it overlaps the next record,
        // and the stream must be seekable.
        Info.vxz(end - start - 8L);
        Info.__n353767b239099863e13ca954(writer);
        writer.BaseStream.Position = end;
    }

    /// <summary>
    /// Info and Pages are created here because ReadBody and WriteBody call them without null
    /// checks; all other children start null.
    /// </summary>
    public DocumentContainer()
    {
        Info = new InfoRecord();
        Pages = new PagesRecord();
    }
}
