/*
 * Writes a document's XML part and its header and footer markup. WriteDocumentXml builds the part
 * through the shared xmlWriter field into an in-memory stream, then adds that stream to the
 * archive. Event and VBA child sections are written only when the document has entries for them.
 * WriteHeaderFooters runs WriteHeaderFooterTags once per header or footer type. For each type, the
 * entries in GetHeaderFooterMap are handed to one of two writer methods, together with the markup
 * strings built from each entry's key.
 */
using WelriTec;
using WelriTec.Documents;
using System;
using System.Collections.Generic;
using System.IO;

internal partial class DocumentWriter
{
    private void WriteDocumentXml()
    {
      // The whole part is buffered here and only handed to archive.AddData once the root is closed
      // and flushed.
      MemoryStream ms = new MemoryStream();
      xmlWriter = this.CreateWriter((Stream) ms);
      xmlWriter.WriteStartElement("", "", "");
      xmlWriter.WriteAttributeString("", "", (string) null, "");
      xmlWriter.WriteAttributeString("", "", (string) null, "");
      xmlWriter.WriteAttributeString("", "", (string) null, "");
      xmlWriter.WriteAttributeString("", "", (string) null, "");
      xmlWriter.WriteAttributeString("", "", (string) null, "");
      xmlWriter.WriteAttributeString("", "", (string) null, "");
      xmlWriter.WriteAttributeString("", "", (string) null, "");
      xmlWriter.WriteAttributeString("", "", (string) null, "");
      xmlWriter.WriteAttributeString("", "", (string) null, "");
      xmlWriter.WriteAttributeString("", "", (string) null, "");
      xmlWriter.WriteAttributeString("", "", (string) null, "");
      xmlWriter.WriteAttributeString("", "", (string) null, "");
      xmlWriter.WriteAttributeString("", "", (string) null, "");
      xmlWriter.WriteAttributeString("", "", (string) null, "");
      xmlWriter.WriteAttributeString("", "", (string) null, "");
      xmlWriter.WriteAttributeString("", "", (string) null, "");

      // Each event name becomes an empty child element under one wrapper, so an empty list writes
      // no wrapper at all.
      if (document.DocEvents.Count > 0)
      {
        xmlWriter.WriteStartElement("", "", "");

        foreach (string docEvent in document.DocEvents)
        {
          xmlWriter.WriteStartElement("", docEvent, "");
          xmlWriter.WriteEndElement();
        }

        xmlWriter.WriteEndElement();
      }

      if (document.VbaData.Count > 0)
      {
        xmlWriter.WriteStartElement("", "", "");

        // Each entry becomes one element with four attributes, the first holding the file name in
        // upper case, so "module1.bin" yields "MODULE1.BIN".
        foreach (VbaEntry vbadatum in document.VbaData)
        {
          xmlWriter.WriteStartElement("", "", "");
          xmlWriter.WriteAttributeString("", "", "", vbadatum.GetFileName().ToUpper());
          xmlWriter.WriteAttributeString("", "", "", vbadatum.GetFileName());
          xmlWriter.WriteAttributeString("", "", "", vbadatum.GetContent());
          xmlWriter.WriteAttributeString("", "", "", vbadatum.GetPartName());
          xmlWriter.WriteEndElement();
        }

        xmlWriter.WriteEndElement();
      }

      // Closes the root opened above; it must come after both optional sections so they nest
      // inside it.
      xmlWriter.WriteEndElement();
      // Flush pushes buffered writer output into ms; without it the archive could receive an
      // incomplete part.
      xmlWriter.Flush();

      this.archive.AddData("", (Stream) ms, false, FileAttributes.Archive);
    }

    /// <summary>
    /// Each type is looked up independently, so types missing from the map are skipped.
    /// </summary>
    private void WriteHeaderFooters()
    {
      this.WriteHeaderFooterTags(WelriTec.Documents.HeaderFooterType.FooterEven, this.document);
      this.WriteHeaderFooterTags(WelriTec.Documents.HeaderFooterType.HeaderEven, this.document);
      this.WriteHeaderFooterTags(WelriTec.Documents.HeaderFooterType.FooterFirstPage, this.document);
      this.WriteHeaderFooterTags(WelriTec.Documents.HeaderFooterType.HeaderFirstPage, this.document);
      this.WriteHeaderFooterTags(WelriTec.Documents.HeaderFooterType.FooterOdd, this.document);
      this.WriteHeaderFooterTags(WelriTec.Documents.HeaderFooterType.HeaderOdd, this.document);
    }

    private void WriteHeaderFooterTags(
      WelriTec.Documents.HeaderFooterType typeEven,
      WelriTec.Document document)
    {
      // Returns without writing when the map is empty or has no entry for this type.
      if (this.GetHeaderFooterMap().Count != 0 && this.GetHeaderFooterMap().ContainsKey(typeEven))
      {
        Dictionary<string, HeaderFooter> dictionary = this.GetHeaderFooterMap()[typeEven];
        HeaderFooter footer = (HeaderFooter) null;
        foreach (string key in dictionary.Keys)
        {
          string str;
          footer = dictionary[key];
          // Header types go to WriteHeaderFooterWithWatermark with a HeaderfooterOdd tag, while
          // footer types go to WriteHeaderFooterItems with a HeaderfooterEven tag; the tag follows
          // header versus footer, not odd versus even.
          if (typeEven == HeaderFooterType.HeaderEven || typeEven == HeaderFooterType.HeaderFirstPage || typeEven == HeaderFooterType.HeaderOdd)
          {
            // The ref value is the key with the type name removed, so key "HeaderEven2" under
            // HeaderEven gives ref="2"; str adds the Cleanup wrapper around that start tag.
            str = "<cleanxpsdocument:Cleanup xmlns:cleanxpsdocument=\"Cleanup\"><cleanxpsdocument:HeaderfooterOdd ref=\"" + key.Replace(typeEven.ToString(), "") + "\">";
            string keyStartTagString = "<cleanxpsdocument:HeaderfooterOdd ref=\"" + key.Replace(typeEven.ToString(), "") + "\">";
            this.WriteHeaderFooterWithWatermark(footer, key, str, keyStartTagString);
          }
          else
          {
            str = "<cleanxpsdocument:Cleanup xmlns:cleanxpsdocument=\"Cleanup\"><cleanxpsdocument:HeaderfooterEven ref=\"" + key.Replace(typeEven.ToString(), "") + "\">";
            string keyStartTagString = "<cleanxpsdocument:HeaderfooterEven ref=\"" + key.Replace(typeEven.ToString(), "") + "\">";
            this.WriteHeaderFooterItems(footer, key, str, keyStartTagString);
          }
        }
      }
    }
}
