/*
 * Builds a ParsedDocument tree of ParseNode objects from an XML string. ParseXml first replaces a
 * fixed substring and cuts the text so it starts at a marker. It then reads nodes with
 * XmlTextReader, keeping a stack whose top is the current parent. Elements and text go into the
 * parent's inf table under the next index, non-empty elements are pushed, and a matching end
 * element pops. One attribute is split by ParseAttributes into name/value pairs. Any exception
 * stops parsing and returns the document built so far.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;

internal static class XmlParser
{
	public static void ParseAttributes(ref Hashtable attributes, string text)
	{
		int key = 1;
		// Splits on four separators and drops empty pieces, then splits each piece into a name and
		// a value. Pieces with fewer than two parts are skipped, parts after the second are
		// ignored, and a repeated name keeps its last value.
		string[] entries = text.Split(new string[]
		{
			LanvoDex.Actions.PdfNamedAction.b("", key),
			LanvoDex.Actions.PdfNamedAction.b("", key),
			LanvoDex.Actions.PdfNamedAction.b("", key),
			LanvoDex.Actions.PdfNamedAction.b("", key)
		}, StringSplitOptions.RemoveEmptyEntries);
		for (int i = 0; i < entries.Length; i++)
		{
			string entry = entries[i];
			string[] pair = entry.Split(new string[] { LanvoDex.Actions.PdfNamedAction.b("I?G]hg", key) }, StringSplitOptions.RemoveEmptyEntries);
			if (pair.Length < 2)
			{
				continue;
			}
			string name = pair[0].Trim();
			string value = pair[1].Trim();
			if (attributes.ContainsKey(name))
			{
				attributes.Remove(name);
			}
			attributes.Add(name, value);
		}
	}

	public static ParsedDocument ParseXml(string xml)
	{
		int key = 16;
		ParsedDocument result;
		ParsedDocument document = new ParsedDocument();
		xml = xml.Replace(LanvoDex.Actions.PdfNamedAction.b("S\u001b!", key), LanvoDex.Actions.PdfNamedAction.b("D,4>&)>.=", key));
		try
		{
			ParseNode root = new ParseNode(LanvoDex.Actions.PdfNamedAction.b("+':", key), new Hashtable(), null);
			document.lhm = root;
			// If the marker is absent, IndexOf gives -1 and Substring throws, so the catch returns
			// a document holding only the root.
			xml = xml.Substring(xml.IndexOf(LanvoDex.Actions.PdfNamedAction.b("[Y3h", key)), xml.Length - xml.IndexOf(LanvoDex.Actions.PdfNamedAction.b("[Y3h", key)));
			XmlTextReader reader = new XmlTextReader(new StringReader(xml));
			// With no resolver, the reader does not fetch external DTDs or entities.
			reader.XmlResolver = null;
			Stack stack = new Stack();
			stack.Push(root);
			while (reader.Read())
			{
				Hashtable attributes = new Hashtable();
				if (reader.HasAttributes)
				{
					string style = "";
					for (int i = 0; i < reader.AttributeCount; i++)
					{
						reader.MoveToAttribute(i);
						if (reader.Name == LanvoDex.Actions.PdfNamedAction.b("a-.", key))
						{
							attributes.Add(LanvoDex.Actions.PdfNamedAction.b("a-.", key), reader.Value);
						}
						else if (reader.Name == LanvoDex.Actions.PdfNamedAction.b("SFDK$6 3", key))
						{
							style = reader.GetAttribute(LanvoDex.Actions.PdfNamedAction.b("SFDK$6 3", key));
						}
						else
						{
							attributes.Add(reader.Name, reader.Value);
						}
					}
					if (!string.IsNullOrEmpty(style))
					{
						ParseAttributes(ref attributes, style);
					}
					// Moving back to the element makes NodeType and IsEmptyElement below describe
					// it rather than the last attribute read.
					reader.MoveToElement();
				}
				if (reader.NodeType == XmlNodeType.Text || reader.NodeType == XmlNodeType.Whitespace || reader.NodeType == XmlNodeType.CDATA)
				{
					ParseNode textNode = new ParseNode(LanvoDex.Actions.PdfNamedAction.b("", key), attributes, (ParseNode)stack.Peek(), ((ParseNode)stack.Peek()).inf.Count);
					textNode.inh = reader.Value;
					if (reader.Name != null && !reader.Name.Equals(LanvoDex.Actions.PdfNamedAction.b("[Y3h", key)) && (ParseNode)stack.Peek() != null)
					{
						((ParseNode)stack.Peek()).inf.Add(((ParseNode)stack.Peek()).inf.Count, textNode);
					}
				}
				if (reader.NodeType == XmlNodeType.Element)
				{
					ParseNode node;
					string name = reader.Name;
					if (name != null && name == LanvoDex.Actions.PdfNamedAction.b("., 6)", key))
					{
						node = new ParsedElement(reader.LocalName, attributes, (ParseNode)stack.Peek());
					}
					else
					{
						node = new ParseNode(reader.LocalName, attributes, (ParseNode)stack.Peek(), ((ParseNode)stack.Peek()).inf.Count);
					}
					((ParseNode)stack.Peek()).inf.Add(((ParseNode)stack.Peek()).inf.Count, node);
					// Empty elements raise no EndElement, so pushing one would leave it on the
					// stack for good.
					if (!reader.IsEmptyElement)
					{
						stack.Push(node);
					}
				}
				if (reader.NodeType == XmlNodeType.EndElement && reader.Name == ((ParseNode)stack.Peek()).ing)
				{
					stack.Pop();
				}
			}
			result = document;
		}
		catch (Exception)
		{
			result = document;
		}
		return result;
	}
}
