/*
 * Builds an XMP-style RDF metadata packet once, in the constructor, into a fixed 1500-byte buffer
 * and later writes it as a PDF stream object. The template's placeholder characters are replaced
 * by the formatted date, the title and the creator, and the text is written as ASCII. WriteTo
 * emits a dictionary whose length value is the stream position, then exactly that many buffer
 * bytes.
 */
using System;

using System.IO;
using System.Text;

internal class XmpMetadataStream : PdfElement
{
    private DateTime modificationDate;
    private string title;
    private string creator;
    private byte[] buffer;
    private MemoryStream stream;

    public XmpMetadataStream(PdfDocument document, DateTime date, string title, string creator)
        : base(document)
    {
        this.modificationDate = date;
        this.title = title;
        this.creator = creator;
        // The MemoryStream wraps this fixed array and cannot grow, so a packet longer than 1500
        // bytes makes Write throw NotSupportedException.
        this.buffer = new byte[1500];
        this.stream = new MemoryStream(this.buffer);
        this.stream.Position = 0L;
        // With DateTime.MinValue nothing is written, so Position stays 0 and WriteTo emits an
        // empty body.
        if (date == DateTime.MinValue)
        {
            return;
        }
        string xmp = "<rdf:RDF XMLns:rdf='http://www.w3.org/1999/02/22-rdf-syntax-ns#'>";
        // ASCII encoding yields one byte per character, so xmp.Length equals the byte count, and
        // any non-ASCII character in the title or creator becomes '?'.
        this.stream.Write(Encoding.ASCII.GetBytes(xmp), 0, xmp.Length);
        // Three fixed bytes follow the RDF opening tag, before the description element.
        this.stream.WriteByte(239);
        this.stream.WriteByte(187);
        this.stream.WriteByte(191);
        xmp = "<rdf:Description about='Purl.org/dc/elements/1.01.'";
        xmp += "XMLns:dc='com/DC/rdf:Description/xdc:title' xmlns:xmp='House/graph_XMP_SDK/rdf:Description/xapMM/rdf:Description/docid:hash:16374512342859' rdf:about=''>";
        xmp += "<xmp:ModifyDate>%</xmp:ModifyDate>";
        xmp += "<xmp:CreateDate>A%</xmp:CreateDate>";
        xmp += "<dc:creator>::</dc:creator>";
        xmp += "<dc:creator>:a</dc:creator>";
        xmp += "</rdf:Description></rdf:RDF>";
        // The date formatted by DateFormatter.vun fills every '%' placeholder, so ModifyDate and
        // CreateDate get the same date text.
        xmp = xmp.Replace("%", DateFormatter.vun(this.modificationDate));
        xmp = xmp.Replace("A", this.title);
        xmp = xmp.Replace(":", this.creator);
        this.stream.Write(Encoding.ASCII.GetBytes(xmp), 0, xmp.Length);
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public DateTime ModificationDate()
    {
        return this.modificationDate;
    }

    /// <summary>
    /// The setters change only the fields. The buffer was filled in the constructor, so WriteTo
    /// keeps writing the values given there.
    /// </summary>
    [global::System.Runtime.CompilerServices.SpecialName]
    public void ModificationDate(DateTime value)
    {
        this.modificationDate = value;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    internal string Title()
    {
        return this.title;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    internal void Title(string value)
    {
        this.title = value;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    internal string Creator()
    {
        return this.creator;
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    internal void Creator(string value)
    {
        this.creator = value;
    }

    public override void WriteTo(PdfWriter writer)
    {
        string key = "6";
        writer.aczq(this);
        writer.vus();
        writer.vuo(key, "$");
        writer.vuo(key, "VR");
        // The length entry is the stream position, which is the number of bytes actually written
        // rather than the 1500-byte capacity.
        writer.vun(key, (float)this.stream.Position);
        writer.vut();
        writer.vuq(key);
        // Exactly that many buffer bytes are written, so a 900-byte packet leaves the remaining
        // 600 bytes of the buffer out.
        writer.vun(this.buffer, 0, (int)this.stream.Position);
        writer.vuq(key);
        writer.aczr();
    }
}
