/*
 * Turns the child elements of a run in the document XML into items in a ParagraphItemCollection.
 * ReadRunElement walks the run's children until the run's element name comes round again, hands
 * each known element to a helper or builds a text range itself, then appends the result and
 * applies revision marks. The current character format is shared state: it is saved on
 * charFormatStack on entry and restored on exit, and hasPendingRun lets a nested run re-read
 * through a copied stream inherit it. Local flags track a field begin and separator so pictures
 * between them are not added. ReadRuby and ReadDisplacedByCustomXml read smaller pieces of run
 * markup.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.IO;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Fields;
using WelriTec.Collections;
using WelriTec.Interface;

internal partial class DocxReader : IDisposable
{
	private DisplacedByCustomXml ReadDisplacedByCustomXml(XmlReader reader)
	{
		// A missing, empty or unrecognised attribute value all give DisplacedByCustomXml.None.
		string a = reader.GetAttribute("_attribute_01", attributeNames["_element3c78"]);
		if (string.IsNullOrEmpty(a))
		{
			return DisplacedByCustomXml.None;
		}
		if (a == "_value_01")
		{
		    return DisplacedByCustomXml.Next;
		}
		else if (a == "_value_02")
		{
		    return DisplacedByCustomXml.Prev;
		}
		return DisplacedByCustomXml.None;
	}

	private void ReadRunElement(XmlReader reader, ParagraphItemCollection items)
	{
        // Convenience overload: not a fold target, not math, and no ruby data, so every produced
        // item is appended to items.
        ReadRunElement(reader, items, false, false, null);
	}

	private void ReadRunElement(XmlReader reader, ParagraphItemCollection items, bool isFoldTarget, bool isOMath, RubyAnnotation formfieldData)
	{
		bool handled = false;
		bool fieldBegin = false;
		bool startForSeparate = false;
		MemoryStream stream = null;
		PictureParagraph pictureParagraph = null;
	    ParagraphBase paragraphBase = null;

	    // The reader may arrive on whitespace or other non-element nodes, so it is advanced to the
	    // run's start element first.
	    while (reader.NodeType != XmlNodeType.Element)
	    {
		    reader.Read();
	    }
	    // Returning before the push keeps charFormatStack balanced with the Pop at the end of the
	    // method.
	    if (reader.IsEmptyElement)
	    {
		    return;
	    }
	    // A clone is saved so that property changes made inside this run cannot alter the format
	    // restored afterwards; a null format is saved as null.
	    charFormatStack.Push(characterFormat != null ? (CharacterFormat)characterFormat.Clone() : characterFormat);
	    // hasPendingRun is true only during the nested re-read below, where the outer run's format
	    // must carry over instead of being cleared.
	    if (!hasPendingRun)
	    {
		    characterFormat = null;
	    }
	    reader.Read();
	    stream = null;
	    pictureParagraph = null;
	    SkipWhitespaceNodes(reader);

		// The loop stops when the run's element name is met again, normally its end tag; a nested
		// start tag with that name is handled after the switch.
		while (reader.LocalName != "_element13ac")
		{
			paragraphBase = null;
			handled = false;
			if (reader.NodeType == XmlNodeType.Element)
			{
				switch (reader.LocalName)
				{
					case "_element1e92":
					{
						Paragraph para = items.Owner is SDTInlineContent ? (items.Owner as SDTInlineContent).OwnerParagraph : items.Owner as Paragraph;
						// An empty properties element only creates a format when none exists yet;
						// an existing format is left as it is.
						if (!reader.IsEmptyElement || characterFormat == null)
						{
							characterFormat = characterFormat ?? new CharacterFormat(document);
							if (para != null && para.ParaStyle != null)
							{
								// The paragraph style's character format is applied before
								// ReadCharacterFormat reads the element's own settings.
								characterFormat.ApplyBase(para.ParaStyle.CharacterFormat);
							}
							ReadCharacterFormat(reader, characterFormat);
						}
						break;
					}
					case "_element_01":
					case "_element_02":
						paragraphBase = ReadTextRun(reader, items, formfieldData, isFoldTarget, isOMath);
						break;
					case "_element5c5c":
						// stream is passed by ref so picture data can reach a following shape
						// element, which consumes it and then clears it.
						paragraphBase = ReadPicture(reader, items, ref stream);
						pictureParagraph = paragraphBase as PictureParagraph;
						// A picture between a field begin and its separator is still kept in
						// pictureParagraph but is not added to items.
						if (fieldBegin && startForSeparate)
						{
							paragraphBase = null;
						}
						// handled skips the generic Read after the switch for elements whose
						// helper moves the reader itself.
						handled = true;
						break;
					case "_character4e43":
						paragraphBase = ParseParagraph(reader);
						handled = true;
						break;
					case "_element_03":
						paragraphBase = ParseShapeWithFormat(reader, items, stream, pictureParagraph, characterFormat);
						handled = true;
						stream = null;
						break;
					case "_element_04":
					case "_element_05":
						ReadBreak(reader, items);
						break;
					case "_element_06":
						ReadFieldInstruction(reader, items);
						handled = true;
						break;
					case "_element1f69":
					case "_element_07":
						ProcessFieldContent(reader, items);
						fieldBegun = false;
						break;
					case "_element49ac":
					case "_element98dd":
					{
						CharacterFormat markerFormat = characterFormat;
						paragraphBase = ReadFootnote(reader);
						if (markerFormat != null)
						{
							(paragraphBase as Footnote).MarkerCharacterFormat.ImportContainer(markerFormat);
						}
						break;
					}
					case "_element_08":
					case "_element_09":
						paragraphBase = CreateNoteMarkerRange();
						break;
					case "_element_10":
					{
						TabRelativeToPosition relativeTo = ParseTabRelativeTo(reader.GetAttribute("_attribute_02", attributeNames["_namespace_02"]));
						TabJustification justification = ParseTabJustification(reader.GetAttribute("_attribute_03", attributeNames["_namespace_03"]));
						TabLeader leader = ParseTabLeader(reader.GetAttribute("_attribute_04", attributeNames["_namespace_04"]));
						// Only centred and right alignments add a tab text range; a left alignment
						// adds neither a text item nor the tab stop below.
						if (justification == TabJustification.Centered || justification == TabJustification.Right)
						{
							paragraphBase = new TextRange(document);
							(paragraphBase as TextRange).IsPTab = true;
							ApplyRunText(paragraphBase as TextRange, '\t'.ToString(), characterFormat);
						}
						Paragraph tabParagraph = items.Owner is SDTInlineContent ? (items.Owner as SDTInlineContent).OwnerParagraph : items.Owner as Paragraph;
						if (tabParagraph != null && justification != TabJustification.Left)
						{
							Tab tab = new Tab(document, 0f, justification, leader);
							tab.TabRelativePosition = relativeTo;
							tab.IsPTab = true;
							tabParagraph.Format.Tabs.Add(tab);
							// Each paragraph is recorded once in paragraphs, however many of these
							// tabs it holds.
							if (!paragraphs.Contains(tabParagraph))
							{
								paragraphs.Add(tabParagraph);
							}
						}
						break;
					}
					case "_element_11":
						paragraphBase = new TextRange(document);
						ApplyRunText(paragraphBase as TextRange, '\t'.ToString(), characterFormat);
						break;
					case "_element_12":
						paragraphBase = ReadParagraphItem(reader, items);
						break;
					case "_element_13":
						paragraphBase = new TextRange(document);
						ApplyRunText(paragraphBase as TextRange, '\u001E'.ToString(), characterFormat);
						break;
					case "_element_14":
						paragraphBase = new TextRange(document);
						ApplyRunText(paragraphBase as TextRange, '\u001F'.ToString(), characterFormat);
						break;
					case "_element_15":
					{
						string commentKey = reader.GetAttribute("_attribute_05", attributeNames["_namespace_05"]);
						// An unknown comment key adds nothing; a known comment gets its start and
						// end marks only when the range index holds its id.
						if (CommentsById.ContainsKey(commentKey))
						{
							paragraphBase = CommentsById[commentKey];
							int commentId = (paragraphBase as Comment).Format.CommentId;
							if (CommentRangeIndex.Contains(commentId))
							{
								CommentMarkHolder marks = CommentRangeIndex.Get(commentId);
								(paragraphBase as Comment).CommentMarkEnd = marks.GetMarkEnd();
								(paragraphBase as Comment).CommentMarkStart = marks.GetMarkStart();
							}
						}
						break;
					}
					case "_element_16":
						fieldBegin = true;
						break;
					case "_element_17":
						if (fieldBegin)
						{
							startForSeparate = true;
						}
						break;
					case "_element_18":
						ReadEmbeddedContent(reader, items);
						break;
					case "_element32aa":
						paragraphBase = ReadRuby(reader, items);
						break;
					case "_element359d":
					{
						ITable table = CreateTable(items.Owner.Owner);
						ReadTable(reader, table as Table);
						// If rows were read, or the table is not among the owner's children, the
						// enclosing paragraph is removed; otherwise the empty table itself is
						// removed.
						if (table.Rows.Count > 0 || !items.Owner.Owner.ChildObjects.Contains(table))
						{
							items.Owner.Owner.ChildObjects.Remove(items.Owner);
						}
						else
						{
							items.Owner.Owner.ChildObjects.Remove(table);
						}
						break;
					}
				}

				if (!handled)
				{
					reader.Read();
					// A nested start tag with the run's name is copied to a memory stream and read
					// recursively, with hasPendingRun keeping the current format.
					if (reader.LocalName == "_element13ac" && reader.IsStartElement())
					{
						hasPendingRun = true;
						MemoryStream nestedStream = CaptureNodeToStream(reader);
						nestedStream.Position = 0L;
						XmlReader nestedReader = XmlReaderFactory.Create(nestedStream);
						ReadRunElement(nestedReader, items);
						hasPendingRun = false;
					}
				}
			}
			else if (reader.LocalName == "_element_19" && reader.NodeType == XmlNodeType.EndElement)
			{
				// Leaving this element clears both field flags, so later pictures are added again.
				fieldBegin = false;
				startForSeparate = false;
				reader.Read();
			}
			else
			{
				reader.Read();
			}

			SkipWhitespaceNodes(reader);
		    // When ruby data is supplied, items are not appended here; text runs receive the ruby
		    // data through ReadTextRun instead.
		    if (paragraphBase != null && formfieldData == null)
		    {
			    AddParagraphItem(paragraphBase, items);
			    ApplyRevisionMarks(paragraphBase);
			    // After an item is added while hasErrors is set, a FieldEnd mark is appended; it
			    // closes and pops the current field only when FieldStack is not empty.
			    if (hasErrors)
			    {
				    FieldMark fieldMark = new FieldMark(document, FieldMarkType.FieldEnd);
				    if (FieldStack.Count > 0)
				    {
					    CurrentField.End = fieldMark;
					    FieldStack.Pop();
				    }
				    AddParagraphItem(fieldMark, items);
				    hasErrors = false;
			    }
		    }
		}

	    characterFormat = charFormatStack.Pop();
	}

	private RubyAnnotation ReadRuby(XmlReader reader, ParagraphItemCollection items)
	{
		// An empty ruby element gives null, which the run loop then treats as no item.
		if (reader.IsEmptyElement)
		{
			return null;
		}

		RubyAnnotation ruby = new RubyAnnotation(document);
		string elementName = reader.LocalName;
		reader.Read();
		SkipWhitespaceNodes(reader);
		// Children are read until the ruby's own element name appears again; unknown children are
		// passed over by the Read at the end of each pass.
		while (reader.LocalName != elementName)
		{
			switch (reader.LocalName)
			{
				case "_element_20":
					ReadRubyProperties(reader, ruby);
					break;
				case "_element_21":
					ReadRubyContainer(reader, ruby, items);
					break;
				case "_element_22":
					ReadRubyText(reader, ruby, items);
					break;
			}
			reader.Read();
		}
		return ruby;
	}
}
