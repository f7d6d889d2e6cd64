/*
 * When the source is an embedded document, marks it with the Resource feature flag and copies the
 * data of its first part to the target. Before copying, it reads the header preamble and the
 * header's byte range into a memory buffer, parses the tables that follow with a TableParser, and
 * passes them to a ResourceBuilder along with a new ResourceCache. The bytes written to the target
 * are the whole stream of the first part, read again from the start.
 */
using System;
using System.IO;
internal class ResourceLoader : LoaderBase
{
    public override void Execute()
    {
        EmbeddedDocument document = this.source as EmbeddedDocument;
        // A source that is not an embedded document is left untouched, and nothing is written to
        // the target.
        if (document == null)
        {
            return;
        }

        using (DataWriter writer = new DataWriter(this.target, false))
        {
            EmbeddedDocument current = (EmbeddedDocument)this.source;
            LayoutInfo layout = (LayoutInfo)document.GetLayout();
            // Checking first keeps the flag from being added twice.
            if (!current.Features().Contains(FeatureFlags.Resource))
            {
                current.Features().Add(FeatureFlags.Resource);
            }

            using (MemoryStream buffer = new MemoryStream())
            {
                // The reader starts at position 0, so the preamble, the header range and the
                // tables are read one after another in that order.
                using (DataReader reader = new DataReader(this.source.GetParts().Items()[0].Data(), 0L))
                {
                    ResourceCache cache = new ResourceCache();
                    byte[] bytes = reader.ReadBytes(layout.Header().Preamble().Size());
                    buffer.Write(bytes, 0, bytes.Length);
                    // The range includes both ends, which is why 1 is added: a range from 16 to 31
                    // reads 16 bytes.
                    bytes = reader.ReadBytes((int)(layout.Header().Range().End() - layout.Header().Range().Start() + 1L));
                    buffer.Write(bytes, 0, bytes.Length);
                    TableParser parser = new TableParser(reader);
                    TableSet tables = new TableSet();
                    parser.Parse(tables);
                    ResourceBuilder builder = new ResourceBuilder();
                    builder.Build(cache, tables);
                }
            }

            byte[] data;
            using (BinaryReader binaryReader = new BinaryReader(
                this.source.GetParts().Items()[0].Data().GetStream()))
            {
                data = binaryReader.ReadBytes((int)
                    this.source.GetParts().Items()[0].Data().GetStream().Length);
            }

            writer.WriteBytes(data);
        }
    }
}
