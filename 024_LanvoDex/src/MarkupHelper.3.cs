using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;

/// <summary>
/// A XmlNode and CSS parser helper.
/// </summary>
internal sealed class MarkupHelper
{
	private MarkupHelper()
	{
	}

	/// <summary>
	/// Gets the attribute text of the given tag.
	/// </summary>
	/// <param name="source">The source.</param>
	/// <param name="tag">The tag.</param>
	/// <returns></returns>
	public static string ExtractBetween(string source, string tag)
	{
		Regex reg = new Regex(@"<" + tag + @"\b(?<attr>.*)>.*</" + tag + @">");
		Match mc = reg.Match(source);
		string attr = mc.Groups["attr"].Value;
		return attr;
	}
	/// <summary>
	/// Gets the attributes, given a <see cref="XmlDocument"/>.
	/// </summary>
	/// <param name="tag">The opening of the tag.</param>
	/// <param name="attr">The tag's attribute string from a collection.</param>
	/// <param name="xmlDocument">The XmlDocument.</param>
	/// <returns>The collection of <see cref="XmlAttribute"/>.</returns>
	public static List<XmlAttribute> ParseAttributes(string tag, string attr, XmlDocument xmlDocument)
	{
		List<XmlAttribute> htmlNodeAttrs = new List<XmlAttribute>();

		if (!string.IsNullOrEmpty(attr))
		{
			try
			{
                tag = tag + " " + attr + ">";
				XmlTextReader reader = new XmlTextReader(new StringReader(tag));//生成xml文档阅读器
				reader.XmlResolver = null;

				while (reader.Read())//读取节点

				{

					if (reader.HasAttributes)

					{
						for (int i = 0; i < reader.AttributeCount; i++)
						{
							reader.MoveToAttribute(i);
							XmlAttribute htmlAttr = xmlDocument.CreateAttribute(reader.Name.ToLowerInvariant());
							htmlAttr.Value = reader.Value;

							htmlNodeAttrs.Add(htmlAttr);
						}

					}

				}

			}

			catch { }
		}

		return htmlNodeAttrs;
	}
}
