/*
 * Turns the child elements of a paragraph-level XML element into paragraph items appended to a
 * ParagraphItemCollection. ReadParagraphContent walks the sibling nodes until a closing local
 * name, maps each element name to an index through a dictionary cached in LookupTables.ahrx, and
 * hands the element to a reader helper chosen by that index. It saves the shared characterFormat
 * field on formatStack on entry and restores it on exit, so formatting set by one element run does
 * not leak to the caller. ReadNestedElement builds a RubyText from its children, and
 * ReadDimensionAttributes fills in that RubyText's alignment, sizes and revision flag.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class TextBoxParser : IDisposable
{
	/// <summary>
	/// When rubyText is non-null, items are still built but none is appended to items by this
	/// method.
	/// </summary>
	private void ReadParagraphContent(XmlReader reader, ParagraphItemCollection items, bool firstOption, bool secondOption, RubyText rubyText)
	{
		int stringKey = 0;
		// Skips declarations, text and whitespace until the reader stands on an element; there is
		// no end-of-stream check, so the input must hold an element.
		while (reader.NodeType != XmlNodeType.Element)
		{
			reader.Read();
		}
		// Returning here, before the push, keeps formatStack balanced for empty elements.
		if (reader.IsEmptyElement)
		{
			return;
		}
		// Pushes a copy made by jdg, or null, so the format can be restored at the end whatever
		// the children do to characterFormat.
		formatStack.Push(characterFormat != null ? (CharacterFormat)characterFormat.jdg() : characterFormat);
		// Outside nested content each call starts with no run format; a nested fragment re-read
		// below keeps the outer format.
		if (!inNestedContent)
		{
			characterFormat = null;
		}
		// handled means the helper already moved the reader past its element, so the generic Read
		// further down is skipped.
		bool handled = false;
		// alternateOpen is set by a case 21 element, and choiceOpen by a case 22 element inside
		// it; an end element with the closing name clears both.
		bool alternateOpen = false;
		bool choiceOpen = false;
		reader.Read();
		// shapeStream and shapeItem carry picture data from a case 3 element to a later case 5
		// element, so the case 3 element must come first for the two to pair.
		MemoryStream shapeStream = null;
		XmlParagraphItem shapeItem = null;
		SkipWhitespace(reader);
		while (reader.LocalName != BookmarkStart.b("", stringKey))
		{
			ParagraphBase item = null;
			handled = false;
			if (reader.NodeType == XmlNodeType.Element)
			{
				string localName = reader.LocalName;
				int index;
				if (localName != null)
				{
					// The name-to-index table is built on first use and reused by later calls;
					// names not in it get only the generic handling.
					if (LookupTables.ahrx == null)
					{
						Dictionary<string, int> elementIndexes = new Dictionary<string, int>(26);
						elementIndexes.Add(BookmarkStart.b("", stringKey), 0);
						elementIndexes.Add(BookmarkStart.b("", stringKey), 1);
						elementIndexes.Add(BookmarkStart.b("", stringKey), 2);
						elementIndexes.Add(BookmarkStart.b("", stringKey), 3);
						elementIndexes.Add(BookmarkStart.b("", stringKey), 4);
						elementIndexes.Add(BookmarkStart.b("", stringKey), 5);
						elementIndexes.Add(BookmarkStart.b("", stringKey), 6);
						elementIndexes.Add(BookmarkStart.b("", stringKey), 7);
						elementIndexes.Add(BookmarkStart.b("", stringKey), 8);
						elementIndexes.Add(BookmarkStart.b("", stringKey), 9);
						elementIndexes.Add(BookmarkStart.b("", stringKey), 10);
						elementIndexes.Add(BookmarkStart.b("", stringKey), 11);
						elementIndexes.Add(BookmarkStart.b("", stringKey), 12);
						elementIndexes.Add(BookmarkStart.b("", stringKey), 13);
						elementIndexes.Add(BookmarkStart.b("", stringKey), 14);
						elementIndexes.Add(BookmarkStart.b("", stringKey), 15);
						elementIndexes.Add(BookmarkStart.b("", stringKey), 16);
						elementIndexes.Add(BookmarkStart.b("", stringKey), 17);
						elementIndexes.Add(BookmarkStart.b("", stringKey), 18);
						elementIndexes.Add(BookmarkStart.b("", stringKey), 19);
						elementIndexes.Add(BookmarkStart.b("", stringKey), 20);
						elementIndexes.Add(BookmarkStart.b("", stringKey), 21);
						elementIndexes.Add(BookmarkStart.b("", stringKey), 22);
						elementIndexes.Add(BookmarkStart.b("", stringKey), 23);
						elementIndexes.Add(BookmarkStart.b("", stringKey), 24);
						elementIndexes.Add(BookmarkStart.b("", stringKey), 25);
						LookupTables.ahrx = elementIndexes;
					}
					if (LookupTables.ahrx.TryGetValue(localName, out index))
					{
						switch (index)
						{
							case 0:
							{
								// Inside an inline content control the control's owner paragraph
								// supplies the style; otherwise the collection's owner must itself
								// be a Paragraph.
								Paragraph ownerParagraph = items.Owner is SDTInlineContent
									? (items.Owner as SDTInlineContent).OwnerParagraph
									: items.Owner as Paragraph;
								// A non-empty element is always parsed; an empty one is parsed
								// only when no format exists yet. For example, with
								// characterFormat null and an empty element, a new CharacterFormat
								// is created, based on the paragraph style, and passed to nko.
								if (!reader.IsEmptyElement || characterFormat == null)
								{
									characterFormat = characterFormat == null ? new CharacterFormat(document) : characterFormat;
									if (ownerParagraph != null && ownerParagraph.ParaStyle != null)
									{
										characterFormat.ApplyBase(ownerParagraph.ParaStyle.CharacterFormat);
									}
									nko(reader, characterFormat);
								}
								break;
							}
							case 1:
							case 2:
								item = ReadStyledTextRun(reader, items, rubyText, firstOption, secondOption);
								break;
							case 3:
								// Inside both alternate and choice content, the picture only fills
								// shapeStream and shapeItem and is not appended, so only the
								// matching case 5 element produces an item.
								if (alternateOpen && choiceOpen)
								{
									item = ReadPicture(reader, items, ref shapeStream);
									shapeItem = item as XmlParagraphItem;
									item = null;
								}
								else
								{
									item = ReadPicture(reader, items, ref shapeStream);
									shapeItem = item as XmlParagraphItem;
								}
								handled = true;
								break;
							case 4:
								item = ReadEmbeddedObject(reader);
								handled = true;
								break;
							case 5:
								item = ReadShapeParagraphWithFormat(reader, items, shapeStream, shapeItem, characterFormat);
								handled = true;
								// Clearing the stream stops a later case 5 element from reusing
								// picture data that was already consumed.
								shapeStream = null;
								break;
							case 6:
							case 7:
								ReadBreak(reader, items);
								break;
							case 8:
								ProcessFieldElement(reader, items);
								handled = true;
								break;
							case 9:
							case 10:
								ProcessFieldInstruction(reader, items);
								fieldBegun = false;
								break;
							case 11:
							case 12:
							{
								// The run format current before ReadNote is copied into the
								// footnote marker's format, so the marker takes the surrounding
								// run's look.
								CharacterFormat noteFormat = null;
								if (characterFormat != null)
								{
									noteFormat = characterFormat;
								}
								item = ReadNote(reader);
								if (noteFormat != null)
								{
									(item as Footnote).MarkerCharacterFormat.ImportContainer(noteFormat);
								}
								break;
							}
							case 13:
							case 14:
								item = CreateReferenceMark();
								break;
							case 15:
							{
								ReadingOrder tabOrder = ParseOnOff(reader.GetAttribute(BookmarkStart.b("", stringKey), namespaceUris[BookmarkStart.b("", stringKey)]));
								TabJustification justification = ParseTabJustification(reader.GetAttribute(BookmarkStart.b("", stringKey), namespaceUris[BookmarkStart.b("", stringKey)]));
								TabLeader leader = ParseTabLeader(reader.GetAttribute(BookmarkStart.b("", stringKey), namespaceUris[BookmarkStart.b("", stringKey)]));
								// Centered and right tabs add a one-character tab run marked
								// IsPTab; other justifications add no run.
								switch (justification)
								{
									case TabJustification.Centered:
									case TabJustification.Right:
										item = new TextRange(document);
										(item as TextRange).IsPTab = true;
										ApplyTextAndFormat(item as TextRange, '\t'.ToString(), characterFormat);
										break;
								}
								Paragraph tabParagraph = items.Owner is SDTInlineContent
									? (items.Owner as SDTInlineContent).OwnerParagraph
									: items.Owner as Paragraph;
								// Any justification other than left also adds a Tab at position 0
								// to the paragraph's tab list. For example, a right tab gives both
								// a tab run and a tab stop, while a left tab gives neither.
								if (tabParagraph != null && justification != TabJustification.Left)
								{
									ParagraphFormat format = tabParagraph.Format;
									Tab tab = new Tab(document, 0f, justification, leader);
									tab.TabRelativePosition = tabOrder;
									tab.IsPTab = true;
									format.Tabs.cli(tab);
									// The paragraph is recorded once, even when it holds several
									// such tabs.
									if (!paragraphs.Contains(tabParagraph))
									{
										paragraphs.Add(tabParagraph);
									}
								}
								break;
							}
							case 16:
								item = new TextRange(document);
								ApplyTextAndFormat(item as TextRange, '\t'.ToString(), characterFormat);
								break;
							case 17:
								item = ReadRunContent(reader, items);
								break;
							case 18:
								item = new TextRange(document);
								// Cases 18 and 19 each emit a one-character run, holding U+001E or
								// U+001F, with the current format.
								ApplyTextAndFormat(item as TextRange, '\u001E'.ToString(), characterFormat);
								break;
							case 19:
								item = new TextRange(document);
								ApplyTextAndFormat(item as TextRange, '\u001F'.ToString(), characterFormat);
								break;
							case 20:
							{
								// The attribute value picks an already-read comment; unknown keys
								// yield no item. If the current context holds an entry for the
								// comment's id, that entry supplies the comment's mark start and
								// end.
								string commentKey = reader.GetAttribute(BookmarkStart.b("", stringKey), namespaceUris[BookmarkStart.b("", stringKey)]);
								if (CommentsById().ContainsKey(commentKey))
								{
									item = CommentsById()[commentKey];
									int commentId = (item as Comment).Format.CommentId;
									if (CurrentContext().vks(commentId))
									{
										CommentEntry entry = CurrentContext().vku(commentId);
										(item as Comment).CommentMarkEnd = entry.vkp();
										(item as Comment).CommentMarkStart = entry.vkq();
									}
								}
								break;
							}
							case 21:
								alternateOpen = true;
								break;
							case 22:
								if (alternateOpen)
								{
									choiceOpen = true;
								}
								break;
							case 23:
								nkp(reader, (DocumentObjectCollection)items);
								break;
							case 24:
								item = ReadNestedElement(reader, items);
								break;
							case 25:
							{
								// The table is read into a table taken from the paragraph's
								// parent. If it has no rows and is a child of that parent, the
								// table is removed; otherwise the paragraph owning items is
								// removed.
								ITable table = GetOrAddTable(items.Owner.Owner);
								ReadTable(reader, table as Table);
								if (table.Rows.Count <= 0 && items.Owner.Owner.ChildObjects.Contains(table))
								{
									items.Owner.Owner.ChildObjects.Remove(table);
								}
								else
								{
									items.Owner.Owner.ChildObjects.Remove(items.Owner);
								}
								break;
							}
						}
					}
				}
				// For elements left unhandled the reader steps one node. If that node starts an
				// element with a particular name, its whole subtree is copied to memory and parsed
				// by ReadElement with a separate reader, with inNestedContent set so the run
				// format is inherited.
				if (!handled)
				{
					reader.Read();
					if (reader.LocalName == BookmarkStart.b("", stringKey) && reader.IsStartElement())
					{
						inNestedContent = true;
						MemoryStream nestedStream = CopyNodeToStream(reader);
						// Rewinds the copied stream so the new reader starts at its first byte.
						nestedStream.Position = 0L;
						XmlReader nestedReader = DocumentIoHelpers.CreateXmlReader(nestedStream);
						ReadElement(nestedReader, items);
						inNestedContent = false;
					}
				}
			}
			else if (reader.LocalName == BookmarkStart.b("", stringKey) && reader.NodeType == XmlNodeType.EndElement)
			{
				// Leaving alternate content clears both flags, so later pictures are appended
				// again.
				alternateOpen = false;
				choiceOpen = false;
				reader.Read();
			}
			else
			{
				reader.Read();
			}
			SkipWhitespace(reader);
			// Each appended item gets its revision marks. If a field is open, a FieldEnd mark is
			// appended right after the item, and it pops the field stack when that stack is
			// non-empty.
			if (item != null && rubyText == null)
			{
				AppendParagraphItem(item, items);
				ApplyRevisionMarks(item);
				if (hasOpenField)
				{
					FieldMark fieldEnd = new FieldMark(document, FieldMarkType.FieldEnd);
					if (FieldStack().Count > 0)
					{
						CurrentField().End = fieldEnd;
						FieldStack().Pop();
					}
					AppendParagraphItem(fieldEnd, items);
					hasOpenField = false;
				}
			}
		}
		// Restores the format saved on entry, undoing any changes made by the children.
		characterFormat = formatStack.Pop();
	}

	/// <summary>
	/// Returns null for an empty element. Otherwise it reads children until the element's own
	/// closing name and passes three child names to their helpers. It calls Read after each child,
	/// so a helper is expected to stop on its child's last node.
	/// </summary>
	private RubyText ReadNestedElement(XmlReader reader, ParagraphItemCollection items)
	{
		int stringKey = 19;
		if (reader.IsEmptyElement)
		{
			return null;
		}
		RubyText rubyText = new RubyText(document);
		string elementName = reader.LocalName;
		reader.Read();
		SkipWhitespace(reader);
		while (reader.LocalName != elementName)
		{
			string localName = reader.LocalName;
			if (localName != null)
			{
				if (localName == BookmarkStart.b("", stringKey))
				{
					ReadDimensionAttributes(reader, rubyText);
				}
				else if (localName == BookmarkStart.b("", stringKey))
				{
					ReadParagraphBody(reader, rubyText, items);
				}
				else if (localName == BookmarkStart.b("", stringKey))
				{
					ReadParagraphItems(reader, rubyText, items);
				}
			}
			reader.Read();
		}
		return rubyText;
	}

	/// <summary>
	/// Sets RubyText properties from the children of the current element until its closing name,
	/// and does nothing for an empty element.
	/// </summary>
	private void ReadDimensionAttributes(XmlReader reader, RubyText rubyText)
	{
		int stringKey = 16;
		if (reader.IsEmptyElement)
		{
			return;
		}
		string elementName = reader.LocalName;
		reader.Read();
		SkipWhitespace(reader);
		while (reader.LocalName != elementName)
		{
			string localName = reader.LocalName;
			if (localName != null)
			{
				if (localName == BookmarkStart.b("", stringKey))
				{
					string alignment = reader.GetAttribute(BookmarkStart.b("", stringKey), namespaceUris[BookmarkStart.b("", stringKey)]);
					if (!string.IsNullOrEmpty(alignment))
					{
						rubyText.SetAlignment(GetContentKind(alignment));
					}
				}
				else if (localName == BookmarkStart.b("", stringKey))
				{
					string baseSize = reader.GetAttribute(BookmarkStart.b("", stringKey), namespaceUris[BookmarkStart.b("", stringKey)]);
					if (!string.IsNullOrEmpty(baseSize))
					{
						// The three sizes are parsed with the invariant culture and halved. For
						// example, "21" gives 10.5, and a value that is not a number throws
						// FormatException.
						rubyText.SetBaseFontSize(float.Parse(baseSize, NumberStyles.Number, CultureInfo.InvariantCulture) / 2f);
					}
				}
				else if (localName == BookmarkStart.b("", stringKey))
				{
					string phoneticSize = reader.GetAttribute(BookmarkStart.b("", stringKey), namespaceUris[BookmarkStart.b("", stringKey)]);
					if (!string.IsNullOrEmpty(phoneticSize))
					{
						rubyText.SetPhoneticSize(float.Parse(phoneticSize, NumberStyles.Number, CultureInfo.InvariantCulture) / 2f);
					}
				}
				else if (localName == BookmarkStart.b("", stringKey))
				{
					string fontSize = reader.GetAttribute(BookmarkStart.b("", stringKey), namespaceUris[BookmarkStart.b("", stringKey)]);
					if (!string.IsNullOrEmpty(fontSize))
					{
						rubyText.SetFontSize(float.Parse(fontSize, NumberStyles.Number, CultureInfo.InvariantCulture) / 2f);
					}
				}
				else if (localName == BookmarkStart.b("", stringKey))
				{
				}
				else if (localName == BookmarkStart.b("", stringKey))
				{
					// The revision flag comes from ReadFlagAttribute on the child itself, not from
					// a named attribute read here.
					rubyText.SetIsRevisionTracked(ReadFlagAttribute(reader));
				}
			}
			reader.Read();
		}
	}
}
