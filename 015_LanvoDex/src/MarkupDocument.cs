/*
 * Loads and saves a document as a single XML stream whose entries each carry a type, an extension
 * and either inline markup or base64 data. Loading turns matching top-level elements into
 * StreamEntry objects in the entry collection and then calls OnLoaded. Saving writes every entry
 * back and picks text or base64 from the extension's ending. Entry streams are rewound after
 * reading and before writing.
 */
using System;
using System.IO;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Document read from and saved to xml.
/// </summary>
internal class MarkupDocument : DocumentBase
{
    public MarkupDocument()
    {
    }

    public MarkupDocument(string path)
    {
        // The file is closed when Load returns. By then each entry's data has been copied into its
        // own StreamEntry stream.
        using (Stream inputStream = new FileStream(path, FileMode.Open, FileAccess.Read))
        {
            Load(inputStream);
        }
    }

    public MarkupDocument(Stream stream)
    {
        Load(stream);
    }

    /// <summary>
    /// Reads document from given xml stream.
    /// </summary>
    /// <param name="stream">Stream to read data from.</param>
    private void Load(Stream stream)
    {
        ReadEntries(stream);
        // OnLoaded runs only after every entry has been added, so it sees the complete collection.
        OnLoaded();
    }

    private void ReadEntries(Stream stream)
    {
        ActionContext3 ioParser = new ActionContext3(stream);

        while (ioParser.ReadNextElement(""))
        {
            if (ioParser.GetLocalName() == "")
            {
                StreamEntry placeholder = ReadEntry(ioParser);
                GetEntries().AddEntry(placeholder);
            }
            else
            {
                ioParser.Skip();
            }
        }
    }

    /// <summary>
    /// Reads data from stream.
    /// </summary>
    private static StreamEntry ReadEntry(ActionContext3 reader)
    {
        string pop = null;
        string type = reader.GetAttribute("", "");
        string extension = reader.GetAttribute("", "");
        reader.GetAttribute("", "");

        StreamEntry output = new StreamEntry(type, extension);
        // After the attributes, the reader moves to the entry's first child, whose local name
        // selects the markup form or the base64 form.
        reader.ReadNextElement("");

        if ((pop = reader.GetLocalName()) != null)
        {
            if (pop == "")
            {
                // The writer is flushed but not disposed, because disposing a StreamWriter would
                // close the entry's stream before the rewind below.
                StreamWriter XMLOutputWriter = new StreamWriter(output.GetStream());
                reader.ReadNextElement("");
                XMLOutputWriter.Write(reader.ReadInnerXml());
                XMLOutputWriter.Flush();
            }
            else if (pop == "")
            {
                //Convert the base64 string to bytes
                string base64image = reader.ReadString();
                // Malformed base64 makes Convert.FromBase64String throw a FormatException, which
                // aborts the whole load.
                byte[] ImageBytes = Convert.FromBase64String(base64image);
                output.GetStream().Write(ImageBytes, 0, ImageBytes.Length);
            }
        }
        // Without this rewind the position would sit at the end of the written data, and readers
        // would see nothing.
        output.GetStream().Position = 0;
        return output;
    }

    /// <summary>
    /// Saves.
    /// </summary>
    /// <param name="stream">Stream to save to.</param>
    public override void Save(Stream stream)
    {
        DocumentInfoTarget writer = new DocumentInfoTarget(stream, true);
        writer.GetXmlWriter().WriteStartDocument(true);
        writer.GetXmlWriter().WriteProcessingInstruction("", "");

        writer.WriteStartElement("");
        writer.WriteAttribute("", "");

        foreach (object obj in GetEntries())
        {
            StreamEntry currentEntry = (StreamEntry)obj;
            // An earlier read or save may have left the position at the end, so it is reset before
            // copying.
            currentEntry.GetStream().Position = 0;

            writer.WriteStartElement("");
            writer.WriteAttribute("", currentEntry.GetEntryType());
            writer.WriteAttribute("", currentEntry.GetExtension());

            // Entries with the tested extension ending are written as text after a
            // regular-expression replacement. All others get an extra attribute and base64
            // content.
            if (currentEntry.GetExtension().EndsWith(""))
            {
                StreamReader reader = new StreamReader(currentEntry.GetStream());
                string transformedContent = reader.ReadToEnd();
                var regex = new System.Text.RegularExpressions.Regex("");
                transformedContent = regex.Replace(transformedContent, "");

                writer.WriteStartElement("");
                writer.WriteContent(transformedContent);
                writer.WriteEndElement();
            }
            else
            {
                writer.WriteAttribute("", "");
                writer.WriteStartElement("");
                writer.WriteBase64(currentEntry.GetStream());
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        writer.Close();
    }
}
