/*
 * Reads the children of a compat element, applying the two options it recognises to the document's
 * compatibility settings and storing every other child element as a captured node in
 * DocxPropsCompat2010. The loop ends at the next node whose local name is compat, which it treats
 * as the closing tag.
 */
using System;
using System.Xml;
using WelriTec;
using WelriTec.Documents;

internal partial class DocxReader : IDisposable {
	private void ReadCompatSettings(XmlReader reader)
	{
        bool flag = false;
        string text = null;
        if (reader == null)
        {
            throw new Exception("unexpected");
        }
        // Skips leading non-element nodes such as the declaration or whitespace so the first
        // element can be checked.
        while (reader.NodeType != XmlNodeType.Element)
        {
            reader.Read();
        }
        if (reader.LocalName != "compat")
        {
            throw new XmlException("invalid element in docProps/app.xml");
        }
        // An empty compat element has no children and no end tag, so the loop would never find its
        // closing node.
        if (reader.IsEmptyElement)
        {
            return;
        }
        flag = false;
        reader.Read();
        while (reader.LocalName != "compat")
        {
            flag = false;
            // Text, whitespace and other end tags are stepped over one node at a time.
            if (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
                continue;
            }
            text = reader.LocalName;
            if (text == "oldAsianLineBreakingRules")
            {
                document.Settings.GetCompatibility().SetOldAsianLineBreakingRules(ReadBoolValue(reader));
            }
            else if (text == "dontUseIndentAsNumberingTabStop")
            {
                document.Settings.GetCompatibility().SetOption(CompatibilityOptions.DontUseIndentAsNumberingTabStop, ReadBoolValue(reader));
            }
            else
            {
                document.DocxPropsCompat2010.Add(CaptureNode(reader));
                // For captured nodes the extra Read is skipped, which leaves the reader's position
                // to CaptureNode.
                flag = true;
            }
            if (!flag)
            {
                reader.Read();
            }
        }
    }
}
