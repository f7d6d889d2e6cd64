/*
 * Writes footnotes and endnotes into their own XML part of the package, and writes SEQ caption
 * fields. While the body is written, WriteFootnote stores each note in a dictionary keyed by the
 * running indentLevel counter and emits an inline reference carrying that same number. SaveNotes
 * later builds the note part: a fixed header with two preset entries, any stored XML streams
 * copied through WriteXmlPart with their ids rewritten, then each stored note body. SaveNotes
 * replaces the shared writer field with one over a memory stream, and WriteNotesHeader replaces
 * namespaceMap, so later writes go to the note part.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class DocxPackageWriter : IDisposable
{
	#region Footnote/Endnote Body
	//Export the Footnote/Endnote
	private void WriteFootnote(Footnote footnote)
	{
		footnote.PrepareSectionIndex();
		bool isEndnote = footnote.FootnoteType == WelriTec.FootnoteType.Endnote;
		if (!isEndnote)
		{
			EnsureFootnotePart(true);
			footnotePending = true;
			// The key is the current indentLevel, which is also written as the reference id below,
			// so the note body and its reference share one number. Dictionary.Add throws on a
			// repeated key, and the increment after the reference keeps keys distinct between
			// calls.
			FootnoteMap().Add(indentLevel, footnote);
		}
		else
		{
			EnsureEndnotePart(true);
			hasFootnotes = true;
			EndnoteMap().Add(indentLevel, footnote);
		}

		// Opens the outer element and gives it the marker's character formatting, so the reference
		// mark is styled like the marker.
		writer.WriteStartElement(BookmarkStart.b("", 0), namespaceMap[BookmarkStart.b("", 0)]);
		WriteCharacterProperties(footnote.MarkerCharacterFormat);

		string referenceName;
		if (isEndnote)
		{
			referenceName = BookmarkStart.b("", 0);
		}
		else
		{
			referenceName = BookmarkStart.b("", 0);
		}
		writer.WriteStartElement(referenceName, namespaceMap[BookmarkStart.b("", 0)]);

		string markerFlag;
		// The flag written on the reference depends on whether the note is numbered automatically
		// or uses a custom mark.
		if (footnote.IsAutoNumbered)
		{
			markerFlag = BookmarkStart.b("", 0);
		}
		else
		{
			markerFlag = BookmarkStart.b("", 0);
		}
		writer.WriteAttributeString(BookmarkStart.b("", 0), namespaceMap[BookmarkStart.b("", 0)], markerFlag);
		// Example: with indentLevel at 3, the reference carries "3", the note is stored under key
		// 3, and the counter then becomes 4.
		writer.WriteAttributeString(BookmarkStart.b("", 0), namespaceMap[BookmarkStart.b("", 0)], indentLevel.ToString());
		writer.WriteEndElement();
		indentLevel++;

		// For a custom mark, a symbol code takes priority over custom text; with neither, only the
		// reference element is written.
		if (!footnote.IsAutoNumbered)
		{
			if (footnote.SymbolCode != 0)
			{
				writer.WriteStartElement(BookmarkStart.b("", 0), namespaceMap[BookmarkStart.b("", 0)]);
				// The code goes out as upper-case hex after a prefix, for example SymbolCode 42
				// becomes "2A".
				writer.WriteAttributeString(BookmarkStart.b("", 0), namespaceMap[BookmarkStart.b("", 0)], BookmarkStart.b("", 0) + Convert.ToString(footnote.SymbolCode, 16).ToUpper());
				writer.WriteAttributeString(BookmarkStart.b("", 0), namespaceMap[BookmarkStart.b("", 0)], footnote.SymbolFontName);
				writer.WriteEndElement();
			}
			else if (footnote.CustomMarker != string.Empty && footnote.CustomMarker != BookmarkStart.b("", 0))
			{
				writer.WriteElementString(BookmarkStart.b("", 0), namespaceMap[BookmarkStart.b("", 0)], footnote.CustomMarker);
			}
		}
		// Closes the outer element opened at the start; the reference element was already closed
		// after its attributes.
		writer.WriteEndElement();
	}

	#endregion

	#region Body
	private void SaveNotes(bool isEndnote)
	{
		MemoryStream stream = new MemoryStream();
		string rootName = string.Empty;
		string noteName = string.Empty;
		// From here on every write call, including those in WriteNoteBody, lands in this part's
		// stream.
		writer = CreateWriter(stream);
		Dictionary<int, Footnote> notes = isEndnote ? endnotes : footnotes;

		if (notes != null)
		{
			if (!isEndnote)
			{
				rootName = BookmarkStart.b("", 10);
				noteName = BookmarkStart.b("", 10);
			}
			else
			{
				rootName = BookmarkStart.b("", 10);
				noteName = BookmarkStart.b("", 10);
			}
			WriteNotesHeader(rootName, noteName);

			// Stored XML streams are copied before the stored note bodies, and only when either
			// stored list has entries.
			if (document.FootnoteNodes2010.Count > 0 || document.EndnoteNodes2010.Count > 0)
			{
				WriteNoteParts(isEndnote);
			}

			foreach (int id in notes.Keys)
			{
				WriteNoteBody(notes[id], isEndnote, id);
			}
		}

		// Closes the root element that WriteNotesHeader leaves open.
		writer.WriteEndElement();
		// The flush puts all buffered output into the stream before the archive takes it.
		writer.Flush();

		// Each kind of note is added to the archive under its own entry name.
		if (!isEndnote)
		{
			archive.AddEntry(BookmarkStart.b("", 10), stream, false, FileAttributes.Archive);
		}
		else
		{
			archive.AddEntry(BookmarkStart.b("", 10), stream, false, FileAttributes.Archive);
		}
	}

	/// <summary>
	/// Copies each stored stream and gives it an id from the list at the same index. Streams past
	/// the end of that list are skipped: three streams and two ids copy only the first two.
	/// </summary>
	private void WriteNoteParts(bool isEndnote)
	{
		if (isEndnote)
		{
			for (int i = 0; i < document.EndnoteNodes2010.Count; i++)
			{
				if (i < blockOffsets.Count)
				{
					Stream part = document.EndnoteNodes2010[i];
					WriteXmlPart(part, blockOffsets[i].ToString());
				}
			}
		}
		else
		{
			for (int i = 0; i < document.FootnoteNodes2010.Count; i++)
			{
				if (i < blockLengths.Count)
				{
					Stream part = document.FootnoteNodes2010[i];
					WriteXmlPart(part, blockLengths[i].ToString());
				}
			}
		}
	}

	//Export the content of footnote, endnote xml file
	private void WriteXmlPart(Stream stream, string id)
	{
		// Rewinding lets a stream that has already been read be read again from the start.
		stream.Position = 0;
		XmlReader reader = XmlReaderFactory.Create(stream);

		while (reader.Read())
		{
			switch (reader.NodeType)
			{
				case XmlNodeType.Element:
					writer.WriteStartElement(reader.Prefix, reader.LocalName, reader.NamespaceURI);
					// Attributes are copied only for elements whose name matches; every other
					// element is written without its attributes.
					if (reader.LocalName == BookmarkStart.b("", 1) || reader.LocalName == BookmarkStart.b("", 1))
					{
						for (int i = 0; i < reader.AttributeCount; i++)
						{
							reader.MoveToAttribute(i);
							if (reader.LocalName == BookmarkStart.b("", 1))
							{
								// An attribute with the id name is replaced by the supplied id,
								// and only when it had a non-empty value; an empty one is dropped.
								if (reader.Value != null && reader.Value.Length > 0)
								{
									writer.WriteAttributeString(reader.Prefix, reader.LocalName, reader.NamespaceURI, id);
								}
							}
							else
							{
								writer.WriteAttributeString(reader.Prefix, reader.LocalName, reader.NamespaceURI, reader.Value);
							}
						}
					}
					// The reader gives no EndElement node for a self-closing element, so its end
					// is written here instead.
					if (reader.IsEmptyElement)
					{
						writer.WriteEndElement();
					}
					break;
				// Only text, significant whitespace and element nodes are copied; comments,
				// processing instructions and other node types are dropped.
				case XmlNodeType.Text:
					writer.WriteString(reader.Value);
					break;
				case XmlNodeType.SignificantWhitespace:
					writer.WriteWhitespace(reader.Value);
					break;
				case XmlNodeType.EndElement:
					writer.WriteEndElement();
					break;
			}
		}
	}

	private void WriteNotesHeader(string rootName, string noteName)
	{
		// The namespace table is replaced here, and every element written afterwards for this part
		// resolves its namespaces from it.
		namespaceMap = document.DocxNameSpace.GetNamespaceTables()[BookmarkStart.b("", 6)];
		// The root carries ten namespace declaration attributes and stays open for the note
		// bodies.
		writer.WriteStartElement(BookmarkStart.b("", 6), rootName, namespaceMap[BookmarkStart.b("", 6)]);
		writer.WriteAttributeString(BookmarkStart.b("", 6), BookmarkStart.b("", 6), null, namespaceMap[BookmarkStart.b("", 6)]);
		writer.WriteAttributeString(BookmarkStart.b("", 6), BookmarkStart.b("", 6), null, namespaceMap[BookmarkStart.b("", 6)]);
		writer.WriteAttributeString(BookmarkStart.b("", 6), BookmarkStart.b("", 6), null, namespaceMap[BookmarkStart.b("", 6)]);
		writer.WriteAttributeString(BookmarkStart.b("", 6), BookmarkStart.b("", 6), null, namespaceMap[BookmarkStart.b("", 6)]);
		writer.WriteAttributeString(BookmarkStart.b("", 6), BookmarkStart.b("", 6), null, namespaceMap[BookmarkStart.b("", 6)]);
		writer.WriteAttributeString(BookmarkStart.b("", 6), BookmarkStart.b("", 6), null, namespaceMap[BookmarkStart.b("", 6)]);
		writer.WriteAttributeString(BookmarkStart.b("", 6), BookmarkStart.b("", 6), null, namespaceMap[BookmarkStart.b("", 6)]);
		writer.WriteAttributeString(BookmarkStart.b("", 6), BookmarkStart.b("", 6), null, namespaceMap[BookmarkStart.b("", 6)]);
		writer.WriteAttributeString(BookmarkStart.b("", 6), BookmarkStart.b("", 6), null, namespaceMap[BookmarkStart.b("", 6)]);
		writer.WriteAttributeString(BookmarkStart.b("", 6), BookmarkStart.b("", 6), null, namespaceMap[BookmarkStart.b("", 6)]);

		// Two preset note entries come before any stored note, each holding three nested empty
		// elements and closed by four end calls.
		writer.WriteStartElement(BookmarkStart.b("", 6), noteName, namespaceMap[BookmarkStart.b("", 6)]);
		writer.WriteAttributeString(BookmarkStart.b("", 6), namespaceMap[BookmarkStart.b("", 6)], BookmarkStart.b("", 6));
		writer.WriteAttributeString(BookmarkStart.b("", 6), namespaceMap[BookmarkStart.b("", 6)], BookmarkStart.b("", 6));
		writer.WriteStartElement(BookmarkStart.b("", 6), namespaceMap[BookmarkStart.b("", 6)]);
		writer.WriteStartElement(BookmarkStart.b("", 6), namespaceMap[BookmarkStart.b("", 6)]);
		writer.WriteStartElement(BookmarkStart.b("", 6), namespaceMap[BookmarkStart.b("", 6)]);
		writer.WriteEndElement();
		writer.WriteEndElement();
		writer.WriteEndElement();
		writer.WriteEndElement();

		writer.WriteStartElement(BookmarkStart.b("", 6), noteName, namespaceMap[BookmarkStart.b("", 6)]);
		writer.WriteAttributeString(BookmarkStart.b("", 6), namespaceMap[BookmarkStart.b("", 6)], BookmarkStart.b("", 6));
		writer.WriteAttributeString(BookmarkStart.b("", 6), namespaceMap[BookmarkStart.b("", 6)], BookmarkStart.b("", 6));
		writer.WriteStartElement(BookmarkStart.b("", 6), namespaceMap[BookmarkStart.b("", 6)]);
		writer.WriteStartElement(BookmarkStart.b("", 6), namespaceMap[BookmarkStart.b("", 6)]);
		writer.WriteStartElement(BookmarkStart.b("", 6), namespaceMap[BookmarkStart.b("", 6)]);
		writer.WriteEndElement();
		writer.WriteEndElement();
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	/// <summary>
	/// The id attribute uses the dictionary key, which matches the number written on the inline
	/// reference.
	/// </summary>
	private void WriteNoteBody(Footnote note, bool isEndnote, int id)
	{
		if (isEndnote)
		{
			writer.WriteStartElement(BookmarkStart.b("", 4), namespaceMap[BookmarkStart.b("", 4)]);
		}
		else
		{
			writer.WriteStartElement(BookmarkStart.b("", 4), namespaceMap[BookmarkStart.b("", 4)]);
		}
		writer.WriteAttributeString(BookmarkStart.b("", 4), namespaceMap[BookmarkStart.b("", 4)], id.ToString());

		// Each body region of the note is written with the shared body writer, passing false.
		foreach (BodyRegion region in note.TextBody.Items)
		{
			WriteBodyRegion(region, false);
		}

		writer.WriteEndElement();
	}

	#endregion

	#region Caption/Body
	/// <summary>
	/// Writes only the field's begin marker and its instruction; the attribute value "true" is
	/// added only for a locked field.
	/// </summary>
	private void WriteSequenceField(SequenceField field)
	{
		writer.WriteStartElement(BookmarkStart.b("", 7), BookmarkStart.b("", 7), namespaceMap[BookmarkStart.b("", 7)]);
		writer.WriteStartElement(BookmarkStart.b("", 7), BookmarkStart.b("", 7), namespaceMap[BookmarkStart.b("", 7)]);
		writer.WriteAttributeString(BookmarkStart.b("", 7), BookmarkStart.b("", 7), namespaceMap[BookmarkStart.b("", 7)], "begin");

		if (field.IsLocked)
			writer.WriteAttributeString(BookmarkStart.b("", 7), BookmarkStart.b("", 7), namespaceMap[BookmarkStart.b("", 7)], "true");

		writer.WriteEndElement();
		writer.WriteEndElement();

		writer.WriteStartElement(BookmarkStart.b("", 7), BookmarkStart.b("", 7), namespaceMap[BookmarkStart.b("", 7)]);
		WriteSequenceInstruction(field);
		writer.WriteEndElement();
	}

	private void WriteSequenceInstruction(SequenceField field)
	{
		StringBuilder instrTextStr = new StringBuilder();

		// Example: caption "Figure" with upper-case text format and Number numbering gives " SEQ
		// Figure " plus the two switches, each followed by a space. A format with no switch still
		// adds its trailing space.
		instrTextStr.Append(@" SEQ ");
		instrTextStr.Append(field.CaptionName + @" ");
		instrTextStr.Append(GetTextFormatSwitch(field.TextFormat) + @" ");
		instrTextStr.Append(GetNumberingSwitch(field.NumberFormat) + @" ");
		writer.WriteStartElement(BookmarkStart.b("", 15), BookmarkStart.b("", 15), namespaceMap[BookmarkStart.b("", 15)]);
		// The attribute value "preserve" keeps the instruction's leading and trailing spaces when
		// it is written.
		writer.WriteAttributeString(BookmarkStart.b("", 15), BookmarkStart.b("", 15), null, "preserve");
		writer.WriteString(instrTextStr.ToString());
		writer.WriteEndElement();
	}

	/// <summary>
	/// Each listed text format maps to the escape marker plus its own switch; any other format
	/// gives an empty string.
	/// </summary>
	private string GetTextFormatSwitch(TextFormat textFormat)
	{
		switch (textFormat)
		{
			case TextFormat.Uppercase:
				return EscapeMarker + BookmarkStart.b("", 4);
			case TextFormat.Lowercase:
				return EscapeMarker + BookmarkStart.b("", 4);
			case TextFormat.FirstCapital:
				return EscapeMarker + BookmarkStart.b("", 4);
			case TextFormat.Titlecase:
				return EscapeMarker + BookmarkStart.b("", 4);
			default:
				break;
		}

		return string.Empty;
	}

	/// <summary>
	/// Number, Roman and Alphabetic each map to a switch; any other numbering format gives an empty
	/// string.
	/// </summary>
	private string GetNumberingSwitch(CaptionNumberingFormat numberFormat)
	{
		switch (numberFormat)
		{
			case CaptionNumberingFormat.Number:
				return EscapeMarker + BookmarkStart.b("", 18);
			case CaptionNumberingFormat.Roman:
				return EscapeMarker + BookmarkStart.b("", 18);
			case CaptionNumberingFormat.Alphabetic:
				return EscapeMarker + BookmarkStart.b("", 18);
		}
		return string.Empty;
	}
	#endregion
}
