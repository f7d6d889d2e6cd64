/// <summary>
/// Builds an SvgNode tree from markup text. ParseXmlTree reads the markup with XmlTextReader and
/// keeps a stack of open nodes, whose top is the parent of each new node. Each node's attributes go
/// into a fresh Hashtable, and a style attribute is split into declarations by ParseAttributes.
/// Text, whitespace and CDATA become child nodes of the current parent, and elements are pushed
/// until their end tag. Any exception is swallowed, and the result keeps whatever tree was built up
/// to that point.
/// </summary>
internal static class MarkupParser
{
    public static void ParseAttributes(ref System.Collections.Hashtable attributes, string style)
    {
        int num = 10;
        string key = "";
        string value = "";
        // Declarations are split on four separator strings. Empty pieces are dropped, so repeated
        // or trailing separators do not produce entries.
        string[] declarations = style.Split(new string[]
        {
            LanvoDex.Actions.PdfNamedAction.b("", num),
            LanvoDex.Actions.PdfNamedAction.b("", num),
            LanvoDex.Actions.PdfNamedAction.b("", num),
            LanvoDex.Actions.PdfNamedAction.b("", num)
        }, System.StringSplitOptions.RemoveEmptyEntries);
        for (int j = 0; j < declarations.Length; j++)
        {
            string declaration = declarations[j];
            string[] parts = declaration.Split(new string[] { LanvoDex.Actions.PdfNamedAction.b("", num) }, System.StringSplitOptions.RemoveEmptyEntries);
            // A declaration without a value part is skipped. Parts after the second are ignored.
            if (parts.Length < 2)
            {
                continue;
            }
            key = parts[0].Trim();
            value = parts[1].Trim();
            // Hashtable.Add throws on an existing key, so the old entry is removed first. A later
            // declaration therefore replaces an earlier one with the same key.
            if (attributes.ContainsKey(key))
            {
                attributes.Remove(key);
            }
            attributes.Add(key, value);
        }
    }
    public static PageSettings2 ParseXmlTree(string markup)
    {
        int num = 0;
        PageSettings2 result = new PageSettings2();
        markup = markup.Replace(LanvoDex.Actions.PdfNamedAction.b("", num), LanvoDex.Actions.PdfNamedAction.b("", num));
        try
        {
            SvgNode root = new SvgNode(LanvoDex.Actions.PdfNamedAction.b("", num), new System.Collections.Hashtable(), (SvgNode)null);
            result.Source = root;
            // The markup is cut to start at the first occurrence of a marker string. If the marker
            // is missing, IndexOf gives -1 and Substring throws, so the caught exception returns a
            // result holding only the empty root.
            markup = markup.Substring(markup.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", num)), markup.Length - markup.IndexOf(LanvoDex.Actions.PdfNamedAction.b("", num)));
            System.Xml.XmlTextReader xmlTextReader = new System.Xml.XmlTextReader(new System.IO.StringReader(markup));
            // With no resolver, the reader does not fetch external resources such as DTDs.
            xmlTextReader.XmlResolver = null;
            System.Collections.Stack stack = new System.Collections.Stack();
            stack.Push(root);
            while (xmlTextReader.Read())
            {
                // A fresh table is made for every node read, so attributes never carry over from
                // one node to the next.
                System.Collections.Hashtable hashtable = new System.Collections.Hashtable();
                if (xmlTextReader.HasAttributes)
                {
                    string text = "";
                    for (int i = 0; i < xmlTextReader.AttributeCount; i++)
                    {
                        xmlTextReader.MoveToAttribute(i);
                        if (xmlTextReader.Name == LanvoDex.Actions.PdfNamedAction.b("", num))
                        {
                            hashtable.Add(LanvoDex.Actions.PdfNamedAction.b("", num), xmlTextReader.Value);
                        }
                        else if (xmlTextReader.Name == "style")
                        {
                            text = xmlTextReader.GetAttribute(LanvoDex.Actions.PdfNamedAction.b("", num));
                        }
                        else
                        {
                            hashtable.Add(xmlTextReader.Name, xmlTextReader.Value);
                        }
                    }
                    // The style text is parsed only after all plain attributes are stored. Its
                    // declarations therefore override plain attributes with the same name,
                    // whatever their order in the tag.
                    if (!string.IsNullOrEmpty(text))
                    {
                        ParseAttributes(ref hashtable, text);
                    }
                    // MoveToAttribute leaves the reader on an attribute. Returning to the element
                    // is required so that the NodeType checks below see the element and not its
                    // last attribute.
                    xmlTextReader.MoveToElement();
                }
                if (xmlTextReader.NodeType == System.Xml.XmlNodeType.Text || xmlTextReader.NodeType == System.Xml.XmlNodeType.Whitespace || xmlTextReader.NodeType == System.Xml.XmlNodeType.CDATA)
                {
                    SvgNode textNode = new SvgNode(LanvoDex.Actions.PdfNamedAction.b("", num), hashtable, (SvgNode)stack.Peek(), ((SvgNode)stack.Peek()).Children.Count);
                    // For a text node, the content is stored in Name, not in an attribute.
                    textNode.Name = xmlTextReader.Value;
                    if (xmlTextReader.Name != null && !xmlTextReader.Name.Equals(LanvoDex.Actions.PdfNamedAction.b("", num)) && (SvgNode)stack.Peek() != null)
                    {
                        ((SvgNode)stack.Peek()).Children.Add(((SvgNode)stack.Peek()).Children.Count, textNode);
                    }
                }
                else if (xmlTextReader.NodeType == System.Xml.XmlNodeType.Element)
                {
                    SvgNode node;
                    string name = xmlTextReader.Name;
                    if (name != null && name == LanvoDex.Actions.PdfNamedAction.b("", num))
                    {
                        node = new SvgClipPathNode(xmlTextReader.LocalName, hashtable, (SvgNode)stack.Peek());
                    }
                    else
                    {
                        // Children is keyed by the current child count, so keys run 0, 1, 2 in
                        // document order.
                        node = new SvgNode(xmlTextReader.LocalName, hashtable, (SvgNode)stack.Peek(), ((SvgNode)stack.Peek()).Children.Count);
                    }
                    ((SvgNode)stack.Peek()).Children.Add(((SvgNode)stack.Peek()).Children.Count, node);
                    // A self-closing element produces no EndElement, so pushing it would leave it
                    // on the stack and misplace the nodes after it.
                    if (!xmlTextReader.IsEmptyElement)
                    {
                        stack.Push(node);
                    }
                }
                else if (xmlTextReader.NodeType == System.Xml.XmlNodeType.EndElement)
                {
                    // The stack is popped only when the closing tag's qualified name equals the
                    // top node's Id. On a mismatch the top stays open, and the nodes that follow
                    // are attached under it.
                    if (xmlTextReader.Name == ((SvgNode)stack.Peek()).Id)
                    {
                        stack.Pop();
                    }
                }
            }
        }
        catch (System.Exception ex)
        {
            // The message is read and discarded, so a malformed document is not reported to the
            // caller.
            _ = ex.Message;
        }
        return result;
    }
}
