/*
 * Builds a list of archive entries from an XML stream and writes the same shape back. Each
 * matching child element becomes an ArchiveEntry whose alyc() stream gets either XML text or bytes
 * decoded from base64. RebaseEntries runs only after every entry is read. WriteTo rewinds each
 * stream and emits it as raw text or through WriteStream, chosen by the suffix of alyb().
 */
using System.IO;

internal class XmlFormDocument : ResourceContainerBase
{
    public XmlFormDocument()
    {
    }

    public XmlFormDocument(string path)
    {
        // The file is opened read-only, and the using block closes it once Load returns or throws.
        using (Stream stream = new FileStream(path, FileMode.Open, FileAccess.Read))
        {
            Load(stream);
        }
    }

    public XmlFormDocument(Stream stream)
    {
        Load(stream);
    }

    void Load(Stream stream)
    {
        Read(stream);
        RebaseEntries();
    }

    void Read(Stream stream)
    {
        XmlContentReader reader = new XmlContentReader(stream);

        // Children that do not match are skipped with SkipElement, so the loop keeps advancing
        // past them.
        while (reader.IsStartElement(""))
        {
            if (reader.LocalName() == "")
            {
                ArchiveEntry context = ReadEntry(reader);
                GetEntries().Add(context);
            }
            else
            {
                reader.SkipElement();
            }
        }
    }

    static ArchiveEntry ReadEntry(XmlContentReader reader)
    {
        string type = reader.GetAttribute("", "");
        string id = reader.GetAttribute("", "");
        string oName = reader.GetAttribute("", "");

        ArchiveEntry context = new ArchiveEntry(type, id);

        reader.IsStartElement("");

        string name = reader.LocalName();
        if (name != null)
        {
            if (name == "") 
            {
                // The writer is flushed, not disposed, because disposing a StreamWriter also
                // closes the stream it wraps, and that stream is still needed below.
                StreamWriter writer = new StreamWriter(context.alyc());
                reader.IsStartElement("");
                writer.Write(reader.ReadOuterXmlContent());
                writer.Flush();
            }
            else if (name == "") 
            {
                // Malformed base64 makes FromBase64String throw a FormatException, which ends the
                // whole load.
                string base64 = reader.ReadString();
                byte[] buffer = System.Convert.FromBase64String(base64);

                context.alyc().Write(buffer, 0, buffer.Length);
            }
        }

        // When the name matched neither branch, the entry keeps an empty stream; rewinding lets
        // callers read from the start.
        context.alyc().Position = 0;
        return context;
    }

    public override void WriteTo(Stream stream)
    {
        XmlContentWriter writer = new XmlContentWriter(stream, true);
        writer.Writer.WriteStartDocument(true);
        writer.Writer.WriteProcessingInstruction("", "");
        writer.StartElement("");

        writer.WriteAttribute("", "");

        foreach (ArchiveEntry context in this.GetEntries())
        {
            // The stream is rewound again because an earlier read may have left it at its end,
            // which would write empty content.
            context.alyc().Position = 0;

            writer.StartElement("");
            writer.WriteAttribute("", context.alxz());
            writer.WriteAttribute("", context.alyb());

            if (context.alyb().EndsWith(""))
            {
                StreamReader reader = new StreamReader(context.alyc());
                string model = reader.ReadToEnd();
                System.Text.RegularExpressions.Regex reg = new System.Text.RegularExpressions.Regex("");
                model = reg.Replace(model, "");
                writer.StartElement("");
                // The text is written raw, so it goes out as markup rather than as escaped
                // characters.
                writer.WriteRaw(model);
                writer.EndElement();
            }
            else 
            {
                writer.WriteAttribute("", "");
                writer.StartElement("");
                writer.WriteStream(context.alyc());
                writer.EndElement();
            }

            writer.EndElement();
        }

        writer.EndDocument();
    }
}
