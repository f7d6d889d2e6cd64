/*
 * Edits and serializes the XML of a sheet held in apie. ProcessNode matches a node to a CellStyle9
 * entry by a name pair read through CellTokenMapper.akng. It then rewrites the node's shape
 * attribute, anchor text and label text, and for pictures its image reference. WriteEntryNode
 * makes the same kind of update for the entry taken from a CellFormat5. WriteHeader creates the
 * document's root element, the Add helpers create nodes through apie, and SaveToStream writes the
 * finished document into a named archive entry.
 */
using System;
using System.IO;
using System.Xml;

internal partial class SheetXmlWriter7 {
   /// <summary>
   /// Looks only at direct children, not deeper descendants. It returns the akng value of the first
   /// element child whose local name matches, or null when no child matches or the node has no
   /// children.
   /// </summary>
   private string ReadFirstElementValue(XmlNode node) {
      int key = 19;
      XmlNodeList children = node.ChildNodes;
      for (int index = 0; index < children.Count; index++) {
         // Text, comment and whitespace children are skipped; only elements can match.
         if (!(children[index] is XmlElement)) {
            continue;
         }

         XmlElement element = (XmlElement) children[index];
         if (element.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) {
            return CellTokenMapper.akng(element, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
         }
      }

      return null;
   }

   /// <summary>
   /// Returns true only when the name pair is listed in avqg but FindEntry finds no entry for it.
   /// Every other path, including a completed update, returns false.
   /// </summary>
   private bool ProcessNode(XmlNode node) {
      int key = 5;
      string value = this.ReadFirstElementValue(node);
      // A node whose child value is missing (null) or differs from the expected string is left
      // untouched.
      if (value != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)) {
         return false;
      }

      string first = CellTokenMapper.UnescapeName(CellTokenMapper.akng(node, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)));
      string second = CellTokenMapper.UnescapeName(CellTokenMapper.akng(node, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key)));
      // The two unescaped names are joined with a separator to form the lookup key; the same two
      // names then select the entry.
      string entryKey = first + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key) + second;
      if (!apid.Source.jrn.avqg.Contains(entryKey)) {
         return false;
      }

      CellStyle9 entry = this.FindEntry(first, second);
      if (entry == null) {
         return true;
      }

      XmlElement container = CellTokenMapper.aknf((XmlElement) node, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
      if (container == null) {
         return false;
      }

      // Only picture entries get their image reference replaced. The entry's ImageIndex is used as
      // a position in Drawings.ivm, and the stored item is cast to string.
      if (entry.Source() == RecordKind.Picture) {
         XmlElement imageElement = CellTokenMapper.aknf((XmlElement) node, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
         XmlAttribute imageAttribute = XmlHelper2.FindAttributeByLocalName(imageElement, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
         imageAttribute.Value = (string) apid.Drawings.ivm[((Picture2) entry).ImageIndex()];
      }

      XmlElement anchorElement = CellTokenMapper.aknf(container, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
      XmlElement labelElement = CellTokenMapper.aknf(container, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
      // Shape and anchor are rewritten before the label check below, so they change even when the
      // method returns early because a label is missing.
      string shape = this.BuildShapeString(entry);
      XmlAttribute shapeAttribute = XmlHelper2.FindAttributeByLocalName((XmlElement) node, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
      if (shapeAttribute != null) {
         shapeAttribute.Value = shape;
      } else {
         this.AddAttribute((XmlElement) node, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), shape);
      }

      string anchor = BuildAnchorString(entry);
      if (anchorElement != null) {
         XmlHelper2.SetInnerText(anchorElement, anchor);
      }

      // An entry is added to apig only when the container has a label element and the entry has a
      // non-empty label.
      if (labelElement == null || entry.Label() == null || entry.Label().Length <= 0) {
         return false;
      }

      apig.Add(entry);
      XmlHelper2.SetInnerText(labelElement, entry.Label());
      return false;
   }

   /// <summary>
   /// Scans apid.Source.juv() in order and returns the first entry whose Bounds match both names by
   /// case-sensitive ordinal comparison. Entries without Bounds are skipped, and null means no
   /// match.
   /// </summary>
   private CellStyle9 FindEntry(string first, string second) {
      foreach (CellStyle9 entry in apid.Source.juv()) {
         if (entry.Bounds != null && entry.Bounds.Name == first && entry.Bounds.SheetTitle == second) {
            return entry;
         }
      }

      return null;
   }

   /// <summary>
   /// anchorNode and styleNode may be null: a missing anchor is created, while a missing style node
   /// only skips the style update. referenceNode must be non-null whenever anchorNode is null,
   /// because the new anchor takes its namespace from it and is inserted before it in parent.
   /// </summary>
   private void WriteEntryNode(XmlNode node, XmlNode parent, XmlNode anchorNode, XmlNode referenceNode, XmlNode styleNode, CellFormat5 format) {
      int key = 3;
      string shape = this.BuildShapeString((CellStyle9) format.rkf());
      XmlAttribute shapeAttribute = XmlHelper2.FindAttributeByLocalName((XmlElement) node, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
      if (shapeAttribute == null) {
         this.AddAttribute((XmlElement) node, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), shape);
      } else {
         shapeAttribute.Value = shape;
      }

      string anchor = BuildAnchorString((CellStyle9) format.rkf());
      if (anchorNode == null) {
         anchorNode = apie.CreateElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), referenceNode.NamespaceURI);
         XmlHelper2.SetInnerText(anchorNode, anchor);
         XmlHelper2.InsertChildBefore(parent, anchorNode, referenceNode);
      } else {
         XmlHelper2.SetInnerText(anchorNode, anchor);
      }

      if (styleNode != null) {
         string styleValue = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
         // The style value gets an extra suffix only when format.rkr() is true.
         if (format.rkr()) {
            styleValue += MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
         }

         XmlAttribute styleAttribute = XmlHelper2.FindAttributeByLocalName((XmlElement) styleNode, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
         if (styleAttribute == null) {
            this.AddAttribute((XmlElement) styleNode, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), styleValue);
         } else {
            styleAttribute.Value = styleValue;
         }
      }

      // A null from Drawings.ivs means there is no drawing reference to write, so the method ends
      // after the style update.
      string drawingValue = apid.Drawings.ivs((CellStyle9) format.rkf());
      if (drawingValue == null) {
         return;
      }

      XmlElement drawingElement = CellTokenMapper.aknf(node, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
      if (drawingElement == null) {
         return;
      }

      XmlAttribute drawingAttribute = XmlHelper2.FindAttributeByLocalName(drawingElement, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
      if (drawingAttribute == null) {
         this.AddAttribute(drawingElement, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), drawingValue);
         return;
      }

      drawingAttribute.Value = drawingValue;
   }

   /// <summary>
   /// Serializes apie into memory first, so the size is known before anything is written to the
   /// archive.
   /// </summary>
   private void SaveToStream(ArchiveWriter writer, string entryName) {
      int key = 3;
      MemoryStream stream = new MemoryStream();
      apie.Save(stream);
      // Output of 2147483647 bytes (int.MaxValue) or more is rejected before the archive entry is
      // created.
      if (stream.Length >= 2147483647L) {
         throw new RecordException(ErrorCode.FileTooLarge, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
      }

      ZipEntry entry = writer.aupw(entryName);
      // The entry timestamp uses local time, not UTC.
      entry.fgm(DateTime.Now);
      // Save leaves the position at the end of the stream; without this rewind the first Read
      // returns 0 and the entry stays empty.
      stream.Position = 0L;
      byte[] buffer = new byte[1024];
      int count = 0;
      // Copies in 1024-byte chunks, and the loop also writes one final zero-length chunk. For 2500
      // bytes the writes are 1024, 1024, 452 and 0.
      do {
         count = stream.Read(buffer, 0, buffer.Length);
         writer.Write(buffer, 0, count);
      } while (count > 0);

      writer.Flush();
   }

   /// <summary>
   /// Must run while apie has no root yet, because AppendChild fails once a document element
   /// exists.
   /// </summary>
   private void WriteHeader() {
      int key = 12;
      XmlElement root = apie.CreateElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key));
      apie.AppendChild(root);
      string namespaceUri = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key);
      // All three attributes share one namespace URI and differ in prefix and local name. Their
      // values come from the mainNamespace, attributeNamespace and applicationCompany fields.
      XmlAttribute attribute = apie.CreateAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), namespaceUri);
      attribute.Value = mainNamespace;
      root.Attributes.Append(attribute);
      attribute = apie.CreateAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), namespaceUri);
      attribute.Value = attributeNamespace;
      root.Attributes.Append(attribute);
      attribute = apie.CreateAttribute(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", key), namespaceUri);
      attribute.Value = applicationCompany;
      root.Attributes.Append(attribute);
   }

   /// <summary>
   /// Creates an attribute with no prefix or namespace. These helpers create nodes through apie
   /// because a node created by another document cannot be appended to this one.
   /// </summary>
   private void AddAttribute(XmlElement element, string name, string value) {
      XmlAttribute attribute = apie.CreateAttribute(name);
      attribute.Value = value;
      element.Attributes.Append(attribute);
   }

   private void AddQualifiedAttribute(XmlElement element, string prefix, string localName, string namespaceUri, string value) {
      XmlAttribute attribute = apie.CreateAttribute(prefix, localName, namespaceUri);
      attribute.Value = value;
      element.Attributes.Append(attribute);
   }

   /// <summary>
   /// Appends the child last and returns it so the caller can fill it.
   /// </summary>
   private XmlElement AddQualifiedChildElement(XmlElement element, string prefix, string localName, string namespaceUri) {
      XmlElement child = apie.CreateElement(prefix, localName, namespaceUri);
      element.AppendChild(child);
      return child;
   }

   private XmlElement AddChildElement(XmlElement element, string name) {
      XmlElement child = apie.CreateElement(name);
      element.AppendChild(child);
      return child;
   }
}
