/*
 * Reads an XML stream of file entries into the inherited Entries collection and writes those
 * entries back out as XML. Each constructor that takes input calls Open, which runs ReadFileList
 * and then ExpandEntries. ReadFileList walks the XML and hands each matching element to
 * CreateFileEntry. CreateFileEntry builds an EmbeddedFile2 whose Content holds either inner XML
 * text or base64-decoded bytes. Load does the reverse on a given stream, writing each entry either
 * as raw text with pattern matches removed or as a streamed element.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using LanvoDex.Actions;

class FdfDocument : DataExporterBase
{
    public FdfDocument() {}

    public FdfDocument(string file)
    {
        // The file stream is needed only while parsing, because CreateFileEntry writes each
        // entry's data into that entry's own Content stream; the file is closed as soon as Open
        // returns.
        using (Stream s = new FileStream(file, FileMode.Open, FileAccess.Read))
        {
            Open(s);
        }
    }

    public FdfDocument(Stream stream)
    {
        this.Open(stream);
    }
    
    private void Open(Stream stream)
    {
        //
        // create the file entry table
        //		
        this.ReadFileList(stream);

        // Called only after ReadFileList has filled Entries, so it sees the complete list.
        this.ExpandEntries();
    }
    
    private void ReadFileList(Stream stream)
    {
        XmlStreamReader zin = new XmlStreamReader(stream);
        EmbeddedFile2 fze;

        // read the file entries
        while (zin.ReadToElement(PdfNamedAction.DecryptString("", 6)))
        {
            // Elements whose name does not match are passed to Skip rather than parsed as entries.
            if (zin.Name() == PdfNamedAction.DecryptString("", 6))
            {
                fze = CreateFileEntry(zin);
                Entries.Add(fze);
            }
            else
            {
                zin.Skip();
            }
        }
    }
    
    //
    // create a file entry
    //
    static EmbeddedFile2 CreateFileEntry(XmlStreamReader zin)
    {
        string nodeName;
        string fileName;
        string base64;

        string nn;
        EmbeddedFile2 fze;

        nn = zin.GetAttribute(PdfNamedAction.DecryptString("", 17), "");
        fileName = zin.GetAttribute(PdfNamedAction.DecryptString("", 17), "");
        zin.GetAttribute(PdfNamedAction.DecryptString("", 17), PdfNamedAction.DecryptString("", 17));
        fze = new EmbeddedFile2(nn, fileName);
        zin.ReadToElement(PdfNamedAction.DecryptString("", 17));

        nodeName = zin.Name();
        if (nodeName != null)
        {
            if (nodeName == PdfNamedAction.DecryptString("", 17))
            {
                // The writer is flushed below so its buffered text reaches Content before the
                // position is reset; without Flush the entry could come out empty or cut short.
                StreamWriter w = new StreamWriter(fze.Content);
                zin.ReadToElement(PdfNamedAction.DecryptString("", 17));
                w.Write(zin.ReadInnerXml());
                w.Flush();
            }
            else if (nodeName == PdfNamedAction.DecryptString("", 17))
            {
                base64 = zin.ReadString();
                // Convert.FromBase64String throws FormatException on malformed input, and nothing
                // here catches it, so the exception leaves the constructor.
                byte[] bin = Convert.FromBase64String(base64);
                fze.Content.Write(bin, 0, bin.Length);
            }
        }

        // Rewinds Content so the first reader of the entry starts at its first byte instead of at
        // the end where writing stopped.
        fze.Content.Position = 0;
        
        // return the created fze
        return fze;
    }

    /// <summary>
    /// Writes Entries as an XML document to the given stream, the inverse of ReadFileList.
    /// </summary>
    public override void Load(Stream stream)
    {
        XmlStreamWriter zos;
        string data;
        System.Text.RegularExpressions.Regex reg;

        zos = new XmlStreamWriter(stream, true);

        zos.Writer().WriteStartDocument(true);
        zos.Writer().WriteProcessingInstruction(PdfNamedAction.DecryptString("", 0), PdfNamedAction.DecryptString("", 0));
        zos.StartElement(PdfNamedAction.DecryptString("", 0));
        zos.WriteAttribute(PdfNamedAction.DecryptString("", 0), PdfNamedAction.DecryptString("", 0));

        foreach (EmbeddedFile2 zeee in Entries)
        {
            // Content may already have been read, so it is rewound before each entry is written.
            zeee.Content.Position = 0;

            zos.StartElement(PdfNamedAction.DecryptString("", 0));
            zos.WriteAttribute(PdfNamedAction.DecryptString("", 0), zeee.FilePath);
            zos.WriteAttribute(PdfNamedAction.DecryptString("", 0), zeee.Title);

            // An entry whose Title ends with the given suffix is treated as text: its content is
            // read whole, matches of a pattern are removed, and the result goes out unescaped
            // through WriteRaw. Every other entry gets an extra attribute and its bytes are passed
            // to WriteStream.
            if (zeee.Title.EndsWith(PdfNamedAction.DecryptString("", 0)))
            {
                StreamReader sr = new StreamReader(zeee.Content);

                data = sr.ReadToEnd();

                reg = new Regex(PdfNamedAction.DecryptString("", 0));
                data = reg.Replace(data, "");

                zos.StartElement(PdfNamedAction.DecryptString("", 0));
                zos.WriteRaw(data);
                zos.EndElement();
            }
            else
            {
                zos.WriteAttribute(PdfNamedAction.DecryptString("", 0), PdfNamedAction.DecryptString("", 0));
                zos.StartElement(PdfNamedAction.DecryptString("", 0));
                zos.WriteStream(zeee.Content);
                zos.EndElement();
            }

            zos.EndElement();
        }

        zos.EndDocument();
    }
}
