/*
 * Static helpers that write an XmlElement tree back to a string without certain attributes, strip
 * set substrings from text, and open or advance readers over named parts of a record table.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Xml;

internal abstract class XmlElementSerializer
{
	protected XmlElementSerializer()
	{
	}

	/// <summary>
	/// Removes four set substrings in turn; each pass works on the result of the pass before.
	/// </summary>
	internal static string RemoveNoiseChars(string text)
	{
		text = text.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0xc), "");
		text = text.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0xc), "");
		text = text.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0xc), "");
		text = text.Replace(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 0xc), "");
		return text;
	}

	internal static string ToXmlString(XmlElement element)
	{
		MemoryStream stream = new MemoryStream();
		XmlTextWriter writer = new XmlTextWriter(stream, Encoding.UTF8);
		XmlElementSerializer.WriteElement(writer, element);
		writer.Flush();
		stream.Flush();
		// GetBuffer can be longer than the stream, so only Length bytes are used.
		int length = (int) stream.Length;
		byte[] buffer = stream.GetBuffer();
		stream.Close();
		writer = null;
		stream = null;
		// Skips the first three bytes, the size of the UTF-8 byte-order mark that Encoding.UTF8
		// carries, so the string starts at the element.
		return Encoding.UTF8.GetString(buffer, 3, length - 3);
	}

	/// <summary>
	/// Child elements go back through WriteElement so their attributes are filtered too; text and
	/// other nodes are copied as they are.
	/// </summary>
	private static void WriteChildNodes(XmlTextWriter writer, XmlElement element)
	{
		IEnumerator enumerator = element.GetEnumerator();
		while (enumerator.MoveNext())
		{
			XmlNode current = (XmlNode) enumerator.Current;
			if (current is XmlElement)
			{
				XmlElementSerializer.WriteElement(writer, (XmlElement) current);
			}
			else
			{
				current.WriteTo(writer);
			}
		}
	}

	private static void WriteElement(XmlTextWriter writer, XmlElement element)
	{
		writer.WriteStartElement(element.Name);
		if (element.HasAttributes)
		{
			XmlAttributeCollection collection = element.Attributes;
			for (int i = 0; i < collection.Count; i++)
			{
				string name = collection[i].Name;
				// Attributes whose names equal any of five set strings are left out of the output.
				if ((name != null)
					&& ((name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12))
						|| (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12))
						|| (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12))
						|| (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12))
						|| (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12))))
				{
					continue;
				}
				collection[i].WriteTo(writer);
			}
		}
		// An element written as self-closing stays self-closing; any other element gets a full end
		// tag even with no children.
		if (element.IsEmpty)
		{
			writer.WriteEndElement();
		}
		else
		{
			XmlElementSerializer.WriteChildNodes(writer, element);
			writer.WriteFullEndElement();
		}
	}

	internal static bool ValidateXmlReader(XmlTextReader reader)
	{
		return XmlHelper.AdvanceToElement(reader);
	}

	internal static XmlTextReader OpenXmlReader(RecordTable6 table, string name)
	{
		return XmlHelper.OpenPackageXmlReader(table, name);
	}
}
