/*
 * Pulls pieces out of markup text. One helper builds a regular expression around a tag and returns
 * a named group's value. The other parses attribute text with an XML reader and copies the first
 * attributed node's attributes into attributes created by a given XmlDocument.
 */
using System.Text.RegularExpressions;
using System.Xml;
using System.Collections.Generic;
using System.IO;

internal sealed class MarkupUtil
{
	private MarkupUtil()
	{
	}

	public static string ExtractGroup(string input, string tag)
	{
	    int i = 1;
        Regex regex = new Regex(LanvoDex.Actions.PdfNamedAction.b("", i) + tag + LanvoDex.Actions.PdfNamedAction.b("", i) + tag + LanvoDex.Actions.PdfNamedAction.b("", i));
		Match match = regex.Match(input);
        // A failed match yields an empty string here rather than null.
        return match.Groups[LanvoDex.Actions.PdfNamedAction.b("", i)].Value;
	}

	public static List<XmlAttribute> ReadAttributes(string markup, string attributeText, XmlDocument document)
	{
		List<XmlAttribute> list = new List<XmlAttribute>();
		// Null or empty attribute text returns an empty list without parsing anything.
		if (!string.IsNullOrEmpty(attributeText))
		{
            int key = 17;
            markup = markup + LanvoDex.Actions.PdfNamedAction.b("", key) + attributeText + LanvoDex.Actions.PdfNamedAction.b("", key);
			XmlTextReader xmlTextReader = new XmlTextReader(new StringReader(markup));
			xmlTextReader.XmlResolver = null;
			// Malformed markup ends reading silently, and attributes added before the error stay
			// in the returned list.
			try
			{
				while (xmlTextReader.Read())
				{
					if (xmlTextReader.HasAttributes)
					{
						int i = 0;
						while (i < xmlTextReader.AttributeCount)
						{
							xmlTextReader.MoveToAttribute(i);
							// Names are lowercased, so differently cased duplicates come out
							// identical.
							XmlAttribute xmlAttribute = document.CreateAttribute(xmlTextReader.Name.ToLowerInvariant());
							xmlAttribute.Value = xmlTextReader.Value;
							list.Add(xmlAttribute);
							i++;
						}
						// Only the first node carrying attributes is read.
						break;
					}
				}
			}
			catch
			{
			}
		}
		return list;
	}
}
