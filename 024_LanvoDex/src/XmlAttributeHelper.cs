using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Text.RegularExpressions;
using LanvoDex.Actions;

/// <summary>
/// Utilities class.
/// </summary>
internal sealed partial class XmlAttributeHelper
{
    #region utilities

    private XmlAttributeHelper()
    {
    }

    /// <summary>
    /// Get the name from a string, given a regex with a capturing group.
    /// </summary>
    /// <param name="s">The source.</param>
    /// <param name="regex">The regex.</param>
    /// <returns>The name or empty string.</returns>
    public static string GetName(string s, string regex)
    {
        Regex pattern = new Regex(XmlAttributeHelper.b(new byte[] { 151, 154, 159, 145 }, 58) + regex + XmlAttributeHelper.b(new byte[] { 232, 243, 147, 142, 134 }, 146) + regex + PdfNamedAction.b("", 9));
        Match match = pattern.Match(s);
        string value = match.Groups[XmlAttributeHelper.b(new byte[] { 253, 250, 245, 233 }, 207)].Value;
        return value;
    }

    /// <summary>
    /// Reads the attributes from the first element in a chunk of content.
    /// Requires that you not have an end element or angle brackets in any of the attributes.
    /// </summary>
    /// <param name="content">The content.</param>
    /// <param name="element">The element.</param>
    /// <param name="ownerDocument">The XML document.</param>
    /// <returns>List of attributes.</returns>
    public static List<XmlAttribute> ReadAttributes(string content, string element, XmlDocument ownerDocument)
    {
        // Setup up our element to return
        List<XmlAttribute> list = new List<XmlAttribute>();

        if (string.IsNullOrEmpty(element))
        {
            return list;
        }

        // Add on an end element to make sure we will be able to read until the end of this element
        // and the element we want
        content = content + PdfNamedAction.b("", 9) + element + PdfNamedAction.b("", 9);

        XmlTextReader xmlTextReader = new XmlTextReader(new StringReader(content));
        xmlTextReader.XmlResolver = null;

        try
        {
            while (xmlTextReader.Read())
            {
                if (xmlTextReader.HasAttributes)
                {
                    for (int i = 0; i < xmlTextReader.AttributeCount; i++)
                    {
                        xmlTextReader.MoveToAttribute(i);
                        XmlAttribute xmlAttribute = ownerDocument.CreateAttribute(xmlTextReader.Name.ToLowerInvariant());
                        xmlAttribute.Value = xmlTextReader.Value;
                        list.Add(xmlAttribute);
                    }
                }
            }
        }
        catch
        {
        }
        return list;
    }

    #endregion
}
