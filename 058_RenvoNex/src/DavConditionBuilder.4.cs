/*
 * Builds WebDAV request bodies and parses their responses, and turns an XML query tree into a
 * search condition string. BuildSearchCriteria walks the query tree recursively and hands each
 * leaf to BuildCondition. BuildPropFindRequest and BuildSearchRequest each write an XML document
 * into a memory stream with a UTF-8 writer, then read it back as a string. ReadResponses and
 * ReadProperties scan a response stream forward-only and collect the children of DAV:prop
 * elements.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

internal sealed partial class DavConditionBuilder : ServiceClientBase
{
	/// <summary>
	/// Returns "" for a node with no attributes or with neither Disjunction nor Name. For example,
	/// Disjunction="Or" over leaves a and b builds "(a " and then "(a OR b ", which is trimmed and
	/// closed as "(a OR b) ".
	/// </summary>
	private string BuildSearchCriteria(XmlNode queryNode)
	{
		if (queryNode == null)
		{
			throw new ArgumentNullException("xmlQuery");
		}
		string text = string.Empty;
		if (queryNode.Attributes != null)
		{
			if (queryNode.Attributes["Disjunction"] != null)
			{
				string text2 = queryNode.Attributes["Disjunction"].Value;
				text += "(";
				// Any other Disjunction value skips the children and yields "() ".
				if (text2 == "And" || text2 == "Or")
				{
					foreach (XmlNode childNode in queryNode.ChildNodes)
					{
						string text3 = text;
						string value;
						// The text is still just "(" only before the first child, so no operator
						// is placed in front of it.
						if (text3 == "(")
						{
							value = this.BuildSearchCriteria(childNode);
						}
						else
						{
							value = string.Format("{0} {1}", text2.ToUpper(), this.BuildSearchCriteria(childNode));
						}
						text = text3 + value;
					}
				}
				// Every part ends with a space, and Trim drops the last one before the group is
				// closed.
				text = string.Format("{0}) ", text.Trim());
			}
			else if (queryNode.Attributes["Name"] != null)
			{
				string condition = this.BuildCondition(queryNode);
				if (string.IsNullOrEmpty(condition))
				{
					throw new InvalidOperationException("Fail to create the search key");
				}
				text += string.Format("{0} ", condition);
			}
		}
		return text;
	}

	/// <summary>
	/// A DAV:prop element's properties are held until a DAV:response tag is seen, either opening or
	/// closing. They then become one ContactMessage. Any properties still held at the end of the
	/// stream are flushed the same way.
	/// </summary>
	private static ContactMessage[] ReadResponses(Stream stream)
	{
		using (XmlTextReader xmlTextReader = new XmlTextReader(stream))
		{
			xmlTextReader.WhitespaceHandling = WhitespaceHandling.None;
			ArrayList arrayList = new ArrayList();
			ArrayList arrayList2 = new ArrayList();
			while (xmlTextReader.Read())
			{
				if (xmlTextReader.LocalName == "prop")
				{
					if (xmlTextReader.NamespaceURI == "DAV:")
					{
						int depth = xmlTextReader.Depth + 1;
						if (xmlTextReader.Read())
						{
							// ReadInnerXml moves the reader past each child element, so this loop
							// stays on the direct children of prop and stops when depth drops.
							while (xmlTextReader.Depth == depth)
							{
								DavProperty property = new DavProperty();
								property.Name = xmlTextReader.LocalName;
								property.Namespace = xmlTextReader.NamespaceURI;
								property.Value = xmlTextReader.ReadInnerXml();
								arrayList2.Add(property);
							}
						}
					}
				}
				if (xmlTextReader.LocalName == "response")
				{
					if (xmlTextReader.NamespaceURI == "DAV:")
					{
						if (arrayList2.Count > 0)
						{
							try
							{
								ContactMessage item = new ContactMessage((DavProperty[])arrayList2.ToArray(typeof(DavProperty)));
								arrayList.Add(item);
							}
							catch (InvalidOperationException)
							{
							}
							arrayList2 = new ArrayList();
						}
					}
				}
			}
			if (arrayList2.Count > 0)
			{
				try
				{
					ContactMessage item2 = new ContactMessage((DavProperty[])arrayList2.ToArray(typeof(DavProperty)));
					arrayList.Add(item2);
				}
				catch (InvalidOperationException)
				{
				}
			}
			return (ContactMessage[])arrayList.ToArray(typeof(ContactMessage));
		}
	}

	private static string BuildPropFindRequest(PropertyName[] properties)
	{
		bool hasHexNames = false;
		Hashtable prefixes = new Hashtable();
		// DAV: always uses prefix D. Each other namespace gets ns0, ns1 and so on, in order of
		// first appearance, declared on the root element.
		prefixes.Add("DAV:", "D");
		MemoryStream memoryStream = new MemoryStream();
		XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);
		xmlTextWriter.WriteStartDocument();
		xmlTextWriter.WriteStartElement("D", "propfind", "DAV:");
		int prefixIndex = 0;
		for (int i = 0; i < properties.Length; i++)
		{
			string namespaceUri = properties[i].Namespace;
			if (!prefixes.ContainsKey(namespaceUri))
			{
				prefixes.Add(namespaceUri, "ns" + prefixIndex);
				xmlTextWriter.WriteAttributeString("xmlns:ns" + prefixIndex, namespaceUri);
				prefixIndex++;
			}
		}
		xmlTextWriter.WriteStartElement("D", "prop", "DAV:");
		for (int j = 0; j < properties.Length; j++)
		{
			string name = properties[j].Name;
			string namespaceUri2 = properties[j].Namespace;
			// An element name cannot begin with a digit, so "0x8005" is written as "xxx08005" and
			// restored after serialization. The restore replaces "xxx0" anywhere in the document.
			if (name.StartsWith("0x"))
			{
				name = name.Replace("0x", "xxx0");
				hasHexNames = true;
			}
			// The qualified name is written literally, so it depends on the xmlns declarations
			// already emitted on the root.
			xmlTextWriter.WriteStartElement((string)prefixes[namespaceUri2] + ":" + name);
			xmlTextWriter.WriteEndElement();
		}
		xmlTextWriter.WriteEndElement();
		xmlTextWriter.WriteEndDocument();
		xmlTextWriter.Flush();
		memoryStream.Seek(0L, SeekOrigin.Begin);
		StreamReader streamReader = new StreamReader(memoryStream, Encoding.UTF8);
		string result = streamReader.ReadToEnd();
		xmlTextWriter.Close();
		streamReader.Close();
		if (hasHexNames)
		{
			result = result.Replace("xxx0", "0x");
		}
		return result;
	}

	private static string BuildSearchRequest(string sql, string collectionBlob, string[] resourceTags)
	{
		MemoryStream memoryStream = new MemoryStream();
		XmlTextWriter xmlTextWriter = new XmlTextWriter(memoryStream, Encoding.UTF8);
		xmlTextWriter.WriteStartDocument();
		xmlTextWriter.WriteStartElement("D", "searchrequest", "DAV:");
		// A null blob leaves out the whole replication block. An empty blob still writes an empty
		// collblob element.
		if (collectionBlob != null)
		{
			xmlTextWriter.WriteAttributeString("xmlns:R", "http://schemas.microsoft.com/repl/");
			xmlTextWriter.WriteStartElement("repl", "http://schemas.microsoft.com/repl/");
			xmlTextWriter.WriteStartElement("collblob", "http://schemas.microsoft.com/repl/");
			if (collectionBlob.Length > 0)
			{
				xmlTextWriter.WriteRaw(collectionBlob);
			}
			xmlTextWriter.WriteEndElement();
			if (resourceTags != null)
			{
				xmlTextWriter.WriteStartElement("resourcetaglist", "http://schemas.microsoft.com/repl/");
				for (int i = 0; i < resourceTags.Length; i++)
				{
					xmlTextWriter.WriteStartElement("resourcetag", "http://schemas.microsoft.com/repl/");
					xmlTextWriter.WriteRaw(resourceTags[i]);
					xmlTextWriter.WriteEndElement();
				}
				xmlTextWriter.WriteEndElement();
			}
			xmlTextWriter.WriteEndElement();
		}
		xmlTextWriter.WriteStartElement("sql", "DAV:");
		// The SQL and tags are written raw, so they must already be valid, escaped XML text.
		xmlTextWriter.WriteRaw(sql);
		xmlTextWriter.WriteEndElement();
		xmlTextWriter.WriteEndDocument();
		xmlTextWriter.Flush();
		memoryStream.Seek(0L, SeekOrigin.Begin);
		StreamReader streamReader = new StreamReader(memoryStream, Encoding.UTF8);
		string result = streamReader.ReadToEnd();
		xmlTextWriter.Close();
		streamReader.Close();
		return result;
	}

	/// <summary>
	/// Reads only the first DAV:prop block; the break ends the scan after it. Only properties with
	/// no namespace, plus one listed name, are kept. Format comes from the dt attribute, or is
	/// empty if there is none, and Alias holds the inner XML.
	/// </summary>
	private static DataTypeResolver[] ReadProperties(Stream stream)
	{
		using (XmlTextReader xmlTextReader = new XmlTextReader(stream))
		{
			ArrayList arrayList = new ArrayList();
			xmlTextReader.WhitespaceHandling = WhitespaceHandling.None;
			while (xmlTextReader.Read())
			{
				if (xmlTextReader.LocalName == "prop")
				{
					if (xmlTextReader.NamespaceURI == "DAV:")
					{
						int depth = xmlTextReader.Depth + 1;
						if (!xmlTextReader.Read())
						{
							continue;
						}
						while (xmlTextReader.Depth == depth)
						{
							string text = xmlTextReader.NamespaceURI;
							DataTypeResolver property = new DataTypeResolver();
							property.Name = DecodeHexEscapes(xmlTextReader.LocalName);
							string attribute = xmlTextReader.GetAttribute("dt", "urn:uuid:c2f41010-65b3-11d1-a29f-00aa00c14882/");
							if (attribute != null)
							{
								property.Format = attribute;
							}
							else
							{
								property.Format = string.Empty;
							}
							property.Alias = xmlTextReader.ReadInnerXml();
							if (property.Name == "outlookmessageclass" || string.IsNullOrEmpty(text))
							{
								arrayList.Add(property);
							}
						}
						break;
					}
				}
			}
			return (DataTypeResolver[])arrayList.ToArray(typeof(DataTypeResolver));
		}
	}

	private static string DecodeHexEscapes(string name)
	{
		StringBuilder stringBuilder = new StringBuilder();
		// The capture group keeps each _xHHHH_ token in the split result. For example, "a_x0020_b"
		// splits into "a", "_x0020_" and "b", and is rebuilt as "a b".
		string[] array = Regex.Split(name, "(_x[0-9A-Fa-f]+_)");
		for (int i = 0; i < array.Length; i++)
		{
			string text = array[i];
			if (!string.IsNullOrEmpty(text))
			{
				if (Regex.IsMatch(text, "^_x[0-9A-Fa-f]+_$"))
				{
					// The digits between "_x" and the final "_" are parsed as a 16-bit value. More
					// than four significant hex digits throws OverflowException.
					ushort value = ushort.Parse(text.Substring(2, text.Length - 3), NumberStyles.HexNumber);
					// The value's bytes are decoded as one UTF-16 code unit. This assumes
					// BitConverter produces little-endian bytes, to match Encoding.Unicode.
					stringBuilder.Append(Encoding.Unicode.GetString(BitConverter.GetBytes(value)));
				}
				else
				{
					stringBuilder.Append(text);
				}
			}
		}
		return stringBuilder.ToString();
	}

	protected override void OnStateChanged(bool value)
	{
		return;
	}
}
