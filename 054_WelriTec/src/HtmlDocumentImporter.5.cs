/*
 * Turns a markup string into the shared Document and later walks its nodes into the content
 * writer. LoadSchemaDocument normalizes the text and strips a leading prefix. With a schema, it
 * puts the schema's namespace prefix on the root, cleans the text and loads it through a
 * validating reader. Without one, it wraps the text, merges repeated tags with ExtractAttribute,
 * cleans it and loads it through XmlHelpers. ProcessNodes writes text nodes, converts elements and
 * keeps listLevel in step with the list style stack.
 */
using System;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Schema;
using WelriTec.Interface;

internal partial class HtmlDocumentImporter : ContentWriterBase, IDisposable
{
    internal void LoadSchemaDocument(string xml, XmlSchema schema)
    {
        // Normalizing first means the prefix checks below see the cleaned text.
        xml = NormalizeHtml(xml);
        if (xml.StartsWith("") || xml.StartsWith(""))
        {
            int declarationEnd = xml.IndexOf("");
            // If the end marker is missing, IndexOf gives -1 and Remove(0, 0) leaves the text as
            // it is. Otherwise the +1 also drops the marker itself.
            xml = xml.Remove(0, declarationEnd + 1);
            // Each of these checks strips at most one leading character.
            if (xml.StartsWith(""))
                xml = xml.Remove(0, 1);
            if (xml.StartsWith(""))
                xml = xml.Remove(0, 1);
            if (xml.StartsWith(""))
                xml = xml.Remove(0, 1);
        }

        // The lowered copy is only for case-insensitive tests. Edits go to xml, so the original
        // casing is kept.
        string lowered = xml.ToLower();
        if (schema != null)
        {
            // Root tags built from this carry the schema's target namespace as their prefix, so
            // they can match the schema's declarations.
            string targetNamespace = "<" + schema.TargetNamespace + ":";
            if (lowered.StartsWith(""))
            {
                int rootEnd = lowered.IndexOf("");
                // The existing root start tag is replaced, up to and including its first end
                // marker.
                xml = targetNamespace + xml.Remove(0, rootEnd + 1);
            }
            else if (!lowered.StartsWith(""))
            {
                xml = targetNamespace + "" + xml + "";
            }

            // The text is cleaned before validation: blocks are removed, table GUIDs are fixed in
            // place, and the pattern rewrites are applied.
            xml = RemoveBlocks(xml);
            XmlHelpers.FixTableGuids(ref xml);
            xml = BlockTagIgnoreCasePattern.Replace(xml, "");
            xml = ApplyPatternReplacements(xml);
            // With no ValidationEventHandler attached, a schema violation throws from
            // Document.Load instead of being ignored.
            XmlValidatingReader vr = new XmlValidatingReader(xml, XmlNodeType.Document, new XmlParserContext(null, null, null, XmlSpace.None));
            vr.Schemas.Add(schema);
            Document.Load(vr);
        }
        else
        {
            xml = RemoveBlocks(xml);
            xml = "" + xml + "";
            // The merge runs only when the tag is not at index 0 and its first and last positions
            // differ, meaning it occurs more than once.
            if (xml.ToLower().IndexOf("") != 0
                && xml.ToLower().IndexOf("") != xml.ToLower().LastIndexOf(""))
            {
                string thirdAttributes = string.Empty;
                string firstAttributes = string.Empty;
                string secondAttributes = string.Empty;
                string innerText = string.Empty;
                // The three calls collect each tag's merged attributes, plus the inner text of one
                // tag, through ref strings. Format placeholders 0 to 4 then rebuild the text
                // around them.
                xml = ExtractAttribute(xml, "", ref firstAttributes, ref innerText);
                xml = ExtractAttribute(xml, "", ref secondAttributes, ref innerText);
                xml = ExtractAttribute(xml, "", ref thirdAttributes, ref innerText);
                xml = string.Format("", firstAttributes, secondAttributes, innerText, thirdAttributes, xml);
            }

            xml = xml.Replace("", string.Empty).Replace("", string.Empty);
            xml = BlockTagIgnoreCasePattern.Replace(xml, "");
            xml = ApplyPatternReplacements(xml);
            xml = TrimMatchedSegments(xml);
            // LoadDocument may leave Document null, which the check below handles.
            Document = XmlHelpers.LoadDocument(xml);
        }

        if (Document == null)
            return;

        XmlNodeList nodes = Document.SelectNodes("");
        foreach (XmlNode node in nodes)
        {
            node.ParentNode.RemoveChild(node);
        }
    }

    private string TrimMatchedSegments(string line)
    {
        string pattern = "";
        Regex rx = new Regex(pattern, RegexOptions.IgnoreCase | RegexOptions.Singleline);
        MatchCollection matches = rx.Matches(line);
        string adjusted = string.Empty;
        // Each match is stripped of two markers and trimmed. Then every copy of it in line is
        // replaced at once.
        foreach (Match m in matches)
        {
            adjusted = m.Value.Replace("", "").Replace("", "").Trim();
            line = line.Replace(m.Value, adjusted);
        }
        return line;
    }

    private string ApplyPatternReplacements(string line)
    {
        line = ReplaceRegexSecondary.Replace(line, "");
        line = AttributePattern.Replace(line, "");
        // Each pass swaps the first character of the match for "s", so "xyz" becomes "syz", and
        // every copy of that match changes together.
        while (ElementMatchRegex.IsMatch(line))
        {
            Match match = ElementMatchRegex.Match(line);
            string prefixed = "s" + match.Value.Substring(1);
            line = line.Replace(match.Value, prefixed);
        }
        return line;
    }

    /// <summary>
    /// Removes every occurrence of tagName and keeps the first occurrence's attributes as written.
    /// Attributes from later occurrences are added only when their name is not already present. The
    /// loop repeats until no open or close tag remains.
    /// </summary>
    private string ExtractAttribute(string line, string tagName, ref string attributes, ref string innerText)
    {
        string result = string.Empty;
        string openTag = "" + tagName + "";
        string openTagAlternative = "" + tagName + "";
        string closeTag = "" + tagName;
        string text = line;

        do
        {
            // Later passes continue from the previous pass's result.
            if (!string.IsNullOrEmpty(result))
            {
                text = result;
                result = string.Empty;
            }

            if (!text.ToLower().Contains(openTag) && !text.ToLower().Contains(openTagAlternative))
                return text;
            if (!text.ToLower().Contains(closeTag))
                return text;

            int pos = text.ToLower().IndexOf(openTag);
            // skip depends on which open-tag form matched and stops one character short of its
            // full length.
            int skip = (pos < 0 ? openTagAlternative.Length : openTag.Length) - 1;
            if (pos < 0)
                pos = text.ToLower().IndexOf(openTagAlternative);

            if (pos >= 0)
            {
                result += text.Substring(0, pos);
                text = text.Substring(pos + skip);
                if (string.IsNullOrEmpty(attributes))
                {
                    attributes = text.Substring(0, text.IndexOf("")).Trim();
                }
                else
                {
                    // Later attributes are parsed through a temporary XmlDocument so their names
                    // and values can be read one by one.
                    string attributeText = text.Substring(0, text.IndexOf(""));
                    XmlDocument attributeDocument = new XmlDocument();
                    attributeDocument.LoadXml("" + tagName + "" + attributeText + "" + tagName + "");
                    foreach (XmlAttribute attribute in attributeDocument.ChildNodes[0].Attributes)
                    {
                        // This is a substring test on the lowered text, so a name that appears
                        // inside another name or a value counts as present.
                        if (!attributes.ToLower().Contains(attribute.Name.ToLower()))
                        {
                            attributes = attributes + "" + attribute.Name + "" + attribute.Value + "";
                        }
                    }
                }
                text = text.Substring(text.IndexOf("") + 1);
            }

            pos = text.ToLower().IndexOf(closeTag);
            if (pos >= 0)
            {
                // For this tag name the content goes into innerText. For other tags it stays in
                // result.
                if (tagName == "")
                    innerText = innerText + text.Substring(0, pos);
                else
                    result += text.Substring(0, pos);
                text = text.Substring(pos + closeTag.Length);
                text = text.Substring(text.IndexOf("") + 1);
            }

            result += text;
        }
        while (result.ToLower().Contains(openTag)
            || result.ToLower().Contains(openTagAlternative)
            || result.ToLower().Contains(closeTag));

        return result;
    }

    private void ProcessNodes(XmlNodeList nodes)
    {
        XmlNode previous = null;
        string outerXml;
        string ending;
        foreach (XmlNode node in nodes)
        {
            if (node.NodeType == XmlNodeType.Text)
            {
                WriteNode(node, previous);
            }
            else if (node.NodeType == XmlNodeType.Element)
            {
                ConvertNode(node);
                outerXml = node.OuterXml;
                // At least five characters are needed to take the ending. A matching close tag
                // pops one list style and lowers listLevel, keeping the two in step.
                if (outerXml.Length >= 5)
                {
                    ending = outerXml.Substring(outerXml.Length - 5, 5).ToLower();
                    if (GetListStyleStack().Count > 0 && (ending == "" || ending == ""))
                    {
                        listLevel--;
                        GetListStyleStack().Pop();
                    }
                }
            }
            else if (node.NodeType == XmlNodeType.Whitespace)
            {
                // Only whitespace with this value produces a run, and that run gets the current
                // run properties.
                if (node.Value == "")
                {
                    ITextRange range = GetOrCreateParagraph().AppendText("");
                    ApplyRunProperties(range);
                }
            }
            // previous is updated for every node, whitespace included, so WriteNode sees the node
            // just before it.
            previous = node;
        }
    }
}
