/*
 * Writes a workbook's document properties as one standalone XML document through an XmlTextWriter.
 * The constructor keeps the source object and its zik member. WriteDocumentProperties reads a
 * CoreProperties object from that member through acym().rfk(). It then writes a root element with
 * five attributes, nine string elements, up to three date elements and an optional number element,
 * in a fixed order. The writer is flushed but not closed, so the caller still owns it.
 */
using System;
using System.Globalization;
using System.Xml;

internal class DocumentPropertiesWriter {
   /// <summary>
   /// Member zik of the source object; every property written below is read through it.
   /// </summary>
   private Workbook3 workbook;
   private Workbook4 owner;

   internal DocumentPropertiesWriter(Workbook4 source) {
      workbook = source.zik;
      owner = source;
   }

   /// <summary>
   /// Writes the whole document in one pass, so the writer must be fresh: WriteStartDocument must
   /// be the first call an XmlTextWriter receives.
   /// </summary>
   internal void WriteDocumentProperties(XmlTextWriter writer) {
      int key = 12;
      // Passing true marks the XML declaration as standalone.
      writer.WriteStartDocument(true);
      writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
      // All five attributes must be written right after the root start tag, because an XmlWriter
      // cannot add attributes once the element's content has begun.
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
      writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
      CoreProperties properties = workbook.acym().rfk();
      // These six values are written whatever they hold, unlike the date and number elements
      // below, which are skipped when unset.
      writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), properties.aydd());
      writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), properties.aydc());
      writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), properties.aycd());
      writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), properties.aycq());
      writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), properties.aycj());
      writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), properties.aycl());

      // A date equal to DateTime.MinValue, which is also default(DateTime), counts as unset and
      // its element is left out. For example, a property never assigned produces no element here.
      if (properties.ayct() > DateTime.MinValue) {
         writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), null);
         // The invariant culture makes the formatted date independent of the machine's regional
         // settings.
         writer.WriteString(properties.ayct().ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), CultureInfo.InvariantCulture));
         writer.WriteEndElement();
      }

      if (properties.aycr() > DateTime.MinValue) {
         writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), null);
         // Unlike the first date, the second and third date elements each carry one attribute
         // before their text.
         writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
         writer.WriteString(properties.aycr().ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), CultureInfo.InvariantCulture));
         writer.WriteEndElement();
      }

      if (properties.aycu() > DateTime.MinValue) {
         writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), null);
         writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
         writer.WriteString(properties.aycu().ToString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), CultureInfo.InvariantCulture));
         writer.WriteEndElement();
      }

      writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), properties.ayck());
      writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), properties.aycm());
      writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), properties.ayco());

      // Zero counts as unset: a value of 0 omits the element, while 3 is written as text through
      // CellTokenMapper.ToInvariantString.
      if (properties.aydb() != 0) {
         writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), CellTokenMapper.ToInvariantString(properties.aydb()));
      }

      // This closes the root element. WriteEndDocument closes anything still open, and Flush
      // pushes buffered output to the underlying stream without closing it.
      writer.WriteEndElement();
      writer.WriteEndDocument();
      writer.Flush();
   }
}
