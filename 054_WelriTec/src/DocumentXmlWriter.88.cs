/*
 * Gathers attribute values from an XML stream into a list of names, and checks whether the styles
 * in msg hold a table style under any of four names. ReadStyleNames rewinds the stream first, so
 * it can reuse a stream that has already been read. The element table it uses is built once and
 * shared by all instances.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Spire.CompoundFile.Doc;
using WelriTec.Documents;

internal partial class DocumentXmlWriter : IDisposable
{
	private static Dictionary<string, int> elementIndexes;

	/// <summary>
	/// Fills HexDigits with 0 to 9 and then A to F, so each index equals the value of its digit.
	/// </summary>
	static DocumentXmlWriter()
	{
		HexDigits = new char[] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', 'A', 'B', 'C', 'D', 'E', 'F' };
	}

	private List<string> ReadStyleNames(Stream stream)
	{
		stream.Position = 0L;
		XmlReader reader = TextFormatHelpers.OpenXmlReader(stream);
		List<string> names = new List<string>();
		bool added = false;
		do
		{
			added = false;
			reader.Read();
			string value = string.Empty;
			string extra = string.Empty;
			string localName = reader.LocalName;
			if (localName != null)
			{
				// Built on first use and then kept; it maps each of nine element names to the case
				// number the switch below acts on.
				if (elementIndexes == null)
				{
					Dictionary<string, int> indexes = new Dictionary<string, int>(9);
					indexes.Add(ClipboardData.b("", 16), 0);
					indexes.Add(ClipboardData.b("", 16), 1);
					indexes.Add(ClipboardData.b("", 16), 2);
					indexes.Add(ClipboardData.b("", 16), 3);
					indexes.Add(ClipboardData.b("", 16), 4);
					indexes.Add(ClipboardData.b("", 16), 5);
					indexes.Add(ClipboardData.b("", 16), 6);
					indexes.Add(ClipboardData.b("", 16), 7);
					indexes.Add(ClipboardData.b("", 16), 8);
					elementIndexes = indexes;
				}
				int index;
				if (elementIndexes.TryGetValue(localName, out index))
				{
					// Cases 0 to 6 read two attributes, case 7 reads one and case 8 reads four.
					switch (index)
					{
						case 0:
						case 1:
						case 2:
						case 3:
						case 4:
						case 5:
						case 6:
							value = reader.GetAttribute(ClipboardData.b("", 16), ClipboardData.b("", 16));
							extra = reader.GetAttribute(ClipboardData.b("", 16), ClipboardData.b("", 16));
							break;
						case 7:
							value = reader.GetAttribute(ClipboardData.b("", 16), ClipboardData.b("", 16));
							break;
						case 8:
							value = reader.GetAttribute(ClipboardData.b("", 16), ClipboardData.b("", 16));
							if (!string.IsNullOrEmpty(value))
							{
								names.Add(value);
							}
							value = reader.GetAttribute(ClipboardData.b("", 16), ClipboardData.b("", 16));
							if (!string.IsNullOrEmpty(value))
							{
								names.Add(value);
							}
							value = reader.GetAttribute(ClipboardData.b("", 16), ClipboardData.b("", 16));
							if (!string.IsNullOrEmpty(value))
							{
								names.Add(value);
							}
							value = reader.GetAttribute(ClipboardData.b("", 16), ClipboardData.b("", 16));
							if (!string.IsNullOrEmpty(value))
							{
								names.Add(value);
							}
							// Case 8 has already stored its own values. This flag keeps the last
							// one from being added again below, so an element with all four
							// attributes yields four entries, not five.
							added = true;
							break;
					}
				}
			}
			if (!string.IsNullOrEmpty(value) && !added)
			{
				names.Add(value);
			}
			if (!string.IsNullOrEmpty(extra))
			{
				names.Add(extra);
			}
		}
		while (!reader.EOF);
		// Order and duplicates are kept. The list is empty if no matching element has a non-empty
		// attribute.
		return names;
	}

	/// <summary>
	/// Tries four names in turn and returns true at the first one that is a table style. A name
	/// found as another style type does not end the search.
	/// </summary>
	private bool HasTableStyle()
	{
		Style style = this.msg.Styles.FindByName(ClipboardData.b("", 18));
		if (style != null && style.StyleType == StyleType.TableStyle)
		{
			return true;
		}
		style = this.msg.Styles.FindByName(ClipboardData.b("", 18));
		if (style != null && style.StyleType == StyleType.TableStyle)
		{
			return true;
		}
		style = this.msg.Styles.FindByName(ClipboardData.b("", 18));
		if (style != null && style.StyleType == StyleType.TableStyle)
		{
			return true;
		}
		style = this.msg.Styles.FindByName(ClipboardData.b("", 18));
		if (style != null && style.StyleType == StyleType.TableStyle)
		{
			return true;
		}
		return false;
	}
}
