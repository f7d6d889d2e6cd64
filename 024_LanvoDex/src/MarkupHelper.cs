/*
 * Offers static markup helpers: one returns the inner text of the first matching tag pair using a
 * regex, and the other walks the markup with an XML reader, copying every attribute it meets into
 * attributes created by the given XmlDocument.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml;
using System.IO;

internal sealed class MarkupHelper
{
	private MarkupHelper()
	{

	}

	public static String ExtractBetween(string html, string tag)
	{
		Regex reg = new Regex(@"\s*(<" + tag + @".*?>)(?<element>.*?)(</" + tag + @">)\s*");
		Match match = reg.Match(html);
		// With no match, the named group's Value is an empty string.
		return match.Groups["element"].Value;
	}

	public static List<XmlAttribute> ParseAttributes(string html, string tag, XmlDocument doc)
	{
		List<XmlAttribute> rlt = new List<XmlAttribute>();
		// An empty or null tag returns an empty list without reading the markup.
		if (String.IsNullOrEmpty(tag))
		{
			return rlt;
		}
		html = html + "<!--" + tag + "-->";
		XmlTextReader r = new XmlTextReader(new StringReader(html));
		r.DtdProcessing = DtdProcessing.Ignore;
		r.XmlResolver = null;
		int i = 0;
		try
		{
			while (r.Read())
			{
				if (r.HasAttributes)
				{
					i = 0;
					while (i < r.AttributeCount)
					{
						r.MoveToAttribute(i);
						// Attribute names are lowercased; values are copied as read.
						XmlAttribute attr = doc.CreateAttribute(r.Name.ToLowerInvariant());
						attr.Value = r.Value;
						rlt.Add(attr);
						i++;
					}
				}
			}
		}
		catch
		{
			// Malformed markup stops the reading, but attributes collected before the error are
			// still returned.
			return rlt;
		}
		return rlt;
	}
}
