using System.IO;

class EmbeddedPayloadReader : sprώ
{
    public override void Execute()
    {
        // Only wrapped fonts are handled; any other value of onu makes Execute return without
        // writing anything.
        FontWrapper wrapper = onu as FontWrapper;

        if (wrapper == null)
        {
            return;
        }

        using (ByteWriter writer = new ByteWriter(ᜁ, false))
        {
            FontWrapper font = (FontWrapper)onu;
            FontCore core = (FontCore)wrapper.Model();

            // The kof glyph entry is added only when the store lacks it, so running this twice
            // never registers it twice.
            if (!font.Store().ᜂ((ComparableValue)GlyphName.kof))
            {
                font.Store().ᜄ(GlyphName.kof);
            }

            using (MemoryStream mStream = new MemoryStream())
            {
                using (BitSource fileStream = new BitSource(onu.ᜎ().ᜅ()[0].ᜁ(), 0L))
                {
                    DocumentModel newOutLine = new DocumentModel();

                    byte[] header = fileStream.ᜁ(core.CharTable().ᜅ().ᜁ());
                    mStream.Write(header, 0, header.Length);

                    // The second block's length is inclusive of both ends, e.g. ᜁ()=120 and
                    // ᜂ()=100 reads 21 bytes.
                    header = fileStream.ᜁ((int)(core.CharTable().ᜉ().ᜁ() - core.CharTable().ᜉ().ᜂ() + 1));
                    mStream.Write(header, 0, header.Length);

                    BitBuffer buffer = new BitBuffer(fileStream);
                    sprẕ table = new sprẕ();
                    buffer.ᜀ(table);

                    sprᩗ model = new sprᩗ();
                    model.ᜀ(newOutLine, table);
                }
            }

            byte[] header_bytes;
            // The output gets the whole raw stream of the first entry, read separately from the
            // parsed copy above.
            using (BinaryReader binaryReader = new BinaryReader(onu.ᜎ().ᜅ()[0].ᜁ().ᜀ()))
            {
                header_bytes = binaryReader.ReadBytes((int)onu.ᜎ().ᜅ()[0].ᜁ().ᜀ().Length);
            }
            writer.ᜀ(header_bytes);
        }
    }
}
