/*
 * Reads the child elements of a run-level XML container into paragraph items, and folds field code
 * text into the field currently being built. ReadParagraphItems2 walks sibling nodes until it
 * reaches a closing element, maps each element name to an index through a shared table, and passes
 * each element to readers for runs, shapes, breaks, footnotes, tabs, comments and fields. Both
 * methods share reader state with the rest of the class: the current characterFormat, the
 * fieldOpen, isEnabled and fieldCharType fields, and the field stack. ReadFieldItems chooses
 * whether incoming text starts a new field, extends the open field's code or display text, or
 * becomes a plain text range.
 */
using System;
using System.Collections.Generic;

using System.IO;
using System.Xml;

using WelriTec;
using WelriTec.Collections;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Interface;
using WelriTec.Formatting;

using ClipboardData = Spire.CompoundFile.Doc.ClipboardData;

internal partial class DocumentXmlReader : IDisposable
{
	private void ReadParagraphItems2(XmlReader reader, ParagraphItemCollection items)
	{
		int stringKey = 11;
		bool handled = false;
		bool markerStarted = false;
		bool markerPaired = false;
		MemoryStream shapeStream = null;
		ParagraphBase item = null;

		// Skips leading non-element nodes so the empty-element check applies to the container
		// itself; an empty container adds nothing.
		while (reader.NodeType != XmlNodeType.Element)
		{
			reader.Read();
		}
		if (reader.IsEmptyElement)
		{
			return;
		}
		reader.Read();
		shapeStream = null;
		SkipIgnorableNodes(reader);

		// Each pass must either advance the reader or let a called reader consume the element,
		// otherwise the loop would never reach the closing name.
		while (reader.LocalName != ClipboardData.DecryptString("", stringKey))
		{
			item = null;
			handled = false;
			if (reader.NodeType == XmlNodeType.Element)
			{
				string elementName = reader.LocalName;
				int elementIndex;
				if (elementName != null)
				{
					// The name table is built on the first call only and kept in LookupTables, so
					// later calls reuse it; its indices 0 to 23 match the switch cases below.
					if (LookupTables.RunChildElements == null)
					{
						Dictionary<string, int> elementIndexes = new Dictionary<string, int>(24);
						elementIndexes.Add(ClipboardData.DecryptString("", stringKey), 0);
						elementIndexes.Add(ClipboardData.DecryptString("", stringKey), 1);
						elementIndexes.Add(ClipboardData.DecryptString("", stringKey), 2);
						elementIndexes.Add(ClipboardData.DecryptString("", stringKey), 3);
						elementIndexes.Add(ClipboardData.DecryptString("", stringKey), 4);
						elementIndexes.Add(ClipboardData.DecryptString("", stringKey), 5);
						elementIndexes.Add(ClipboardData.DecryptString("", stringKey), 6);
						elementIndexes.Add(ClipboardData.DecryptString("", stringKey), 7);
						elementIndexes.Add(ClipboardData.DecryptString("", stringKey), 8);
						elementIndexes.Add(ClipboardData.DecryptString("", stringKey), 9);
						elementIndexes.Add(ClipboardData.DecryptString("", stringKey), 10);
						elementIndexes.Add(ClipboardData.DecryptString("", stringKey), 11);
						elementIndexes.Add(ClipboardData.DecryptString("", stringKey), 12);
						elementIndexes.Add(ClipboardData.DecryptString("", stringKey), 13);
						elementIndexes.Add(ClipboardData.DecryptString("", stringKey), 14);
						elementIndexes.Add(ClipboardData.DecryptString("", stringKey), 15);
						elementIndexes.Add(ClipboardData.DecryptString("", stringKey), 16);
						elementIndexes.Add(ClipboardData.DecryptString("", stringKey), 17);
						elementIndexes.Add(ClipboardData.DecryptString("", stringKey), 18);
						elementIndexes.Add(ClipboardData.DecryptString("", stringKey), 19);
						elementIndexes.Add(ClipboardData.DecryptString("", stringKey), 20);
						elementIndexes.Add(ClipboardData.DecryptString("", stringKey), 21);
						elementIndexes.Add(ClipboardData.DecryptString("", stringKey), 22);
						elementIndexes.Add(ClipboardData.DecryptString("", stringKey), 23);
						LookupTables.RunChildElements = elementIndexes;
					}
					if (LookupTables.RunChildElements.TryGetValue(elementName, out elementIndex))
					{
						switch (elementIndex)
						{
							// Replaces the current characterFormat with a new one based on the
							// owner paragraph's style, so it applies to every following item in
							// this container until the next properties element; an inline content
							// control owner is resolved to its paragraph.
							case 0:
							{
								Paragraph ownerParagraph;
								if (items.Owner is SDTInlineContent)
								{
									ownerParagraph = (items.Owner as SDTInlineContent).OwnerParagraph;
								}
								else
								{
									ownerParagraph = items.Owner as Paragraph;
								}
								characterFormat = new CharacterFormat(document);
								if (ownerParagraph != null && ownerParagraph.ParaStyle != null)
								{
									characterFormat.ApplyBase(ownerParagraph.ParaStyle.CharacterFormat);
								}
								ReadRunProperties(reader, characterFormat);
								break;
							}
							case 1:
							case 2:
								item = ReadTextRun(reader, items);
								break;
							case 3:
								// Once both markers have been seen, the shape data is still read
								// into shapeStream for a later shape element, but no item is
								// appended for it.
								if (markerStarted && markerPaired)
								{
									item = ReadShapeStream(reader, items, ref shapeStream);
									item = null;
								}
								else
								{
									item = ReadShapeStream(reader, items, ref shapeStream);
								}
								// Setting handled means the called reader consumed the whole
								// element, so the generic single-step Read below is skipped.
								handled = true;
								break;
							case 4:
								item = ReadParagraph(reader);
								handled = true;
								break;
							case 5:
								// The shape uses the stream captured by an earlier element, which
								// is then cleared so a later shape cannot pick it up again.
								item = ReadShape(reader, items, shapeStream);
								handled = true;
								shapeStream = null;
								break;
							case 6:
							case 7:
								ReadBreakItem(reader, items);
								break;
							case 8:
								ImportParagraphItems(reader, items);
								handled = true;
								break;
							case 9:
							case 10:
								ReadFieldItems(reader, items);
								// Clearing fieldOpen sends later field text into the
								// extend-or-merge branches of ReadFieldItems instead of starting
								// another field.
								fieldOpen = false;
								break;
							case 11:
							case 12:
							{
								// The format is captured before ReadFootnote runs, so the marker
								// keeps the formatting in effect at the reference even if the
								// footnote's own runs replace characterFormat.
								CharacterFormat markerFormat = null;
								if (characterFormat != null)
								{
									markerFormat = characterFormat;
								}
								item = ReadFootnote(reader);
								if (markerFormat != null)
								{
									(item as Footnote).MarkerCharacterFormat.ImportContainer(markerFormat);
								}
								break;
							}
							case 13:
							case 14:
								item = CreateReferenceMark();
								break;
							case 15:
							{
								TabRelativeToPosition relativeTo = ParseTabRelativeToPosition(reader.GetAttribute(ClipboardData.DecryptString("", stringKey), ClipboardData.DecryptString("", stringKey)));
								TabJustification justification = ParseTabJustification(reader.GetAttribute(ClipboardData.DecryptString("", stringKey), ClipboardData.DecryptString("", stringKey)));
								TabLeader leader = ParseTabLeader(reader.GetAttribute(ClipboardData.DecryptString("", stringKey), ClipboardData.DecryptString("", stringKey)));
								// Only centered or right positional tabs emit a tab character; a
								// left one adds neither text nor a tab stop.
								if (justification == TabJustification.Centered || justification == TabJustification.Right)
								{
									item = new TextRange(document);
									(item as TextRange).IsPTab = true;
									ApplyFormattedText(item as TextRange, "\t", characterFormat);
								}
								Paragraph tabParagraph;
								if (items.Owner is SDTInlineContent)
								{
									tabParagraph = (items.Owner as SDTInlineContent).OwnerParagraph;
								}
								else
								{
									tabParagraph = items.Owner as Paragraph;
								}
								if (tabParagraph != null && justification != TabJustification.Left)
								{
									ParagraphFormat format = tabParagraph.Format;
									// The positional tab stop is added at position 0, and the
									// paragraph is recorded only once in paragraphs.
									Tab tab = new Tab(document, 0f, justification, leader);
									tab.TabRelativePosition = relativeTo;
									tab.IsPTab = true;
									format.Tabs.Add(tab);
									if (!paragraphs.Contains(tabParagraph))
									{
										paragraphs.Add(tabParagraph);
									}
								}
								break;
							}
							case 16:
								item = new TextRange(document);
								ApplyFormattedText(item as TextRange, "\t", characterFormat);
								break;
							case 17:
								item = ReadSymbolOrText(reader, items);
								break;
							case 18:
								item = new TextRange(document);
								// These two cases emit the control characters U+001E and U+001F as
								// text ranges in the current format.
								ApplyFormattedText(item as TextRange, "\u001E", characterFormat);
								break;
							case 19:
								item = new TextRange(document);
								ApplyFormattedText(item as TextRange, "\u001F", characterFormat);
								break;
							case 20:
							{
								string commentId = reader.GetAttribute(ClipboardData.DecryptString("", stringKey), ClipboardData.DecryptString("", stringKey));
								// An id missing from the comment table yields no item.
								if (GetComments().ContainsKey(commentId))
								{
									item = GetComments()[commentId];
								}
								break;
							}
							case 21:
								// The start marker arms the pairing check; the pair flag is set
								// only after a start, and both flags reset at the matching end
								// element below.
								markerStarted = true;
								break;
							case 22:
								if (markerStarted)
								{
									markerPaired = true;
								}
								break;
							case 23:
								ReadParagraphItems(reader, items);
								break;
						}
					}
				}
				// For an unhandled element the reader steps once; if that lands on one particular
				// start element, the element is buffered into memory and parsed recursively with a
				// fresh reader into the same collection.
				if (!handled)
				{
					reader.Read();
					if (reader.LocalName == ClipboardData.DecryptString("", stringKey) && reader.IsStartElement())
					{
						MemoryStream nestedStream = ReadElementToStream(reader);
						nestedStream.Position = 0L;
						XmlReader nestedReader = XmlReaderFactory.Create(nestedStream);
						ReadParagraphItems2(nestedReader, items);
					}
				}
			}
			else if (reader.LocalName == ClipboardData.DecryptString("", stringKey) && reader.NodeType == XmlNodeType.EndElement)
			{
				markerStarted = false;
				markerPaired = false;
				reader.Read();
			}
			else
			{
				reader.Read();
			}
			SkipIgnorableNodes(reader);
			// Items are appended only after the reader has moved on, and each appended item is
			// also passed to MarkTrackedParagraph.
			if (item != null)
			{
				AppendItem(item, items);
				MarkTrackedParagraph(item);
			}
		}
	}

	/// <summary>
	/// Reads the element's text content; null or empty text returns without changing the collection
	/// or the field stack.
	/// </summary>
	private void ReadFieldItems(XmlReader reader, ParagraphItemCollection items)
	{
		string text = reader.ReadString();
		if (text == null || text == string.Empty)
		{
			return;
		}
		Field field = CreateFieldFromCode(text);
		// A new field is created when fieldOpen is set, the stack is empty, or a checkable form
		// field's created field is the very object on top of the stack.
		if (fieldOpen || PeekField() == null || (IsCheckableFormField() && field == PeekField()))
		{
			// Merge fields are appended and pushed right away, skipping the form-field code merge
			// and MarkTrackedParagraph.
			if (field.Type == FieldType.FieldMergeField)
			{
				fieldCodeBuilder.Remove(0, fieldCodeBuilder.Length);
				if (characterFormat != null)
				{
					field.ApplyCharacterFormat(characterFormat);
				}
				field.IsLocked = isEnabled;
				isEnabled = false;
				AppendItem(field, items);
				GetFieldStack().Push(field);
				return;
			}
			field.Code = text;
			// When the previous item is a form field with different code, the text is joined onto
			// its code and no new item is added; codes "A" and "B" become "AB".
			if (items.LastItem is FormField)
			{
				FormField lastFormField = items.LastItem as FormField;
				if (lastFormField.Code != field.Code)
				{
					lastFormField.Code = lastFormField.Code + field.Code;
					return;
				}
			}
			fieldCodeBuilder.Remove(0, fieldCodeBuilder.Length);
			if (characterFormat != null)
			{
				field.ApplyCharacterFormat(characterFormat);
			}
			field.IsLocked = isEnabled;
			isEnabled = false;
			AppendItem(field, items);
			MarkTrackedParagraph(field);
			// Form fields are appended but not pushed, so later text cannot extend them through
			// the stack.
			if (!(field is FormField))
			{
				GetFieldStack().Push(field);
			}
			return;
		}

		ParagraphBase lastItem = items.LastItem as ParagraphBase;
		int fieldIndex = -1;
		// The top field counts as the last item only when it has no next sibling; its index is
		// then used to confirm it ends the collection.
		if (PeekField() != null && PeekField().NextSibling == null)
		{
			lastItem = PeekField();
			fieldIndex = items.IndexOf(PeekField());
		}
		// In the separate or simple part after a merge field, the text becomes that field's
		// display text rather than a new item.
		if ((fieldCharType == FieldCharType.Seperate || fieldCharType == FieldCharType.SimpleField) && lastItem is MergeField)
		{
			Field mergeField = PeekField();
			mergeField.Text = mergeField.Text + text;
			if (characterFormat != null)
			{
				PeekField().ApplyCharacterFormat(characterFormat);
			}
			return;
		}
		// Outside the separate part, text is appended to the open field's code when that field
		// ends the collection or is a checkable form field.
		if (PeekField() != null && ((fieldIndex >= 0 && fieldIndex == items.Count - 1) || IsCheckableFormField()) && fieldCharType != FieldCharType.Seperate)
		{
			Field openField = PeekField();
			openField.Code = openField.Code + text;
			// A field still of unknown type is popped, removed and rebuilt from its accumulated
			// code so the longer code can resolve its type, then re-added and pushed unless it is
			// already on top.
			if (PeekField().Type == FieldType.FieldUnknown)
			{
				Field resolvedField = GetFieldStack().Pop();
				items.Remove(resolvedField);
				resolvedField = CreateFieldFromCode(resolvedField.Code);
				if (characterFormat != null)
				{
					resolvedField.ApplyCharacterFormat(characterFormat);
				}
				resolvedField.IsLocked = isEnabled;
				isEnabled = false;
				items.Add(resolvedField);
				if (PeekField() != resolvedField)
				{
					GetFieldStack().Push(resolvedField);
				}
				return;
			}
			if (IsCheckableFormField())
			{
				items.Add(PeekField());
			}
			return;
		}

		// Text that fits none of the field cases becomes a plain text range in the current format.
		TextRange textRange = new TextRange(document);
		if (characterFormat != null)
		{
			textRange.ApplyCharacterFormat(characterFormat);
		}
		textRange.Text = text;
		AppendItem(textRange, items);
	}
}
