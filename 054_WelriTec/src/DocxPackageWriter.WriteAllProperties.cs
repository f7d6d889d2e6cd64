/*
 * Serializes document package metadata as XML through the shared writer field and stores finished
 * parts in the archive. WriteAllProperties and WriteCustomProperties emit one element per entry,
 * taking the entries from the open and close tag lists and from colorValues. WriteProperty removes
 * each extension it writes from fontValues, so WritePendingProperties should run after it to avoid
 * repeating those extensions. SaveCustomParts and SaveCoreProperties each replace namespaceMap and
 * writer with a fresh MemoryStream, write a root element with its children, and add that stream to
 * the archive.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using WelriTec;

internal partial class DocxPackageWriter : IDisposable
{
    #region write content types
    /// <summary>
    /// Writes through the writer field, so the caller must already have pointed writer at the XML
    /// being built. The open-tag entries are written first, then the close-tag entries.
    /// </summary>
    private void WriteAllProperties(MemoryStream stream)
    {
        int key = 10;
        if (GetOpenTags().Count > 0)
        {
            // The single leading entry is skipped only when custom parts exist and one of them
            // already has this name, so the same entry is not written twice.
            if (!hasCustomParts || !GetCustomPartNames().Contains(BookmarkStart.b("", key)))
            {
                WriteProperty(stream, BookmarkStart.b("", key), BookmarkStart.b("", key));
            }
            int mediaCount = GetOpenTags().Count;
            for (int i = 0; i < mediaCount; i++)
            {
                WriteTextProperty(stream, GetOpenTags()[i], BookmarkStart.b("", key));
            }
        }

        // With no close tags the method ends here, after any open-tag output.
        if (GetCloseTags().Count <= 0)
            return;

        // The extra entry is written only for documents without macros, and it is written before
        // the per-tag entries.
        if (!document.IsContainMacro)
        {
            WriteProperty(stream, BookmarkStart.b("", key), BookmarkStart.b("", key));
        }
        // Each close tag becomes one text property, whichever branch the suffix test selects.
        int partCount = GetCloseTags().Count;
        for (int i = 0; i < partCount; i++)
        {
            if (GetCloseTags()[i].EndsWith(BookmarkStart.b("", key)))
            {
                WriteTextProperty(stream, GetCloseTags()[i], BookmarkStart.b("", key));
            }
            else
            {
                WriteTextProperty(stream, GetCloseTags()[i], BookmarkStart.b("", key));
            }
        }
    }

    /// <summary>
    /// Writes nothing when colorValues is null or empty. Otherwise it writes one text property per
    /// pair, using the key as the part name and the value as the content type.
    /// </summary>
    private void WriteCustomProperties(MemoryStream stream)
    {
        if (colorValues == null || colorValues.Count <= 0)
            return;

        foreach (KeyValuePair<string, string> entry in colorValues)
        {
            WriteTextProperty(stream, entry.Key, entry.Value);
        }
    }

    /// <summary>
    /// Writes whatever is still in fontValues, which is what WriteProperty has not already written
    /// and removed.
    /// </summary>
    private void WritePendingProperties(MemoryStream stream)
    {
        if (fontValues == null || fontValues.Count <= 0)
            return;

        foreach (KeyValuePair<string, string> entry in fontValues)
        {
            // Passing false keeps this loop from removing entries from fontValues while it is
            // enumerating that collection.
            WritePropertyEntry(stream, entry.Key, entry.Value, false);
        }
    }

    private void WriteProperty(MemoryStream stream, string extension, string contentType)
    {
        WritePropertyEntry(stream, extension, contentType, true);
    }

    /// <summary>
    /// Writes one empty element with two attributes, the extension and the content type. When
    /// removeWritten is set, the extension is dropped from fontValues so a later
    /// WritePendingProperties pass skips it.
    /// </summary>
    private void WritePropertyEntry(MemoryStream stream, string extension, string contentType, bool removeWritten)
    {
        int key = 1;
        writer.WriteStartElement(BookmarkStart.b("", key));
        writer.WriteAttributeString(BookmarkStart.b("", key), extension);
        writer.WriteAttributeString(BookmarkStart.b("", key), contentType);
        writer.WriteEndElement();

        if (removeWritten && fontValues != null && fontValues.ContainsKey(extension))
        {
            fontValues.Remove(extension);
        }
    }

    /// <summary>
    /// The part-name attribute is a fixed prefix joined to partName after one substring
    /// replacement, so callers pass the name without that prefix.
    /// </summary>
    private void WriteTextProperty(MemoryStream stream, string partName, string contentType)
    {
        int key = 19;
        writer.WriteStartElement(BookmarkStart.b("", key));
        writer.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key) + partName.Replace(BookmarkStart.b("", key), BookmarkStart.b("", key)));
        writer.WriteAttributeString(BookmarkStart.b("", key), contentType);
        writer.WriteEndElement();
    }
    #endregion

    #region write package relationships
    /// <summary>
    /// ResetIdCounter runs before any NextIdentifier call, so the identifiers in this part restart
    /// from the counter's initial value. Three children are always written, and up to two more are
    /// added, for a maximum of five.
    /// </summary>
    private void SaveCustomParts()
    {
        int key = 7;
        namespaceMap = document.DocxNameSpace.GetNamespaces()[BookmarkStart.b("", key)];
        MemoryStream stream = new MemoryStream();
        writer = CreateWriter(stream);
        ResetIdCounter();

        writer.WriteStartElement(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
        WriteXmlElement(stream, NextIdentifier(), BookmarkStart.b("", key), BookmarkStart.b("", key));
        WriteXmlElement(stream, NextIdentifier(), BookmarkStart.b("", key), BookmarkStart.b("", key));
        WriteXmlElement(stream, NextIdentifier(), BookmarkStart.b("", key), BookmarkStart.b("", key));

        // Added only when there is at least one custom document property. A null or empty
        // collection adds nothing.
        if (document.CustomDocumentProperties != null && document.CustomDocumentProperties.Count > 0)
        {
            WriteXmlElement(stream, NextIdentifier(), BookmarkStart.b("", key), BookmarkStart.b("", key));
        }
        // Added whenever a custom UI container is present, however much it holds.
        if (document.CustomUIPartContainer != null)
        {
            WriteXmlElement(stream, NextIdentifier(), BookmarkStart.b("", key), BookmarkStart.b("", key));
        }

        writer.WriteEndElement();
        writer.WriteEndDocument();
        // The whole stream is handed to the archive as one entry, so nothing may be written to
        // this writer after this point.
        archive.AddEntry(BookmarkStart.b("", key), stream, false, FileAttributes.Archive);
    }

    /// <summary>
    /// The stream parameter is not written to here; output goes through the writer field.
    /// </summary>
    private void WriteXmlElement(Stream stream, string id, string type, string target)
    {
        int key = 0;
        // U+000B is a vertical tab, which XML 1.0 does not allow. Stripping it keeps the target
        // attribute writable.
        char nilvalue = '\u000B';

        writer.WriteStartElement(BookmarkStart.b("", key));
        writer.WriteAttributeString(BookmarkStart.b("", key), id);
        writer.WriteAttributeString(BookmarkStart.b("", key), type);
        // The other three replacements run in a fixed order, and each one works on the result of
        // the one before it.
        writer.WriteAttributeString(BookmarkStart.b("", key), target.Replace(BookmarkStart.b("", key), BookmarkStart.b("", key)).Replace(nilvalue.ToString(), string.Empty).Replace(BookmarkStart.b("", key), BookmarkStart.b("", key)).Replace(BookmarkStart.b("", key), BookmarkStart.b("", key)));

        // One extra attribute is added when the type matches a given value, when the target starts
        // with either of two prefixes, or when the target is empty.
        if (type == BookmarkStart.b("", key)
            || target.StartsWith(BookmarkStart.b("", key))
            || target.StartsWith(BookmarkStart.b("", key))
            || string.IsNullOrEmpty(target))
        {
            writer.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key));
        }
        writer.WriteEndElement();
    }
    #endregion

    #region write core properties
    /// <summary>
    /// Builds the core-properties XML from BuiltinDocumentProperties. Each property that is null,
    /// or that holds its sentinel value, produces no element. If builtinProperties itself is null,
    /// only the root and its namespace attributes are written.
    /// </summary>
    private void SaveCoreProperties()
    {
        int key = 8;
        namespaceMap = document.DocxNameSpace.GetNamespaces()[BookmarkStart.b("", key)];
        MemoryStream stream = new MemoryStream();
        writer = CreateWriter(stream);
        BuiltinDocumentProperties builtinProperties = document.BuiltinDocumentProperties;

        // The three-argument form fixes the element prefix. The two-argument form used for some
        // children below lets the writer pick a prefix from the declarations in scope.
        writer.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
        // These five attributes take their values from namespaceMap, declaring on the root the
        // namespaces used by the child elements.
        writer.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), null, namespaceMap[BookmarkStart.b("", key)]);
        writer.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), null, namespaceMap[BookmarkStart.b("", key)]);
        writer.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), null, namespaceMap[BookmarkStart.b("", key)]);
        writer.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), null, namespaceMap[BookmarkStart.b("", key)]);
        writer.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), null, namespaceMap[BookmarkStart.b("", key)]);

        if (builtinProperties != null)
        {
            // Title, Subject, Author and Category go through EncodeXmlName before being written.
            // Keywords, Comments and LastAuthor are written as they are.
            if (builtinProperties.Title != null)
            {
                writer.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
                writer.WriteString(EncodeXmlName(builtinProperties.Title));
                writer.WriteEndElement();
            }
            if (builtinProperties.Subject != null)
            {
                writer.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
                writer.WriteString(EncodeXmlName(builtinProperties.Subject));
                writer.WriteEndElement();
            }
            if (builtinProperties.Author != null)
            {
                writer.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
                writer.WriteString(EncodeXmlName(builtinProperties.Author));
                writer.WriteEndElement();
            }
            if (builtinProperties.Keywords != null)
            {
                writer.WriteStartElement(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
                writer.WriteString(builtinProperties.Keywords);
                writer.WriteEndElement();
            }
            if (builtinProperties.Comments != null)
            {
                writer.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
                writer.WriteString(builtinProperties.Comments);
                writer.WriteEndElement();
            }
            if (builtinProperties.LastAuthor != null)
            {
                writer.WriteStartElement(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
                writer.WriteString(builtinProperties.LastAuthor);
                writer.WriteEndElement();
            }
            // DateTime.MinValue marks a document that was never printed, so no element is written
            // in that case.
            if (builtinProperties.LastPrinted != DateTime.MinValue)
            {
                writer.WriteStartElement(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
                // Utc mode converts the local value to UTC, and the written text ends with Z.
                string printed = XmlConvert.ToString(builtinProperties.LastPrinted, XmlDateTimeSerializationMode.Utc);
                writer.WriteString(printed);
                writer.WriteEndElement();
            }
            if (builtinProperties.RevisionNumber != null)
            {
                writer.WriteStartElement(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
                // The revision defaults to 1. A matching sentinel string keeps it at 1, "7" parses
                // to 7, and text that cannot be parsed, such as "abc", is caught and also leaves
                // 1.
                int revision = 1;
                if (builtinProperties.RevisionNumber != BookmarkStart.b("", key))
                {
                    try
                    {
                        revision = int.Parse(builtinProperties.RevisionNumber);
                    }
                    catch
                    {
                    }
                }
                writer.WriteString(revision.ToString());
                writer.WriteEndElement();
            }

            string strValue;
            if (builtinProperties.CreateDate != DateTime.Now)
            {
                // Each date element carries a typed attribute in a namespace taken from
                // namespaceMap, and its value is the date converted to UTC.
                writer.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
                writer.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], BookmarkStart.b("", key));
                strValue = XmlConvert.ToString(builtinProperties.CreateDate, XmlDateTimeSerializationMode.Utc);
                writer.WriteString(strValue);
                writer.WriteEndElement();
            }
            if (builtinProperties.LastSaveDate != DateTime.Now)
            {
                writer.WriteStartElement(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
                writer.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)], BookmarkStart.b("", key));
                // The current time is written here, not the stored LastSaveDate.
                strValue = XmlConvert.ToString(DateTime.Now, XmlDateTimeSerializationMode.Utc);
                writer.WriteString(strValue);
                writer.WriteEndElement();
            }
            if (builtinProperties.Category != null)
            {
                writer.WriteStartElement(BookmarkStart.b("", key), namespaceMap[BookmarkStart.b("", key)]);
                writer.WriteString(EncodeXmlName(builtinProperties.Category));
                writer.WriteEndElement();
            }
        }

        writer.WriteEndElement();
        writer.WriteEndDocument();
        archive.AddEntry(BookmarkStart.b("", key), stream, false, FileAttributes.Archive);
    }
    #endregion
}
