/*
 * LoadWithSchema rewrites HTML text into parseable markup and loads it into XmlSource, then
 * detaches selected nodes. Without a schema, the text is wrapped, its outer tags are merged by
 * ExtractNextTag, and it is cleaned by NormalizeMarkers and StripMarkers before XmlParser.Parse.
 * With a schema, a header carrying the schema's target namespace is prepended and the text goes
 * through a validating reader. ProcessNodes then walks a node list, passing text to ConvertNode
 * and elements to WriteNode while keeping listLevel and LevelStack in step.
 */
using System;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Schema;
using WelriTec.Interface;

internal partial class HtmlTableConverter : ConverterBase, IDisposable
{
    internal void LoadWithSchema(string html, XmlSchema schema)
    {
        html = NormalizeHtml(html);
        // When the prefix is found, everything up to and including the first marker is dropped,
        // then up to three single leading characters. If the marker is absent, IndexOf gives -1,
        // so Remove(0, 0) removes nothing.
        if (html.StartsWith("") || html.StartsWith(""))
        {
            int index = html.IndexOf("");
            html = html.Remove(0, index + 1);
            if (html.StartsWith(""))
                html = html.Remove(0, 1);
            if (html.StartsWith(""))
                html = html.Remove(0, 1);
            if (html.StartsWith(""))
                html = html.Remove(0, 1);
        }
        // The lowercase copy is taken after the prefix strip but before any wrapping, so the
        // schema branch tests the stripped, unwrapped text.
        string lower = html.ToLower();
        if (schema == null)
        {
            html = RemoveDelimitedSection(html);
            html = "" + html + "";
            // The merge runs only when the marker doesn't start the text and its first and last
            // positions differ, meaning it occurs at least twice.
            if (html.ToLower().IndexOf("") != 0 && html.ToLower().IndexOf("") != html.ToLower().LastIndexOf(""))
            {
                string bodyAttributes = string.Empty;
                string htmlAttributes = string.Empty;
                string headAttributes = string.Empty;
                string headContent = string.Empty;
                // The three calls run in order, each giving its tag's attributes to its own ref
                // string. All three share headContent, which only a tag name matching the check
                // inside ExtractNextTag appends to.
                html = ExtractNextTag(html, "", ref htmlAttributes, ref headContent);
                html = ExtractNextTag(html, "", ref headAttributes, ref headContent);
                html = ExtractNextTag(html, "", ref bodyAttributes, ref headContent);
                html = string.Format("", htmlAttributes, headAttributes, headContent, bodyAttributes, html);
            }
            html = html.Replace("", string.Empty).Replace("", string.Empty);
            html = normalizeRegex.Replace(html, "");
            html = NormalizeMarkers(html);
            html = StripMarkers(html);
            XmlSource = XmlParser.Parse(html);
        }
        else
        {
            string header = "" + schema.TargetNamespace + "";
            if (lower.StartsWith(""))
            {
                int index = lower.IndexOf("");
                html = header + html.Remove(0, index + 1);
            }
            else if (!lower.StartsWith(""))
            {
                html = header + "" + html + "";
            }
            html = RemoveDelimitedSection(html);
            XmlParser.PrepareMarkup(ref html);
            html = normalizeRegex.Replace(html, "");
            html = NormalizeMarkers(html);
            // A null XmlResolver stops the reader from fetching external resources, and the added
            // schema is what the document is validated against as it loads.
            XmlValidatingReader reader = new XmlValidatingReader(html, XmlNodeType.Document, new XmlParserContext(null, null, null, XmlSpace.None));
            reader.XmlResolver = null;
            reader.Schemas.Add(schema);
            XmlSource.Load(reader);
        }
        // XmlParser.Parse may leave XmlSource null, and then the node removal is skipped.
        if (XmlSource == null)
            return;
        XmlNodeList nodes = XmlSource.SelectNodes("");
        foreach (XmlNode node in nodes)
        {
            node.ParentNode.RemoveChild(node);
        }
    }

    private string StripMarkers(string html)
    {
        string pattern = "";
        Regex rgx = new Regex(pattern, RegexOptions.IgnoreCase | RegexOptions.Singleline);
        MatchCollection matches = rgx.Matches(html);
        string value = string.Empty;
        foreach (Match m in matches)
        {
            // Identical matches are all replaced on the first pass through the text, so later
            // repeats of the same value find nothing left to replace.
            value = m.Value.Replace("", "").Replace("", "").Trim();
            html = html.Replace(m.Value, value);
        }
        return html;
    }

    private string NormalizeMarkers(string html)
    {
        html = blankRunRegex.Replace(html, "");
        html = sec.Replace(html, "");
        // Each pass rewrites the first match, keeping all but its first character after a new
        // prefix. The loop ends only once the rewritten text no longer matches.
        while (leadingMarkerRegex.IsMatch(html))
        {
            Match m = leadingMarkerRegex.Match(html);
            string nValue = "" + m.Value.Substring(1);
            html = html.Replace(m.Value, nValue);
        }
        return html;
    }

    /// <summary>
    /// Removes every pair of tags with the given name, looping until none remain. The first opening
    /// tag's attributes are stored as written. Later ones are parsed as XML and appended only when
    /// their name is not already a substring of the stored attributes.
    /// </summary>
    private string ExtractNextTag(string html, string tagName, ref string attributes, ref string content)
    {
        string result = string.Empty;
        string openTag = "" + tagName + "";
        string openTagWithAttributes = "" + tagName + "";
        string closeTag = "" + tagName;
        do
        {
            // The first pass reads html, and each later pass reads what the previous pass
            // produced.
            string text = string.IsNullOrEmpty(result) ? html : result;
            result = string.Empty;
            // If either an opening form or the closing tag is missing, the current text is
            // returned unchanged.
            if (!((text.ToLower().Contains(openTag) || text.ToLower().Contains(openTagWithAttributes)) && text.ToLower().Contains(closeTag)))
                return text;
            int index = text.ToLower().IndexOf(openTag);
            // The length comes from whichever opening form IndexOf found, minus one.
            int tagLength = (index < 0 ? openTagWithAttributes.Length : openTag.Length) - 1;
            if (index < 0)
                index = text.ToLower().IndexOf(openTagWithAttributes);
            if (index >= 0)
            {
                result += text.Substring(0, index);
                text = text.Substring(index + tagLength);
                if (string.IsNullOrEmpty(attributes))
                {
                    attributes = text.Substring(0, text.IndexOf("")).Trim();
                }
                else
                {
                    string tagAttributes = text.Substring(0, text.IndexOf(""));
                    XmlDocument document = new XmlDocument();
                    document.LoadXml("" + tagName + "" + tagAttributes + "" + tagName + "");
                    foreach (XmlAttribute attribute in document.ChildNodes[0].Attributes)
                    {
                        if (attributes.ToLower().Contains(attribute.Name.ToLower()))
                            continue;
                        attributes = attributes + " " + attribute.Name + "=\"" + attribute.Value + "\"";
                    }
                }
                text = text.Substring(text.IndexOf("") + 1);
            }
            index = text.ToLower().IndexOf(closeTag);
            if (index >= 0)
            {
                // Only one tag name diverts its inner text into content; for the others it stays
                // inline in the result.
                if (tagName == "")
                    content = content + text.Substring(0, index);
                else
                    result += text.Substring(0, index);
                text = text.Substring(index + closeTag.Length);
                text = text.Substring(text.IndexOf("") + 1);
            }
            result += text;
        }
        while (result.ToLower().Contains(openTag) || result.ToLower().Contains(openTagWithAttributes) || result.ToLower().Contains(closeTag));
        return result;
    }

    private void ProcessNodes(XmlNodeList nodes)
    {
        // previous holds the preceding node of any type, and it is passed with each text node to
        // ConvertNode.
        XmlNode previous = null;
        foreach (XmlNode node in nodes)
        {
            if (node.NodeType == XmlNodeType.Text)
            {
                ConvertNode(node, previous);
            }
            else if (node.NodeType == XmlNodeType.Element)
            {
                WriteNode(node);
                string outerXml = node.OuterXml;
                // The last five characters of the element's markup are compared. The stack must be
                // non-empty before popping, and listLevel drops with each pop so the two stay
                // equal.
                if (outerXml.Length >= 5)
                {
                    string ending = outerXml.Substring(outerXml.Length - 5, 5).ToLower();
                    if (LevelStack().Count > 0 && (ending == "" || ending == ""))
                    {
                        listLevel--;
                        LevelStack().Pop();
                    }
                }
            }
            else if (node.NodeType == XmlNodeType.Whitespace && node.Value == "")
            {
                ITextRange range = CurrentParagraph().AppendText("");
                ApplyCharacterFormat(range);
            }
            previous = node;
        }
    }
}
