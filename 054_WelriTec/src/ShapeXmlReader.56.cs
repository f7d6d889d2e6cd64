/*
 * Reads two XML fragments into the shared document field: a theme-font part whose locale settings
 * fill the document's theme font language, and a compatibility element whose children either set
 * document options or are kept as copied nodes. Both methods first move to the first element,
 * check its name, and stop early when it is empty.
 */
using System;
using WelriTec;
using WelriTec.Documents;
using Spire.CompoundFile.Doc;
using System.Xml;
using System.IO;

internal partial class ShapeXmlReader : IDisposable
{
    void ReadThemeFonts(Stream stream)
    {
        int key = 7;
        // Rewinding to zero makes parsing start at the beginning of the part, wherever earlier
        // code left the stream.
        stream.Position = 0;
        XmlReader reader = TextFormatHelpers.OpenXmlReader(stream);

        if (reader == null)
            throw new Exception(ClipboardData.b("", key));

        //read main element
        while (reader.NodeType != XmlNodeType.Element)
            reader.Read();

        if (reader.LocalName != ClipboardData.b("", key) && reader.LocalName != ClipboardData.b("", key))
            throw new XmlException(ClipboardData.b("", key) + reader.LocalName);

        if (reader.IsEmptyElement)
            return;

        // When no sibling matches the given local name and namespace, the locale settings are left
        // unread.
        if (reader.ReadToNextSibling(ClipboardData.b("", key), ClipboardData.b("", key)))
        {
            ReadLocaleSettings(reader, document.ThemeFontLanguage);
        }
    }

    void ReadCompatibility(XmlReader reader)
    {
        int key = 7;
        bool nodeConsumed = false;
        String name;
        if (reader == null)
            throw new Exception(ClipboardData.b("", key));

        while (reader.NodeType != XmlNodeType.Element)
            reader.Read();

        if (reader.LocalName != ClipboardData.b("", key))
            throw new XmlException(ClipboardData.b("", key));

        if (reader.IsEmptyElement)
            return;

        nodeConsumed = false;
        reader.Read();

        // Each pass skips one non-element node or handles one child, until the reader reaches the
        // named closing node.
        while (reader.LocalName != ClipboardData.b("", key))
        {
            nodeConsumed = false;
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }

            name = reader.LocalName;
            if (name == ClipboardData.b("", key))
            {
                document.DOP.rbw().rgt().rmq(ReadBoolAttribute(reader));
            }
            else if (name == ClipboardData.b("", key))
            {
                document.Settings.lvs().lvv(CompatibilityOptions.DontUseIndentAsNumberingTabStop, ReadBoolAttribute(reader));
            }
            else
            {
                document.DocxPropsCompat2010.Add(CopyNodeToStream(reader));
                // The flag suppresses the extra Read below after CopyNodeToStream has taken this
                // node.
                nodeConsumed = true;
            }

            if (!nodeConsumed)
                reader.Read();
        }
    }
}
