internal partial class DocumentXmlWriter : System.IDisposable
{
    /// <summary>
    /// Builds one XML document in a new MemoryStream: a root element holding three fixed entries
    /// and up to two optional ones. Each entry gets the next id from NextIdString. The shared
    /// xmlWriter field is replaced here, so any later call that writes through xmlWriter goes to
    /// this stream until another method replaces it. The flushed stream is then passed to
    /// compoundFile.llx.
    /// </summary>
    private void WriteCustomPropertiesPart()
    {
        int key = 13;
        System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
        xmlWriter = CreateXmlWriter(memoryStream);
        // ResetIdCounter runs before the first NextIdString call, so moving it after any entry
        // would change the ids that entry and the later ones receive.
        ResetIdCounter();
        // This two-argument overload takes a local name and a namespace. Child elements written
        // without their own namespace inherit it as the default.
        xmlWriter.WriteStartElement(Spire.CompoundFile.Doc.ClipboardData.b("", key), Spire.CompoundFile.Doc.ClipboardData.b("", key));
        WriteCustomProperty(memoryStream, NextIdString(), Spire.CompoundFile.Doc.ClipboardData.b("", key), Spire.CompoundFile.Doc.ClipboardData.b("", key));
        WriteCustomProperty(memoryStream, NextIdString(), Spire.CompoundFile.Doc.ClipboardData.b("", key), Spire.CompoundFile.Doc.ClipboardData.b("", key));
        WriteCustomProperty(memoryStream, NextIdString(), Spire.CompoundFile.Doc.ClipboardData.b("", key), Spire.CompoundFile.Doc.ClipboardData.b("", key));
        // A null collection and an empty one both skip this entry, so the part holds three to five
        // entries. Ids follow write order: if only CustomUIPartContainer is present, it takes the
        // fourth id, not the fifth.
        if (msg.CustomDocumentProperties != null && msg.CustomDocumentProperties.Count > 0)
        {
            WriteCustomProperty(memoryStream, NextIdString(), Spire.CompoundFile.Doc.ClipboardData.b("", key), Spire.CompoundFile.Doc.ClipboardData.b("", key));
        }
        if (msg.CustomUIPartContainer != null)
        {
            WriteCustomProperty(memoryStream, NextIdString(), Spire.CompoundFile.Doc.ClipboardData.b("", key), Spire.CompoundFile.Doc.ClipboardData.b("", key));
        }
        xmlWriter.WriteEndElement();
        // XmlWriter buffers output, so Flush is needed before the stream is handed on. Without it,
        // the tail of the XML could be missing from memoryStream.
        xmlWriter.Flush();
        compoundFile.llx(Spire.CompoundFile.Doc.ClipboardData.b("", key), memoryStream, false, System.IO.FileAttributes.Archive);
    }

    /// <summary>
    /// Writes one empty element with three attributes. The namespaceString parameter carries the id
    /// passed in by the caller, followed by root and a cleaned copy of property. A fourth, fixed
    /// attribute is added when the test below matches.
    /// </summary>
    private void WriteCustomProperty(System.IO.Stream stream, string namespaceString, string root, string property)
    {
        int key = 2;
        xmlWriter.WriteStartElement(Spire.CompoundFile.Doc.ClipboardData.b("", key));
        xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("", key), namespaceString);
        xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("", key), root);
        string propertyValue = property.Replace(Spire.CompoundFile.Doc.ClipboardData.b("", key), Spire.CompoundFile.Doc.ClipboardData.b("", key))
            .Replace('\u000B'.ToString(), string.Empty)
            .Replace(Spire.CompoundFile.Doc.ClipboardData.b("", key), Spire.CompoundFile.Doc.ClipboardData.b("", key))
            .Replace(Spire.CompoundFile.Doc.ClipboardData.b("", key), Spire.CompoundFile.Doc.ClipboardData.b("", key));
        xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("", key), propertyValue);
        // The test reads the original root and property, not the cleaned propertyValue. The fixed
        // attribute is added when root equals one string or property begins with either of two
        // prefixes.
        if (root == Spire.CompoundFile.Doc.ClipboardData.b("", key)
            || property.StartsWith(Spire.CompoundFile.Doc.ClipboardData.b("", key))
            || property.StartsWith(Spire.CompoundFile.Doc.ClipboardData.b("", key)))
        {
            xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("", key), Spire.CompoundFile.Doc.ClipboardData.b("", key));
        }
        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Serializes msg.BuiltinDocumentProperties as XML into a fresh in-memory stream and hands the
    /// flushed stream to compoundFile.llx. As in WriteCustomPropertiesPart, the shared xmlWriter
    /// field is replaced by a writer over the new stream, and each child element is emitted only
    /// when its property counts as set. The id counter is not touched here.
    /// </summary>
    private void WriteCoreProperties()
    {
        int key = 15;
        System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
        xmlWriter = CreateXmlWriter(memoryStream);
        WelriTec.BuiltinDocumentProperties builtinDocumentProperties = msg.BuiltinDocumentProperties;
        // The three-argument overload sets prefix, local name and namespace explicitly for the
        // root.
        xmlWriter.WriteStartElement(Spire.CompoundFile.Doc.ClipboardData.b("", key), Spire.CompoundFile.Doc.ClipboardData.b("", key), Spire.CompoundFile.Doc.ClipboardData.b("", key));
        // With a null namespace, this overload takes the prefix and local name as given. The next
        // five lines attach fixed attributes to the root before any child is written.
        xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("", key), Spire.CompoundFile.Doc.ClipboardData.b("", key), null, Spire.CompoundFile.Doc.ClipboardData.b("", key));
        xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("", key), Spire.CompoundFile.Doc.ClipboardData.b("", key), null, Spire.CompoundFile.Doc.ClipboardData.b("", key));
        xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("", key), Spire.CompoundFile.Doc.ClipboardData.b("", key), null, Spire.CompoundFile.Doc.ClipboardData.b("", key));
        xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("", key), Spire.CompoundFile.Doc.ClipboardData.b("", key), null, Spire.CompoundFile.Doc.ClipboardData.b("", key));
        xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("", key), Spire.CompoundFile.Doc.ClipboardData.b("", key), null, Spire.CompoundFile.Doc.ClipboardData.b("", key));
        // If msg has no BuiltinDocumentProperties, the part still holds the root element with its
        // five attributes.
        if (builtinDocumentProperties != null)
        {
            if (builtinDocumentProperties.Title != null)
            {
                xmlWriter.WriteStartElement(Spire.CompoundFile.Doc.ClipboardData.b("", key), Spire.CompoundFile.Doc.ClipboardData.b("", key), Spire.CompoundFile.Doc.ClipboardData.b("", key));
                // Title, Subject, Author and Category pass through EncodeName before writing.
                // Keywords, Comments and LastAuthor are written as they are, relying only on
                // WriteString's own escaping of characters such as & and <.
                xmlWriter.WriteString(EncodeName(builtinDocumentProperties.Title));
                xmlWriter.WriteEndElement();
            }
            if (builtinDocumentProperties.Subject != null)
            {
                xmlWriter.WriteStartElement(Spire.CompoundFile.Doc.ClipboardData.b("", key), Spire.CompoundFile.Doc.ClipboardData.b("", key), Spire.CompoundFile.Doc.ClipboardData.b("", key));
                xmlWriter.WriteString(EncodeName(builtinDocumentProperties.Subject));
                xmlWriter.WriteEndElement();
            }
            if (builtinDocumentProperties.Author != null)
            {
                xmlWriter.WriteStartElement(Spire.CompoundFile.Doc.ClipboardData.b("", key), Spire.CompoundFile.Doc.ClipboardData.b("", key), Spire.CompoundFile.Doc.ClipboardData.b("", key));
                xmlWriter.WriteString(EncodeName(builtinDocumentProperties.Author));
                xmlWriter.WriteEndElement();
            }
            if (builtinDocumentProperties.Keywords != null)
            {
                // Without a prefix argument, the writer chooses the prefix already in scope for
                // this namespace.
                xmlWriter.WriteStartElement(Spire.CompoundFile.Doc.ClipboardData.b("", key), Spire.CompoundFile.Doc.ClipboardData.b("", key));
                xmlWriter.WriteString(builtinDocumentProperties.Keywords);
                xmlWriter.WriteEndElement();
            }
            if (builtinDocumentProperties.Comments != null)
            {
                xmlWriter.WriteStartElement(Spire.CompoundFile.Doc.ClipboardData.b("", key), Spire.CompoundFile.Doc.ClipboardData.b("", key), Spire.CompoundFile.Doc.ClipboardData.b("", key));
                xmlWriter.WriteString(builtinDocumentProperties.Comments);
                xmlWriter.WriteEndElement();
            }
            if (builtinDocumentProperties.LastAuthor != null)
            {
                xmlWriter.WriteStartElement(Spire.CompoundFile.Doc.ClipboardData.b("", key), Spire.CompoundFile.Doc.ClipboardData.b("", key));
                xmlWriter.WriteString(builtinDocumentProperties.LastAuthor);
                xmlWriter.WriteEndElement();
            }
            // DateTime.MinValue stands for "never printed", and no element is written for it.
            if (builtinDocumentProperties.LastPrinted != System.DateTime.MinValue)
            {
                xmlWriter.WriteStartElement(Spire.CompoundFile.Doc.ClipboardData.b("", key), Spire.CompoundFile.Doc.ClipboardData.b("", key));
                // In Utc mode, a value of Local kind is converted to UTC and the text ends in Z.
                string lastPrinted = System.Xml.XmlConvert.ToString(builtinDocumentProperties.LastPrinted, System.Xml.XmlDateTimeSerializationMode.Utc);
                xmlWriter.WriteString(lastPrinted);
                xmlWriter.WriteEndElement();
            }
            if (builtinDocumentProperties.RevisionNumber != null)
            {
                xmlWriter.WriteStartElement(Spire.CompoundFile.Doc.ClipboardData.b("", key), Spire.CompoundFile.Doc.ClipboardData.b("", key));
                // The element always receives an integer. It stays 1 when RevisionNumber equals a
                // particular string or when int.Parse throws. For example, "7" and " 7 " give 7,
                // while "abc" or "1.5" falls back to 1.
                int revisionNumber = 1;
                if (builtinDocumentProperties.RevisionNumber != Spire.CompoundFile.Doc.ClipboardData.b("", key))
                {
                    try
                    {
                        revisionNumber = int.Parse(builtinDocumentProperties.RevisionNumber);
                    }
                    catch
                    {
                    }
                }
                xmlWriter.WriteString(revisionNumber.ToString());
                xmlWriter.WriteEndElement();
            }
            if (builtinDocumentProperties.CreateDate != System.DateTime.Now)
            {
                xmlWriter.WriteStartElement(Spire.CompoundFile.Doc.ClipboardData.b("", key), Spire.CompoundFile.Doc.ClipboardData.b("", key), Spire.CompoundFile.Doc.ClipboardData.b("", key));
                // The four-argument overload puts this attribute in its own namespace with an
                // explicit prefix, separate from the element's namespace.
                xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("", key), Spire.CompoundFile.Doc.ClipboardData.b("", key), Spire.CompoundFile.Doc.ClipboardData.b("", key), Spire.CompoundFile.Doc.ClipboardData.b("", key));
                string createDate = System.Xml.XmlConvert.ToString(builtinDocumentProperties.CreateDate, System.Xml.XmlDateTimeSerializationMode.Utc);
                xmlWriter.WriteString(createDate);
                xmlWriter.WriteEndElement();
            }
            if (builtinDocumentProperties.LastSaveDate != System.DateTime.Now)
            {
                xmlWriter.WriteStartElement(Spire.CompoundFile.Doc.ClipboardData.b("", key), Spire.CompoundFile.Doc.ClipboardData.b("", key), Spire.CompoundFile.Doc.ClipboardData.b("", key));
                // As for the creation date, the same namespaced attribute is placed on this
                // element before its UTC text.
                xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("", key), Spire.CompoundFile.Doc.ClipboardData.b("", key), Spire.CompoundFile.Doc.ClipboardData.b("", key), Spire.CompoundFile.Doc.ClipboardData.b("", key));
                string lastSaveDate = System.Xml.XmlConvert.ToString(builtinDocumentProperties.LastSaveDate, System.Xml.XmlDateTimeSerializationMode.Utc);
                xmlWriter.WriteString(lastSaveDate);
                xmlWriter.WriteEndElement();
            }
            if (builtinDocumentProperties.Category != null)
            {
                xmlWriter.WriteStartElement(Spire.CompoundFile.Doc.ClipboardData.b("", key), Spire.CompoundFile.Doc.ClipboardData.b("", key));
                xmlWriter.WriteString(EncodeName(builtinDocumentProperties.Category));
                xmlWriter.WriteEndElement();
            }
        }
        // This closes the root, and the writer then flushes into memoryStream. The stream is
        // passed under this part's own name, while the custom part passes its own name.
        xmlWriter.WriteEndElement();
        xmlWriter.Flush();
        compoundFile.llx(Spire.CompoundFile.Doc.ClipboardData.b("", key), memoryStream, false, System.IO.FileAttributes.Archive);
    }
}
