/*
 * Writes paragraph and character property elements of a DOCX package through the shared `writer`,
 * with element and attribute names resolved through `BookmarkStart.b` and the `tagNames` table.
 * Each property writer first checks whether the format holds the property and writes nothing if it
 * does not. The revision helpers take ids from the shared `revisionCounter` through `NextId2` and
 * open a revision element without closing it, so every caller must issue the matching
 * `WriteEndElement` calls. Nested writes, such as a format revision wrapping earlier properties,
 * depend on this open-then-close order.
 */
using System;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class DocxPackageWriter : IDisposable
{
	#region Writing properties

	void WriteMirrorIndents(ParagraphFormat paragraphFormat)
	{
		int key = 11;
		// Nothing is written unless the property is stored on the format. A true flag yields the
		// bare element, and a false flag adds one attribute.
		if (!paragraphFormat.HasValue(1145))
		{
			return;
		}
		writer.WriteStartElement(BookmarkStart.b("", key), tagNames[BookmarkStart.b("", key)]);
		if (!paragraphFormat.MirrorIndents)
		{
			writer.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), tagNames[BookmarkStart.b("", key)], BookmarkStart.b("", key));
		}
		writer.WriteEndElement();
	}

	void WriteSuppressAutoHyphens(ParagraphFormat paragraphFormat)
	{
		int key = 16;
		// Same pattern as mirror indents: the element appears only when the value is stored, and
		// the attribute only when the flag is false.
		if (!paragraphFormat.HasValue(1410))
		{
			return;
		}
		writer.WriteStartElement(BookmarkStart.b("", key), tagNames[BookmarkStart.b("", key)]);
		if (!paragraphFormat.SuppressAutoHyphens)
		{
			writer.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), tagNames[BookmarkStart.b("", key)], BookmarkStart.b("", key));
		}
		writer.WriteEndElement();
	}

	internal string NextId2()
	{
		// Post-increment: with the counter at 5 this returns "5" and leaves 6, so each call during
		// one writer's life gives a new revision id.
		int id = revisionCounter;
		revisionCounter = id + 1;
		return id.ToString();
	}

	/// <summary>
	/// Writes the insert or delete revision mark of the item, if it has one.
	/// </summary>
	bool WriteRevisionMark(ParagraphBase item)
	{
		int key = 17;
		// Insert is checked before delete, so an item flagged as both gets only the insert mark. A
		// true result means an element was left open for the caller to close.
		if (item.IsInsertRevision)
		{
			WriteRevisionDetails(BookmarkStart.b("", key), item);
			return true;
		}
		if (item.IsDeleteRevision)
		{
			WriteRevisionDetails(BookmarkStart.b("", key), item);
			return true;
		}
		return false;
	}

	void WriteRevisionDetails(string elementName, ParagraphBase item)
	{
		int key = 14;
		// Opens the revision element and leaves it open. The caller writes any child content and
		// then closes it.
		writer.WriteStartElement(elementName, tagNames[BookmarkStart.b("", key)]);
		writer.WriteAttributeString(BookmarkStart.b("", key), tagNames[BookmarkStart.b("", key)], NextId2());

		// The insert-or-delete choice follows the character format's flag, not the item's own
		// flags. A null item counts as a delete and skips every revision lookup.
		bool isInsert = item != null ? item.CharacterFormat.IsInsertRevision : false;

		string revisionAuthor = null;
		if (item != null)
		{
			revisionAuthor = isInsert ? item.CharacterFormat.InsertRevision.GetAuthor() : item.CharacterFormat.DeleteRevision.GetAuthor();
		}

		string author;
		// Author falls back in order: the revision's own author, then the document's built-in
		// Author property, then an empty string. An empty result leaves the author attribute out.
		if (!string.IsNullOrEmpty(revisionAuthor))
		{
			author = revisionAuthor;
		}
		else if (document.BuiltinDocumentProperties != null)
		{
			author = document.BuiltinDocumentProperties.Author;
		}
		else
		{
			author = string.Empty;
		}

		if (!string.IsNullOrEmpty(author))
		{
			writer.WriteAttributeString(BookmarkStart.b("", key), tagNames[BookmarkStart.b("", key)], author);
		}

		// The date attribute needs a revision to read from, so a bare revision (null item) carries
		// only an id and possibly the document author.
		if (item != null)
		{
			DateTime date = isInsert ? item.CharacterFormat.InsertRevision.GetDate() : item.CharacterFormat.DeleteRevision.GetDate();
			writer.WriteAttributeString(BookmarkStart.b("", key), tagNames[BookmarkStart.b("", key)], NumberParser.FormatDateTime(date));
		}
	}

	void WriteBareRevision(string elementName)
	{
		// Passing null makes the element take its author from the document properties and omit any
		// date.
		WriteRevisionDetails(elementName, null);
	}

	void WriteRevisionRecord(string elementName, FormatRevision2 revision)
	{
		WriteRevisionFields(elementName, revision.GetAuthor(), revision.GetDate());
	}

	void WriteRevisionFields(string elementName, string author, DateTime date)
	{
		int key = 18;
		// Like WriteRevisionDetails, this leaves the element open. The author attribute is always
		// written here, even when the author is empty.
		writer.WriteStartElement(elementName, tagNames[BookmarkStart.b("", key)]);
		writer.WriteAttributeString(BookmarkStart.b("", key), tagNames[BookmarkStart.b("", key)], NextId2());
		writer.WriteAttributeString(BookmarkStart.b("", key), tagNames[BookmarkStart.b("", key)], author);
		writer.WriteAttributeString(BookmarkStart.b("", key), tagNames[BookmarkStart.b("", key)], NumberParser.FormatDateTime(date));
	}

	void WriteFormatRevision(ParagraphFormat paragraphFormat)
	{
		int key = 18;
		WriteRevisionRecord(BookmarkStart.b("", key), paragraphFormat.FormatRevision);
		// The earlier properties are nested inside the revision element. The two end calls close
		// this inner element first and then the revision element.
		writer.WriteStartElement(BookmarkStart.b("", key), tagNames[BookmarkStart.b("", key)]);
		WriteFormatBase(paragraphFormat.FormatRevision.GetFormat() as ParagraphFormat, null, true);
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	void WriteCharacterFormatRevision(CharacterFormat characterFormat)
	{
		int key = 6;
		WriteRevisionRecord(BookmarkStart.b("", key), characterFormat.FormatRevision);
		// The end call below closes the revision element opened above. This works only if
		// WriteRunProperties leaves its own elements balanced.
		WriteRunProperties(characterFormat.FormatRevision.GetFormat() as CharacterFormat);
		writer.WriteEndElement();
	}

	void WriteCharacterFormat(CharacterFormat characterFormat)
	{
		int key = 4;
		// Two elements are left open here: the bare revision and the one started next. The two end
		// calls close them in reverse order.
		WriteBareRevision(BookmarkStart.b("", key));
		writer.WriteStartElement(BookmarkStart.b("", key), tagNames[BookmarkStart.b("", key)]);
		if (characterFormat.HasValue(380) || characterFormat.HasValue(390))
		{
			WriteLocales(characterFormat);
		}
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes the stored XML element properties of the format.
	/// </summary>
	void WriteXmlProps(FormatBase format)
	{
		if (!format.HasXmlProps())
		{
			return;
		}
		int count = format.XmlProps.Count;
		for (int i = 0; i < count; i++)
		{
			XmlNode node = format.XmlProps[i];
			// Only element nodes are replayed, in stored order, to the underlying XmlWriter. Text,
			// comment and other node kinds are skipped.
			if (node.NodeType == XmlNodeType.Element)
			{
				node.WriteTo(writer.GetXmlWriter());
			}
		}
	}

	void WriteParagraphAlignment(ParagraphFormat paragraphFormat, IParagraphStyle style)
	{
		int key = 18;
		// This check uses HasKey where the other property writers use HasValue.
		if (!paragraphFormat.HasKey(1020))
		{
			return;
		}
		writer.WriteStartElement(BookmarkStart.b("", key), tagNames[BookmarkStart.b("", key)]);
		switch (paragraphFormat.HorizontalAlignment)
		{
			case HorizontalAlignment.Center:
				writer.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), tagNames[BookmarkStart.b("", key)], BookmarkStart.b("", key));
				break;
			case HorizontalAlignment.Right:
				writer.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), tagNames[BookmarkStart.b("", key)], BookmarkStart.b("", key));
				break;
			case HorizontalAlignment.Justify:
				writer.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), tagNames[BookmarkStart.b("", key)], BookmarkStart.b("", key));
				break;
			case HorizontalAlignment.Distribute:
				writer.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), tagNames[BookmarkStart.b("", key)], BookmarkStart.b("", key));
				break;
			case HorizontalAlignment.HightKashida:
				writer.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), tagNames[BookmarkStart.b("", key)], BookmarkStart.b("", key));
				break;
			case HorizontalAlignment.LowKashida:
				writer.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), tagNames[BookmarkStart.b("", key)], BookmarkStart.b("", key));
				break;
			case HorizontalAlignment.MediumKashida:
				writer.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), tagNames[BookmarkStart.b("", key)], BookmarkStart.b("", key));
				break;
			// Any alignment not listed above, left included, falls through to this default value.
			default:
				writer.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key), tagNames[BookmarkStart.b("", key)], BookmarkStart.b("", key));
				break;
		}
		writer.WriteEndElement();
	}

	void WriteParagraphIndents(ParagraphFormat paragraphFormat)
	{
		int key = 11;
		// The element is written only if at least one of the six indent keys is present. Each
		// attribute is then added on its own when its key is present.
		if (!paragraphFormat.HasKey(1160) && !paragraphFormat.HasKey(1150) && !paragraphFormat.HasKey(1170)
			&& !paragraphFormat.HasKey(1165) && !paragraphFormat.HasKey(1155) && !paragraphFormat.HasKey(1175))
		{
			return;
		}
		writer.WriteStartElement(BookmarkStart.b("", key), tagNames[BookmarkStart.b("", key)]);
		if (paragraphFormat.HasKey(1165))
		{
			// Character-unit indents are scaled by 100, so 1.5 characters is written as "150".
			writer.WriteAttributeString(BookmarkStart.b("", key), tagNames[BookmarkStart.b("", key)], FormatFloat(paragraphFormat.LeftIndentChars * 100f));
		}
		if (paragraphFormat.HasKey(1160))
		{
			// Plain indents are scaled by 20, so a left indent of 36 is written as "720".
			writer.WriteAttributeString(BookmarkStart.b("", key), tagNames[BookmarkStart.b("", key)], FormatFloat(paragraphFormat.LeftIndent * 20f));
		}
		if (paragraphFormat.HasKey(1155))
		{
			writer.WriteAttributeString(BookmarkStart.b("", key), tagNames[BookmarkStart.b("", key)], FormatFloat(paragraphFormat.RightIndentChars * 100f));
		}
		if (paragraphFormat.HasKey(1150))
		{
			writer.WriteAttributeString(BookmarkStart.b("", key), tagNames[BookmarkStart.b("", key)], FormatFloat(paragraphFormat.RightIndent * 20f));
		}
		if (paragraphFormat.HasKey(1175))
		{
			// A negative first-line value has its sign removed before writing, so -2 characters
			// becomes "200". Zero and positive values take the else branch unchanged.
			if (paragraphFormat.FirstLineIndentChars < 0f)
			{
				writer.WriteAttributeString(BookmarkStart.b("", key), tagNames[BookmarkStart.b("", key)], FormatFloat(-1f * paragraphFormat.FirstLineIndentChars * 100f));
			}
			else
			{
				writer.WriteAttributeString(BookmarkStart.b("", key), tagNames[BookmarkStart.b("", key)], FormatFloat(paragraphFormat.FirstLineIndentChars * 100f));
			}
		}
		if (paragraphFormat.HasKey(1170))
		{
			// Same sign handling for the plain first-line indent: -18 is written as "360", and 18
			// is also written as "360" but through the other branch.
			if (paragraphFormat.FirstLineIndent < 0f)
			{
				writer.WriteAttributeString(BookmarkStart.b("", key), tagNames[BookmarkStart.b("", key)], FormatFloat(-1f * paragraphFormat.FirstLineIndent * 20f));
			}
			else
			{
				writer.WriteAttributeString(BookmarkStart.b("", key), tagNames[BookmarkStart.b("", key)], FormatFloat(paragraphFormat.FirstLineIndent * 20f));
			}
		}
		writer.WriteEndElement();
	}

	#endregion
}
