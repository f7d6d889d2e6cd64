/*
 * Holds one DerivationParameters section and moves it to and from XML. ReadFrom walks the reader
 * forward and hands each element with the matching local name to the section's dup overload that
 * takes a reader. WriteTo wraps the section's own output in two nested elements and one attribute.
 */
using System;
using System.Xml;

[CLSCompliant(false)]
internal class BodyContent
{
   private DerivationParameters section = new DerivationParameters();

   internal DerivationParameters Section
   {
      get { return this.section; }
   }

   internal void ReadFrom(XmlReader reader)
   {
      int num2 = 8;
      // This first Read moves off the element the caller is positioned on, so scanning starts with
      // the node after it.
      reader.Read();
      // The test runs on every node, end tags included, so a closing tag with the stop name also
      // ends the scan.
      while (reader.LocalName != global::WelriTec.BookmarkStart.b("", num2))
      {
         if (reader.NodeType != XmlNodeType.Element)
         {
            reader.Read();
            continue;
         }
         string num = reader.LocalName;
         if (num != null && num == global::WelriTec.BookmarkStart.b("", num2))
         {
            // dup gets the reader while it sits on the matching element, and the Read below then
            // advances from wherever dup leaves it.
            this.section.dup(reader);
         }
         reader.Read();
      }
   }

   internal void WriteTo(XmlWriter writer)
   {
      int num = 1;
      writer.WriteStartElement(global::WelriTec.BookmarkStart.b("", num));
      writer.WriteStartElement(global::WelriTec.BookmarkStart.b("", num));
      // The attribute lands on the inner element because it is written right after the second
      // start, and the two WriteEndElement calls close the elements in reverse order.
      writer.WriteAttributeString(global::WelriTec.BookmarkStart.b("", num), global::WelriTec.BookmarkStart.b("", num));
      this.section.dup(writer);
      writer.WriteEndElement();
      writer.WriteEndElement();
   }
}
