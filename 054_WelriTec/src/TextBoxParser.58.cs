/*
 * Reads one settings element from XML into the document. It skips ahead to the first element,
 * checks its name, and then walks the children until it reaches a node with the closing name. Two
 * recognised children set flags on the document settings through ReadFlagAttribute. Any other
 * child element is copied whole into DocxPropsCompat2010.
 */
using System;
using System.IO;
using System.Xml;
using WelriTec;

internal partial class TextBoxParser : IDisposable
{
    private void ReadSettingsXml(XmlReader reader)
    {
        if (reader == null)
        {
            throw new Exception(BookmarkStart.b("", 0));
        }

        // Moves past prologue nodes, such as the declaration or whitespace, so the name check runs
        // against the first element.
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }

        if (reader.LocalName != BookmarkStart.b("", 0))
        {
            throw new XmlException(BookmarkStart.b("", 0));
        }

        // An empty root has no children, so it returns before reading past the root.
        if (reader.IsEmptyElement)
        {
            return;
        }

        reader.Read();
        while (reader.LocalName != BookmarkStart.b("", 0))
        {
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }

            // The copy branch counts as having moved the reader on, so the extra Read below is
            // skipped for it.
            bool consumed = false;
            string name = reader.LocalName;
            if (name == BookmarkStart.b("", 0))
            {
                document.Settings.zjf().zkn(ReadFlagAttribute(reader));
            }
            else if (name == BookmarkStart.b("", 0))
            {
                document.Settings.zjf().zjo((ListLevelNumber2)52, ReadFlagAttribute(reader));
            }
            else
            {
                // Unrecognised elements are kept as streams instead of being dropped.
                document.DocxPropsCompat2010.Add((Stream)CopyNodeToStream(reader));
                consumed = true;
            }

            // The flag branches leave the reader on the current element, so the loop must advance
            // it here or it would handle the same node again.
            if (!consumed)
            {
                reader.Read();
            }
        }
    }
}
