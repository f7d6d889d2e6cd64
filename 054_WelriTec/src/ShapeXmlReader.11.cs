/*
 * Reads table settings from an XML reader into document formatting objects: a look flag stored
 * either as its own attribute or as one bit of a hex value, padding values for four sides, and a
 * row alignment. The two padding readers walk the children of the current element and convert each
 * recognised side with ReadTwentiethAttribute. They store a side only when a value came back.
 * ResolvePaddings picks which Paddings object of a table, row or cell receives the values, using
 * the flags isInHeader, hasPendingBreak and isCellTracked. The caller must place the reader on the
 * start element first.
 */
using System;


using WelriTec;

using WelriTec.Fields;

using System.Xml;

using WelriTec.Formatting;

using System.Security.Cryptography;



using WelriTec.Documents;

using WelriTec.Interface;

partial class ShapeXmlReader : IDisposable
{
	private string ReadTableLook(System.Xml.XmlReader reader, string attributeName)
	{
		// A directly named attribute takes priority, and its text is returned as is.
		string value = reader.GetAttribute(attributeName, Spire.CompoundFile.Doc.ClipboardData.b("", 14));

		if (value != null)
		{
			return value;
		}

		// Fallback: a single hex-encoded value that packs several flags, one bit each.
		string input = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 14), Spire.CompoundFile.Doc.ClipboardData.b("", 14));

		// When neither attribute exists, value is still null, so the result is null.
		if (input == null)
		{
			return value;
		}

		// Example: hex "4A0" is 1184, which gives the binary "10010100000". PadLeft keeps at least
		// 11 digits, so the Substring indexes below count from the most significant of 11 bits.
		// Values above 0x7FF give longer strings and shift those positions. Input that is not
		// valid hex makes Convert.ToInt32 throw.
		string bits = Convert.ToString(Convert.ToInt32(input, 16), 2).PadLeft(11, '0');

		if (attributeName == null)
		{
			return value;
		}

		if (attributeName == Spire.CompoundFile.Doc.ClipboardData.b("", 14))
		{
			// Each recognised name picks one character, "0" or "1". For "4A0", index 5 gives "1".
			return bits.Substring(5, 1);
		}

		if (attributeName == Spire.CompoundFile.Doc.ClipboardData.b("", 14))
		{
			return bits.Substring(4, 1);
		}

		if (attributeName == Spire.CompoundFile.Doc.ClipboardData.b("", 14))
		{
			return bits.Substring(3, 1);
		}

		if (attributeName == Spire.CompoundFile.Doc.ClipboardData.b("", 14))
		{
			return bits.Substring(2, 1);
		}

		if (attributeName == Spire.CompoundFile.Doc.ClipboardData.b("", 14))
		{
			return bits.Substring(1, 1);
		}

		if (attributeName == Spire.CompoundFile.Doc.ClipboardData.b("", 14))
		{
			return bits.Substring(0, 1);
		}

		// A name that matches no known flag gives null, the same as a missing attribute.
		return value;
	}

	private void ReadCellPaddings(System.Xml.XmlReader reader, Paddings paddings)
	{
		// float.MaxValue marks "no value read", so a side is set only when parsing succeeded.
		float num = float.MaxValue;

		// Two element names are accepted; any other name means the reader is misplaced and throws
		// XmlException.
		if ((reader.LocalName != Spire.CompoundFile.Doc.ClipboardData.b("", 0)) && (reader.LocalName != Spire.CompoundFile.Doc.ClipboardData.b("", 0)))
		{
			throw new XmlException(Spire.CompoundFile.Doc.ClipboardData.b("", 0));
		}

		string localName = reader.LocalName;

		// An empty element has no side children, so the Paddings object is left unchanged.
		if (reader.IsEmptyElement)
		{
			return;
		}

		reader.Read();

		SkipWhitespace(reader);

		// The loop stops at the first end element it meets, or at any node named like the outer
		// element.
		while (reader.NodeType != System.Xml.XmlNodeType.EndElement && reader.LocalName != localName)
		{
			if (reader.NodeType == System.Xml.XmlNodeType.Element)
			{
				string localName2 = reader.LocalName;

				if (localName2 != null)
				{
					if (localName2 == Spire.CompoundFile.Doc.ClipboardData.b("", 0))
					{
						num = ReadTwentiethAttribute(reader, Spire.CompoundFile.Doc.ClipboardData.b("", 0), Spire.CompoundFile.Doc.ClipboardData.b("", 0));

						if (num != float.MaxValue)
						{
							paddings.Top = num;
						}
					}
					else if (localName2 == Spire.CompoundFile.Doc.ClipboardData.b("", 0))
					{
						num = ReadTwentiethAttribute(reader, Spire.CompoundFile.Doc.ClipboardData.b("", 0), Spire.CompoundFile.Doc.ClipboardData.b("", 0));

						if (num != float.MaxValue)
						{
							paddings.Left = num;
						}
					}
					else if (localName2 == Spire.CompoundFile.Doc.ClipboardData.b("", 0))
					{
						num = ReadTwentiethAttribute(reader, Spire.CompoundFile.Doc.ClipboardData.b("", 0), Spire.CompoundFile.Doc.ClipboardData.b("", 0));

						if (num != float.MaxValue)
						{
							paddings.Bottom = num;
						}
					}
					else if (localName2 == Spire.CompoundFile.Doc.ClipboardData.b("", 0))
					{
						num = ReadTwentiethAttribute(reader, Spire.CompoundFile.Doc.ClipboardData.b("", 0), Spire.CompoundFile.Doc.ClipboardData.b("", 0));

						if (num != float.MaxValue)
						{
							paddings.Right = num;
						}
					}
				}
			}

			// The reader advances one node at a time, so nested descendants are also visited and
			// matched by name.
			reader.Read();
		}
	}

	/// <summary>
	/// Works like ReadCellPaddings, but the target Paddings comes from the owner, and each matched
	/// child is skipped whole.
	/// </summary>
	private void ReadTablePaddings(System.Xml.XmlReader reader, IDocumentObject owner)
	{
		float num = float.MaxValue;

		Paddings paddings = ResolvePaddings(owner);

		if ((reader.LocalName != Spire.CompoundFile.Doc.ClipboardData.b("", 10)) && (reader.LocalName != Spire.CompoundFile.Doc.ClipboardData.b("", 10)))
		{
			throw new XmlException(Spire.CompoundFile.Doc.ClipboardData.b("", 10));
		}

		string localName = reader.LocalName;

		if (reader.IsEmptyElement)
		{
			return;
		}

		reader.Read();

		SkipWhitespace(reader);

		while (reader.NodeType != System.Xml.XmlNodeType.EndElement && reader.LocalName != localName)
		{
			// Text and whitespace nodes are stepped over one at a time.
			if (reader.NodeType != System.Xml.XmlNodeType.Element)
			{
				reader.Read();

				continue;
			}

			string localName2 = reader.LocalName;

			if (localName2 != null)
			{
				if (localName2 == Spire.CompoundFile.Doc.ClipboardData.b("", 10))
				{
					num = ReadTwentiethAttribute(reader, Spire.CompoundFile.Doc.ClipboardData.b("", 10), Spire.CompoundFile.Doc.ClipboardData.b("", 10));

					if (num != float.MaxValue)
					{
						paddings.Top = num;
					}
				}
				else if (localName2 == Spire.CompoundFile.Doc.ClipboardData.b("", 10))
				{
					num = ReadTwentiethAttribute(reader, Spire.CompoundFile.Doc.ClipboardData.b("", 10), Spire.CompoundFile.Doc.ClipboardData.b("", 10));

					if (num != float.MaxValue)
					{
						paddings.Left = num;
					}
				}
				else if (localName2 == Spire.CompoundFile.Doc.ClipboardData.b("", 10))
				{
					num = ReadTwentiethAttribute(reader, Spire.CompoundFile.Doc.ClipboardData.b("", 10), Spire.CompoundFile.Doc.ClipboardData.b("", 10));

					if (num != float.MaxValue)
					{
						paddings.Bottom = num;
					}
				}
				else if (localName2 == Spire.CompoundFile.Doc.ClipboardData.b("", 10))
				{
					num = ReadTwentiethAttribute(reader, Spire.CompoundFile.Doc.ClipboardData.b("", 10), Spire.CompoundFile.Doc.ClipboardData.b("", 10));

					if (num != float.MaxValue)
					{
						paddings.Right = num;
					}
				}
			}

			// Moves past the current element and its content before the next element is tested.
			ReadChildElements(reader);
		}
	}

	/// <summary>
	/// Returns null for owners that are not a table, row or cell. Each flag selects the tracked
	/// format over the normal one.
	/// </summary>
	private Paddings ResolvePaddings(IDocumentObject owner)
	{
		Paddings result = null;

		if (owner is Table)
		{
			if (isInHeader)
			{
				result = ((owner as Table).TrackTblFormat.Format.Paddings);
			}
			else
			{
				result = ((owner as Table).DocxTableFormat.Format.Paddings);
			}
		}
		else if (owner is TableRow)
		{
			if (hasPendingBreak)
			{
				result = ((owner as TableRow).TrackRowFormat.Paddings);
			}
			else
			{
				result = ((owner as TableRow).RowFormat.Paddings);
			}
		}
		else if (owner is TableCell)
		{
			if (isCellTracked)
			{
				result = ((owner as TableCell).TrackCellFormat.Paddings);
			}
			else
			{
				result = ((owner as TableCell).CellFormat.Paddings);
			}
		}

		return result;
	}

	/// <summary>
	/// A missing attribute or an unrecognised value both give RowAlignment.Left.
	/// </summary>
	private RowAlignment ReadRowAlignment(System.Xml.XmlReader reader)
	{
		RowAlignment rowAlignment = RowAlignment.Left;

		string attribute = reader.GetAttribute(Spire.CompoundFile.Doc.ClipboardData.b("", 1), Spire.CompoundFile.Doc.ClipboardData.b("", 1));

		if (attribute == null)
		{
			return RowAlignment.Left;
		}

		if (attribute == Spire.CompoundFile.Doc.ClipboardData.b("", 1))
		{
			return RowAlignment.Left;
		}

		if (attribute == Spire.CompoundFile.Doc.ClipboardData.b("", 1))
		{
			return RowAlignment.Center;
		}

		if (attribute == Spire.CompoundFile.Doc.ClipboardData.b("", 1))
		{
			return RowAlignment.Right;
		}

		return rowAlignment;
	}
}
