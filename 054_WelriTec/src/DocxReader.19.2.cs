/*
 * Reads one compatibility settings element from an XmlReader into the document. It first skips to
 * the first element and checks its name, then walks the children. Two recognised options are
 * written into the settings' compatibility object through ParseBoolValue, and every other child
 * element is captured whole into DocxPropsCompat2010.
 */
using System;
using System.Xml;
using WelriTec;
using WelriTec.Documents;

internal partial class DocxReader : IDisposable
{
    private void ReadCompatibility(XmlReader reader)
    {
        bool notFound = false;
        string localname;

        if (reader == null)
        {
            throw new Exception("");
        }

        // Skips leading non-element nodes such as whitespace or the XML declaration.
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }

        if (reader.LocalName != "")
        {
            throw new XmlException("");
        }

        // A self-closing element has no children, so the settings stay unchanged.
        if (reader.IsEmptyElement)
        {
            return;
        }

        notFound = false;
        reader.Read();

        while (reader.LocalName != "")
        {
            notFound = false;

            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }

            localname = reader.LocalName;
            if (localname == "overrideTableStyleFontSizeAndJustification")
            {
                document.Settings.GetCompatibilityRaw().EnsureOrCreate(ParseBoolValue(reader));
            }
            else if (localname == "doNotUseIndentAsNumberingTabStop")
            {
                document.Settings.GetCompatibilityRaw().EnsureOrCreate(
                    CompatibilityOptions.DontUseIndentAsNumberingTabStop, ParseBoolValue(reader));
            }
            else
            {
                document.DocxPropsCompat2010.Add(CaptureNodeToStream(reader));
                notFound = true;
            }

            // Captured nodes are not read past here, which leaves positioning after a capture to
            // CaptureNodeToStream.
            if (!notFound)
            {
                reader.Read();
            }
        }
    }
}
