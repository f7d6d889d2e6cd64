/*
 * Builds a LayoutDefaults tree of ActionDictionary nodes from XML text. ParseDocument reads nodes
 * in order with XmlTextReader, keeps open elements on a stack above a synthetic root, and attaches
 * each new node to the element on top. One attribute's value is expanded by ParseKeyValuePairs
 * into extra attribute entries instead of being stored directly. Exceptions are swallowed, so
 * callers get whatever tree was built before the failure.
 */
using System;
using System.Collections;
using System.Xml;
using LanvoDex;
using LanvoDex.Actions;

internal static class SettingsParser
{
    /// <summary>
    /// Splits A_1 into pieces, then each piece into parts; a piece with at least two parts
    /// contributes its first two, trimmed, as key and value, and further parts are ignored.
    /// </summary>
    public static void ParseKeyValuePairs(ref Hashtable A_0, string A_1)
    {
        string objID = "", generationNo = "";
        string[] subparts, subpartstemp = A_1.Split(new[] { PdfNamedAction.b("", 7), PdfNamedAction.b("", 7), PdfNamedAction.b("", 7), PdfNamedAction.b("", 7) }, StringSplitOptions.RemoveEmptyEntries);

        for (int i = 0; i < subpartstemp.Length; i++)
        {
            string subpartstempasstring = subpartstemp[i];

            subparts = subpartstempasstring.Split(new[] { PdfNamedAction.b("", 7) }, 
                StringSplitOptions.RemoveEmptyEntries);

            if (subparts.Length >= 2)
            {

                objID = subparts[0].Trim();
                generationNo = subparts[1].Trim();

                // Removing first lets a repeated key overwrite rather than throw, so the last
                // occurrence in A_1 wins.
                if (A_0.ContainsKey(objID))
                {
                    A_0.Remove(objID);
                }

                A_0.Add(objID, generationNo);
            }
        }
    }
    public static LayoutDefaults ParseDocument(string A_0)
    {
        ActionDictionary tag = null;
        ActionDictionary tempTag = null;
        Hashtable attributelist = null;
        string temp = null;
        int attributecount = 0;
        LayoutDefaults XMLFactory = new LayoutDefaults();
        A_0 = A_0.Replace(PdfNamedAction.b("", 15), PdfNamedAction.b("", 15));
        try
        {
            // The root is attached before parsing, so the result has a root even when an exception
            // stops parsing early.
            ActionDictionary rootTag = new ActionDictionary(PdfNamedAction.b("", 15), new Hashtable(), null);
            XMLFactory.RootTag = rootTag;
            // Drops text before the first marker occurrence; if the marker is absent, IndexOf
            // returns -1, Substring throws, and only the root is returned.
            A_0 = A_0.Substring(A_0.IndexOf(PdfNamedAction.b("", 15)), A_0.Length - A_0.IndexOf(PdfNamedAction.b("", 15)));
            XmlTextReader xmlreader = new XmlTextReader(new System.IO.StringReader(A_0));
            // With no resolver the reader fetches no external DTDs or entities.
            xmlreader.XmlResolver = null;
            Stack tagstack = new Stack();
            tagstack.Push(rootTag);
            while (xmlreader.Read())
            {
                // A fresh table per node keeps attributes from carrying over between nodes.
                attributelist = new Hashtable();
                if (xmlreader.HasAttributes)
                {
                    temp = "";
                    attributecount = 0;
                    while (attributecount < xmlreader.AttributeCount)
                    {
                        xmlreader.MoveToAttribute(attributecount);
                        if (xmlreader.Name == PdfNamedAction.b("", 15))
                        {
                            attributelist.Add(PdfNamedAction.b("", 15), xmlreader.Value);
                        }
                        else if (xmlreader.Name == PdfNamedAction.b("", 15))
                        {
                            temp = xmlreader.GetAttribute(PdfNamedAction.b("", 15));
                        }
                        else
                        {
                            attributelist.Add(xmlreader.Name, xmlreader.Value);
                        }
                        attributecount++;
                    }
                    // Pairs are merged after all plain attributes, so a pair replaces a plain
                    // attribute of the same name.
                    if (!string.IsNullOrEmpty(temp))
                    {
                        ParseKeyValuePairs(ref attributelist, temp);
                    }
                    // Moving to attributes leaves the element, so this restores NodeType, Name and
                    // IsEmptyElement to the element itself.
                    xmlreader.MoveToElement();
                }
                if (xmlreader.NodeType == XmlNodeType.Text || xmlreader.NodeType == XmlNodeType.Whitespace || xmlreader.NodeType == XmlNodeType.CDATA)
                {
                    tag = new ActionDictionary(PdfNamedAction.b("", 15), attributelist, (ActionDictionary)tagstack.Peek(), ((ActionDictionary)tagstack.Peek()).Children.Count);
                    tag.Value = xmlreader.Value;
                    if (xmlreader.Name != null && !xmlreader.Name.Equals(PdfNamedAction.b("", 15)) && (ActionDictionary)tagstack.Peek() != null)
                    {
                        ((ActionDictionary)tagstack.Peek()).Children.Add(((ActionDictionary)tagstack.Peek()).Children.Count, tag);
                    }
                }
                else if (xmlreader.NodeType == XmlNodeType.Element)
                {
                    if (xmlreader.Name == null || xmlreader.Name != PdfNamedAction.b("", 15))
                    {
                        tempTag = new ActionDictionary(xmlreader.LocalName, attributelist, (ActionDictionary)tagstack.Peek(), ((ActionDictionary)tagstack.Peek()).Children.Count);
                    }
                    else
                    {
                        tempTag = new XmlAttributeNode(xmlreader.LocalName, attributelist, (ActionDictionary)tagstack.Peek());
                    }
                    ((ActionDictionary)tagstack.Peek()).Children.Add(((ActionDictionary)tagstack.Peek()).Children.Count, tempTag);
                    // An empty element gets no EndElement, so pushing it would leave it on the
                    // stack and misplace later siblings.
                    if (!xmlreader.IsEmptyElement)
                    {
                        tagstack.Push(tempTag);
                    }
                }
                else if (xmlreader.NodeType == XmlNodeType.EndElement)
                {
                    // Pops only when the end tag's name equals the top node's Name; otherwise the
                    // stack is unchanged.
                    if (xmlreader.Name == ((ActionDictionary)tagstack.Peek()).Name)
                    {
                        tagstack.Pop();
                    }
                }
            }
        }
        catch (Exception E)
        {
            string err = E.Message;
        }
        return XMLFactory;
    }
}
