/*
 * Writes a font as a dictionary object and, when the font carries embedded data, two stream
 * objects after it. The constructor creates the data stream early so its index exists. WriteHeader
 * writes the entries, creates the descriptor stream and references both streams by label. Write
 * then fills and emits the streams, so WriteHeader must run first because the descriptor field is
 * only set there.
 */
#region Using Directives


#endregion

internal class FontObject : ResourceObject
{
    private StreamObject descriptor;
    private FontResource font;
    private StreamObject dataStream;

    internal FontObject(DocumentContext4 document, FontResource font)
        : base(document)
    {
        this.font = font;

        if (font.HasStream())
        {
            dataStream = new StreamObject(document, true);
        }
    }

    public override void Write(ContentWriter2 writer)
    {
        WriteHeader(writer);

        if (font.HasStream())
        {
            if (font is ImageDictionary)
            {
                (font as ImageDictionary).Context = writer.Context;
            }

            font.SaveTo(dataStream.GetStream());
            descriptor.Write(writer);
            // Rewinds after SaveTo so the data stream is written from its start rather than from
            // the end left by saving.
            dataStream.GetStream().Position = 0;
            dataStream.Write(writer);
        }
    }

    private void WriteHeader(ContentWriter2 writer)
    {
        writer.BeginObject(this);
        writer.BeginDictionary();

        writer.WriteEntry("", "");
        writer.WriteEntry("", string.Format("", font.GetFontName()));
        ushort unitsPerEm = font.Metrics.GetHead().UnitsPerEm;
        // Integer arithmetic: with 2048 units per em, 2048 / 65 is 31, so the entry gets 961.
        writer.WriteEntry("", (unitsPerEm / 65 * (unitsPerEm / 65)));
        writer.WriteEntry("", font.GetFlags());
        writer.WriteEntry("", font.GetAscent());
        writer.WriteEntry("", font.GetDescent());
        writer.WriteEntry("", font.GetCapHeight());
        writer.WriteEntry("", font.GetItalicAngle());
        writer.WriteEntry("", font.GetStemV());
        writer.WriteEntry("", (int)unitsPerEm);

        if (font.HasStream())
        {
            descriptor = new StreamObject(Document);
            descriptor.SetMode((byte)128);
            writer.WriteEntry("", descriptor.IndexLabel);
            writer.WriteEntry("", dataStream.IndexLabel);
        }

        writer.EndDictionary();
        writer.EndObject();
    }
}
