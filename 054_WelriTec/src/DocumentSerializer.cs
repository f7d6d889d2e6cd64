/*
 * Reads and writes a whole document as XML made of three parts, a HeaderInfo, an ImageData2 and a
 * BodyContent, each of which serializes itself. Write emits a processing instruction and a
 * namespaced root element with its attributes. It then writes the header, images and body in that
 * fixed order, closes the root and flushes. Read moves to the root element, then scans forward and
 * passes each child element it recognises by local name to that part's ReadFrom.
 */
using System;
using System.IO;
using System.Xml;

[CLSCompliant(false)]
internal class DocumentSerializer
{
   private const string XmlnsAttribute = "xmlns";

   /// <summary>
   /// The three parts start as new empty instances and can be replaced through the setters; Read
   /// fills the current instances in place.
   /// </summary>
   private HeaderInfo header = new HeaderInfo();

   private ImageData2 thumbnails = new ImageData2();

   private BodyContent body = new BodyContent();

   internal HeaderInfo Header
   {
      get { return this.header; }
      set { this.header = value; }
   }

   internal ImageData2 Thumbnails
   {
      get { return this.thumbnails; }
      set { this.thumbnails = value; }
   }

   internal BodyContent Body
   {
      get { return this.body; }
      set { this.body = value; }
   }

   public void Read(Stream stream)
   {
      XmlReader xml = this.CreateReader(stream);
      // CreateReader leaves the reader on the root element, so this Read steps inside it and the
      // scan begins at the root's first child node.
      xml.Read();
      while (xml.LocalName != global::WelriTec.BookmarkStart.b("", 17))
      {
         if (xml.NodeType != XmlNodeType.Element)
         {
            xml.Read();
            continue;
         }
         string left = xml.LocalName;
         if (left != null)
         {
            if (left == global::WelriTec.BookmarkStart.b("", 17))
            {
               // HeaderInfo and ImageData2 only read attributes of the current element, while
               // BodyContent advances the reader itself; the Read after the branches then moves
               // on.
               this.header.ReadFrom(xml);
            }
            else if (left == global::WelriTec.BookmarkStart.b("", 17))
            {
               this.thumbnails.ReadFrom(xml);
            }
            else if (left == global::WelriTec.BookmarkStart.b("", 17))
            {
               this.body.ReadFrom(xml);
            }
         }
         xml.Read();
      }
   }

   public void Write(Stream stream)
   {
      int num = 16;
      XmlWriter writter = this.CreateWriter(stream);
      writter.WriteStartElement(global::WelriTec.BookmarkStart.b("", num), global::WelriTec.BookmarkStart.b("", num));
      writter.WriteAttributeString(global::WelriTec.BookmarkStart.b("", num), global::WelriTec.BookmarkStart.b("", num));
      writter.WriteAttributeString(global::WelriTec.BookmarkStart.b("", num), global::WelriTec.BookmarkStart.b("", num), null, global::WelriTec.BookmarkStart.b("", num));
      // The comparison is exact equality, so 256 adds the attribute while a value such as 257,
      // which has that bit set along with another, omits it.
      if (this.header.Flags == 256)
      {
         writter.WriteAttributeString(global::WelriTec.BookmarkStart.b("", num), global::WelriTec.BookmarkStart.b("", num), null, global::WelriTec.BookmarkStart.b("", num));
      }
      this.header.WriteTo(writter);
      this.thumbnails.WriteTo(writter);
      this.body.WriteTo(writter);
      writter.WriteEndElement();
      // The writer is never closed here, so this Flush is what pushes its buffered output into the
      // stream.
      writter.Flush();
   }

   private XmlWriter CreateWriter(Stream stream)
   {
      int num = 8;
      XmlWriterSettings settings = new XmlWriterSettings();
      XmlWriter writter = XmlWriter.Create(stream, settings);
      // The processing instruction is written before anything else, so it comes ahead of the root
      // element that Write starts next.
      writter.WriteProcessingInstruction(global::WelriTec.BookmarkStart.b("", num), global::WelriTec.BookmarkStart.b("", num));
      return writter;
   }

   public XmlReader CreateReader(Stream stream)
   {
      XmlReader reader = XmlReader.Create(stream);
      // Reading until the first element skips the XML declaration, comments and whitespace,
      // leaving the reader on the root element.
      while (reader.NodeType != XmlNodeType.Element)
      {
         reader.Read();
      }
      return reader;
   }
}
