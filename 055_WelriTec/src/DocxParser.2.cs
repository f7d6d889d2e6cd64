/*
 * Loads a compatibility-settings XML element into the document: it checks the reader's position
 * and element name, then walks the child elements, passes recognised ones to the compatibility
 * options through ReadFlagElement, and stores every other child as a copied node in
 * DocxPropsCompat2010.
 */
using System;
using System.Xml;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;

internal partial class DocxParser : IDisposable
{
    /// <summary>
    /// Reads the compatibility settings element and applies the known options to the document settings.
    /// Unknown settings are kept as raw XML.
    /// </summary>
    /// <param name="reader">The reader positioned at or before the compatibility settings element</param>
    private void ReadCompatSettings(XmlReader reader)
    {
        int key = 12;
        if (reader == null)
        {
            throw new Exception(ColumnCollection.b("", key));
        }

        // Skips leading non-element nodes, such as whitespace, so the name check sees the first
        // element.
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }

        if (reader.LocalName != ColumnCollection.b("", key))
        {
            throw new XmlException(ColumnCollection.b("", key));
        }

        // An empty element has no children to read.
        if (reader.IsEmptyElement)
        {
            return;
        }

        bool alreadyAdvanced = false;
        reader.Read();
        // The child loop stops at the first node whose local name matches the expected name.
        while (reader.LocalName != ColumnCollection.b("", key))
        {
            alreadyAdvanced = false;
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }

            string name = reader.LocalName;
            if (name == ColumnCollection.b("", key))
            {
                document.Settings.CompatibilityOption().SetCompatibilityFlag(ReadFlagElement(reader));
            }
            else if (name == ColumnCollection.b("", key))
            {
                document.Settings.CompatibilityOption().SetOption(CompatibilityOptions.DontUseIndentAsNumberingTabStop, ReadFlagElement(reader));
            }
            else
            {
                // Unknown children are copied rather than dropped, and the reader is not advanced
                // again afterwards, so the next node is handled on the next pass.
                document.DocxPropsCompat2010.Add(CopyNodeToStream(reader));
                alreadyAdvanced = true;
            }

            if (!alreadyAdvanced)
            {
                reader.Read();
            }
        }
    }
}
