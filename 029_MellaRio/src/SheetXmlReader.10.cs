/*
 * Reads one XML element into a properties object taken from the registry's host. ReadRootElement
 * runs first: it sets whitespace handling, atomizes the namespace strings in the reader's name
 * table and rejects an unexpected root. Each child element's local name is then looked up in a
 * shared name-to-index table built on first use, and the index picks one of fourteen setter calls.
 * Numeric children go through ReadInt32Element, whose -1 failure result makes the loop skip the
 * setter. Unknown names and non-element nodes are skipped whole.
 */
using System.Collections.Generic;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;
#pragma warning disable 1591
#pragma warning disable 282
#pragma warning disable 108

internal partial class SheetXmlReader
{
	private SheetRegistry registry;
	/// <summary>
	/// Atomized through the reader's NameTable, so it can be compared by reference with the
	/// reader's NamespaceURI.
	/// </summary>
	private string rootNamespace;
	private string secondaryNamespace;

	internal SheetXmlReader(SheetRegistry registry)
	{
		this.registry = registry;
	}

	/// <summary>
	/// Stops at the root's end tag; every branch consumes the current child through
	/// ReadElementString or Skip, so the loop always advances.
	/// </summary>
	internal void ReadSheetElement(System.Xml.XmlTextReader reader)
	{
		this.ReadRootElement(reader);
		if (reader.IsEmptyElement)
		{
			return;
		}
		CoreProperties properties = this.registry.Host.acym().rfk();
		// Moves past the root start tag so the loop begins at the first child.
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			// Skips whitespace, comments and processing instructions; any remaining non-element
			// node is skipped.
			reader.MoveToContent();
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			string name = reader.LocalName;
			if (name == null)
			{
				reader.Skip();
				continue;
			}
			// Built only once and kept in a static field, so later calls and other readers reuse
			// it.
			if (FunctionTable.azja == null)
			{
				Dictionary<string, int> dictionary = new Dictionary<string, int>(14);
				dictionary.Add(RecordTableEnumerator.b("", 8), 0);
				dictionary.Add(RecordTableEnumerator.b("", 8), 1);
				dictionary.Add(RecordTableEnumerator.b("", 8), 2);
				dictionary.Add(RecordTableEnumerator.b("", 8), 3);
				dictionary.Add(RecordTableEnumerator.b("", 8), 4);
				dictionary.Add(RecordTableEnumerator.b("", 8), 5);
				dictionary.Add(RecordTableEnumerator.b("", 8), 6);
				dictionary.Add(RecordTableEnumerator.b("", 8), 7);
				dictionary.Add(RecordTableEnumerator.b("", 8), 8);
				dictionary.Add(RecordTableEnumerator.b("", 8), 9);
				dictionary.Add(RecordTableEnumerator.b("", 8), 10);
				dictionary.Add(RecordTableEnumerator.b("", 8), 11);
				dictionary.Add(RecordTableEnumerator.b("", 8), 12);
				dictionary.Add(RecordTableEnumerator.b("", 8), 13);
				FunctionTable.azja = dictionary;
			}
			int index;
			if (!FunctionTable.azja.TryGetValue(name, out index))
			{
				reader.Skip();
				continue;
			}
			int value;
			switch (index)
			{
				case 0:
					properties.aycm(reader.ReadElementString());
					break;
				case 1:
					properties.aycj(reader.ReadElementString());
					break;
				case 2:
					properties.aycq(reader.ReadElementString());
					break;
				case 3:
					properties.aycg(reader.ReadElementString());
					break;
				// The parsed double is truncated by the int cast, so a parsed 3.7 becomes 3; a
				// parse failure is swallowed and no setter is called.
				case 4:
				{
					string text = reader.ReadElementString();
					try
					{
						properties.aycu((int) CellTokenMapper.ParseDouble(text));
					}
					catch
					{
					}
					break;
				}
				case 5:
					value = this.ReadInt32Element(reader);
					// Because -1 also marks a parse failure, a literal -1 in the document is
					// ignored too.
					if (value != -1)
					{
						properties.__n5feceb66ffc86f38d952786c(value);
					}
					break;
				case 6:
					properties.aycz(reader.ReadElementString());
					break;
				case 7:
					value = this.ReadInt32Element(reader);
					if (value != -1)
					{
						properties.aycz(value);
					}
					break;
				case 8:
					value = this.ReadInt32Element(reader);
					if (value != -1)
					{
						properties.aycq(value);
					}
					break;
				case 9:
					value = this.ReadInt32Element(reader);
					if (value != -1)
					{
						properties.ayci(value);
					}
					break;
				case 10:
					value = this.ReadInt32Element(reader);
					if (value != -1)
					{
						properties.aycj(value);
					}
					break;
				case 11:
					value = this.ReadInt32Element(reader);
					if (value != -1)
					{
						properties.aycs(value);
					}
					break;
				case 12:
					value = this.ReadInt32Element(reader);
					if (value != -1)
					{
						// The value is divided as a double, so 90 becomes 1.5.
						properties.__n5feceb66ffc86f38d952786c(value / 60d);
					}
					break;
				case 13:
					value = this.ReadInt32Element(reader);
					if (value != -1)
					{
						properties.aycf(value);
					}
					break;
				default:
					reader.Skip();
					break;
			}
		}
	}

	/// <summary>
	/// Consumes the element and returns -1 if parsing throws for any reason.
	/// </summary>
	private int ReadInt32Element(XmlTextReader reader)
	{
		string str = reader.ReadElementString();
		int result;
		try
		{
			result = CellTokenMapper.ParseInt32(str);
		}
		catch
		{
			result = -1;
		}
		return result;
	}

	private void ReadRootElement(XmlTextReader reader)
	{
		reader.WhitespaceHandling = WhitespaceHandling.Significant;
		XmlNameTable xmlNameTable = reader.NameTable;
		this.rootNamespace = xmlNameTable.Add(RecordTableEnumerator.b("", 4));
		this.secondaryNamespace = xmlNameTable.Add(RecordTableEnumerator.b("", 4));
		reader.MoveToContent();
		// Reference comparison holds only because both strings come from the same name table; a
		// mismatch raises RecordException with InvalidFormat.
		if (reader.NodeType != XmlNodeType.Element
			|| !object.ReferenceEquals(reader.NamespaceURI, this.rootNamespace)
			|| reader.LocalName != RecordTableEnumerator.b("", 4))
		{
			throw new RecordException(ErrorCode.InvalidFormat, RecordTableEnumerator.b("", 4));
		}
	}
}
