/*
 * Holds the document's creation date, title and subject. At construction it builds an XMP metadata
 * packet in memory, which WriteTo later emits as a PDF stream object with subtype XML. The packet
 * is built only in the constructor, so changing the properties afterwards does not alter the bytes
 * written. A creation date of DateTime.MinValue leaves the buffer empty.
 */
using System;
using System.IO;
using System.Text;

internal class DocumentInfo3 : NamedResource
{
    private DateTime creationDate;
    private String title;
    private String subject;
    private MemoryStream stream;

    public DocumentInfo3(RenderContext renderContext, DateTime creationDate, String title, String subject) :
            base(renderContext) {
        this.creationDate = creationDate;
        this.title = title;
        this.subject = subject;

        // 1500 is only the initial capacity and the stream grows as needed. Position, not the
        // buffer size, tracks how many bytes hold data.
        stream = new System.IO.MemoryStream(1500);
        stream.Position = 0;

        // A MinValue date skips the packet entirely, so WriteTo then emits a stream whose Length
        // is 0.
        if (creationDate == DateTime.MinValue)
            return;

        String header = "<?xpacket begin=\"\" id=\"W5M0MpCehiHzreSzNTczkc9d\"?>"
                                            + "<x:xmpmeta xmlns:x=\"adobe:ns:meta/\" >"
                                            + "<rdf:RDF xmlns:rdf=\"http://www.w3.org/1999/02/22-rdf-syntax-ns#\">"
                                            + "<rdf:Description xmlns:pdf=\"http://ns.adobe.com/pdf/1.3/\">"
                                            + "<pdf:Producer>Apache FOP Version 0.95</pdf:Producer>"
                                            + "</rdf:Description>"
                                            + "<rdf:Description xmlns:xmp=\"http://ns.adobe.com/xap/1.0/\">"
                                            + "<xmp:ModifyDate></xmp:ModifyDate>"
                                            + "<xmp:CreateDate></xmp:CreateDate>"
                                            + "</rdf:Description>"
                                            + "<rdf:Description xmlns:dc=\"http://purl.org/dc/elements/1.1/\">"
                                            + "<dc:title>"
                                            + "<rdf:Alt>"
                                            + "<rdf:li xml:lang=\"x-default\"></rdf:li>"
                                            + "</rdf:Alt>"
                                            + "</dc:title>"
                                            + "<dc:description>"
                                            + "<rdf:Alt>"
                                            + "<rdf:li xml:lang=\"x-default\"></rdf:li>"
                                            + "</rdf:Alt>"
                                            + "</dc:description>"
                                            + "<dc:creator>"
                                            + "<rdf:Seq>"
                                            + "<rdf:li></rdf:li>"
                                            + "</rdf:Seq>"
                                            + "</dc:creator>"
                                        + "</rdf:Description>"
                                    + "</rdf:RDF>"
                                + "</x:xmpmeta>";
        // ASCII encoding gives one byte per character, so header.Length equals the byte count
        // passed to Write.
        stream.Write(Encoding.ASCII.GetBytes(header), 0, header.Length);
        // Three fixed bytes are written between the header and the second RDF block.
        stream.WriteByte(0xef);
        stream.WriteByte(0xbb);
        stream.WriteByte(0xbf);

        string packetEnd = "<?xpacket end=\"w\"?>";

        // The second block repeats the RDF content with a newline before each element and closes
        // with the packet trailer held in packetEnd.
        String packet = "\n<rdf:RDF xmlns:rdf=\"http://www.w3.org/1999/02/22-rdf-syntax-ns#\">"
                    + "\n<rdf:Description xmlns:pdf=\"http://ns.adobe.com/pdf/1.3/\">"
                    + "\n<pdf:Producer>Apache FOP Version 0.95</pdf:Producer>"
                    + "\n</rdf:Description>"
                    + "\n<rdf:Description xmlns:xmp=\"http://ns.adobe.com/xap/1.0/\">"
                    + "\n<xmp:ModifyDate></xmp:ModifyDate>"
                    + "\n<xmp:CreateDate></xmp:CreateDate>"
                    + "\n</rdf:Description>"
                    + "\n<rdf:Description xmlns:dc=\"http://purl.org/dc/elements/1.1/\">"
                    + "\n<dc:title>"
                    + "\n<rdf:Alt>"
                    + "\n<rdf:li xml:lang=\"x-default\"></rdf:li>"
                    + "\n</rdf:Alt>"
                    + "\n</dc:title>"
                    + "\n<dc:description>"
                    + "\n<rdf:Alt>"
                    + "\n<rdf:li xml:lang=\"x-default\"></rdf:li>"
                    + "\n</rdf:Alt>"
                    + "\n</dc:description>"
                    + "\n<dc:creator>"
                    + "\n<rdf:Seq>"
                    + "\n<rdf:li></rdf:li>"
                    + "\n</rdf:Seq>"
                    + "\n</dc:creator>"
                    + "\n</rdf:Description>"
                    + "\n</rdf:RDF>"
                    + "\n</x:xmpmeta>"
                    + "\n"
                    + packetEnd;

        // The packet text passes through three Replace calls that substitute the formatted
        // creation date, the title and the subject before it is encoded.
        packet = packet.Replace("", PdfContentWriter2.FormatDateTime(this.creationDate));
        packet = packet.Replace("xx", this.title);
        packet = packet.Replace("yy", this.subject);

        // The same one-byte-per-character encoding applies here, so packet.Length matches the byte
        // count. The stream's Position now marks the end of all written data.
        stream.Write(Encoding.ASCII.GetBytes(packet), 0, packet.Length);
    }

    /// <summary>
    /// The setter only updates the stored value; the packet already in the stream keeps the date it
    /// was built with.
    /// </summary>
    public DateTime CreationDate {
        get {
            return creationDate;
        }
        set {
            creationDate = value;
        }
    }

    internal String Title {
        get {
            return title;
        }
        set {
            title = value;
        }
    }

    internal String Subject {
        get {
            return subject;
        }
        set {
            subject = value;
        }
    }

    public override void WriteTo(XrefWriter writer) {
        // This object is recorded with the writer before any of its output is written.
        writer.RecordObject(this);
        writer.WriteStartObject();
        writer.WriteNamedValue("BBox", "[0 0 1 1]");
        writer.WriteNamedValue("Subtype", "/XML");
        // Length is the number of bytes written so far (Position), which is exactly what is sent
        // below.
        writer.WriteNamedNumber("Length", (float)stream.Position);
        writer.WriteEndObject();
        writer.WriteRaw("stream");
        // GetBuffer returns the whole internal buffer, which can be larger than the data, so the
        // count is limited to Position.
        writer.WriteBytes(stream.GetBuffer(), 0, (int)stream.Position);
        writer.WriteRaw("endstream");
        writer.WriteEnd();
    }
}
