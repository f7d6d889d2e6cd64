internal partial class WordXmlReader : System.IDisposable
{
	/// <summary>
	/// Reads a container's child items with both flags false and no span, so every item produced is
	/// added to items. It is also the re-entry point for nested content that has been copied into a
	/// separate stream.
	/// </summary>
	private void ReadParagraphItems(System.Xml.XmlReader reader, WelriTec.Collections.ParagraphItemCollection items)
	{
		ReadParagraphContent(reader, items, false, false, null);
	}

	/// <summary>
	/// Walks the child nodes of the current element and dispatches each known element name, through
	/// a lookup table, to a reader method. Items are appended to items only when span is null. The
	/// character format in effect on entry is saved on formatStack and restored on exit, so
	/// formatting read inside one call does not leak into the caller.
	/// </summary>
	private void ReadParagraphContent(System.Xml.XmlReader reader, WelriTec.Collections.ParagraphItemCollection items, bool firstFlag, bool secondFlag, ContentSpan span)
	{
		int stringKey = 2;
		// Skips non-element nodes such as whitespace so that the IsEmptyElement check applies to
		// the container element itself.
		while (reader.NodeType != System.Xml.XmlNodeType.Element)
		{
			reader.Read();
		}
		// Nothing has been pushed yet, so returning early here keeps formatStack balanced.
		if (reader.IsEmptyElement)
		{
			return;
		}
		// A clone is pushed rather than the live object, so later changes to characterFormat
		// inside this call cannot alter the copy restored at the end.
		formatStack.Push((characterFormat != null) ? ((WelriTec.Formatting.CharacterFormat)characterFormat.CloneFormat()) : characterFormat);
		// A nested call (inNestedContent true) inherits the surrounding format; any other call
		// starts with no character format.
		if (!inNestedContent)
		{
			characterFormat = null;
		}
		// handled means the case's reader has already advanced the reader, so the generic Read
		// below is skipped. insideObject and objectHasContent are set by cases 21 and 22 and reset
		// by a specific end element.
		bool handled = false;
		bool insideObject = false;
		bool objectHasContent = false;
		reader.Read();
		// ParseShape fills shapeStream by ref, and case 5 consumes it and clears it, so case 5
		// only gets a stream from a shape read since the last case 5.
		System.IO.MemoryStream shapeStream = null;
		ShapeParagraph shape = null;
		SkipToElement(reader);
		// The loop ends on the first node whose local name matches the terminating name, whatever
		// its node type.
		while (reader.LocalName != WelriTec.BookmarkStart.DecodeString("", stringKey))
		{
			WelriTec.Fields.ParagraphBase paragraphBase = null;
			handled = false;
			if (reader.NodeType == System.Xml.XmlNodeType.Element)
			{
				string localName = reader.LocalName;
				if (localName != null)
				{
					// The name table is built lazily on first use and kept in a static field
					// shared by all calls; its values 0 to 25 select the switch cases.
					if (KeywordTables.TokenTable064 == null)
					{
						System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(26);
						dictionary.Add(WelriTec.BookmarkStart.DecodeString("", stringKey), 0);
						dictionary.Add(WelriTec.BookmarkStart.DecodeString("", stringKey), 1);
						dictionary.Add(WelriTec.BookmarkStart.DecodeString("", stringKey), 2);
						dictionary.Add(WelriTec.BookmarkStart.DecodeString("", stringKey), 3);
						dictionary.Add(WelriTec.BookmarkStart.DecodeString("", stringKey), 4);
						dictionary.Add(WelriTec.BookmarkStart.DecodeString("", stringKey), 5);
						dictionary.Add(WelriTec.BookmarkStart.DecodeString("", stringKey), 6);
						dictionary.Add(WelriTec.BookmarkStart.DecodeString("", stringKey), 7);
						dictionary.Add(WelriTec.BookmarkStart.DecodeString("", stringKey), 8);
						dictionary.Add(WelriTec.BookmarkStart.DecodeString("", stringKey), 9);
						dictionary.Add(WelriTec.BookmarkStart.DecodeString("", stringKey), 10);
						dictionary.Add(WelriTec.BookmarkStart.DecodeString("", stringKey), 11);
						dictionary.Add(WelriTec.BookmarkStart.DecodeString("", stringKey), 12);
						dictionary.Add(WelriTec.BookmarkStart.DecodeString("", stringKey), 13);
						dictionary.Add(WelriTec.BookmarkStart.DecodeString("", stringKey), 14);
						dictionary.Add(WelriTec.BookmarkStart.DecodeString("", stringKey), 15);
						dictionary.Add(WelriTec.BookmarkStart.DecodeString("", stringKey), 16);
						dictionary.Add(WelriTec.BookmarkStart.DecodeString("", stringKey), 17);
						dictionary.Add(WelriTec.BookmarkStart.DecodeString("", stringKey), 18);
						dictionary.Add(WelriTec.BookmarkStart.DecodeString("", stringKey), 19);
						dictionary.Add(WelriTec.BookmarkStart.DecodeString("", stringKey), 20);
						dictionary.Add(WelriTec.BookmarkStart.DecodeString("", stringKey), 21);
						dictionary.Add(WelriTec.BookmarkStart.DecodeString("", stringKey), 22);
						dictionary.Add(WelriTec.BookmarkStart.DecodeString("", stringKey), 23);
						dictionary.Add(WelriTec.BookmarkStart.DecodeString("", stringKey), 24);
						dictionary.Add(WelriTec.BookmarkStart.DecodeString("", stringKey), 25);
						KeywordTables.TokenTable064 = dictionary;
					}
					int value;
					// Names missing from the table produce no item and are passed over by the
					// generic Read below.
					if (KeywordTables.TokenTable064.TryGetValue(localName, out value))
					{
						switch (value)
						{
						case 0:
						{
							// When the items belong to inline content, the owning paragraph is
							// taken from that content, so the paragraph style still applies.
							WelriTec.Documents.Paragraph owner = (items.Owner is WelriTec.Documents.SDTInlineContent)
								? ((WelriTec.Documents.SDTInlineContent)items.Owner).OwnerParagraph
								: (items.Owner as WelriTec.Documents.Paragraph);
							// An empty element is skipped when a format already exists. Otherwise
							// a format is created if needed, based on the paragraph style's
							// character format, and then overridden by ReadCharacterFormat.
							if (!reader.IsEmptyElement || characterFormat == null)
							{
								characterFormat = (characterFormat == null) ? new WelriTec.Formatting.CharacterFormat(document) : characterFormat;
								if (owner != null && owner.ParaStyle != null)
								{
									characterFormat.ApplyBase(owner.ParaStyle.CharacterFormat);
								}
								ReadCharacterFormat(reader, characterFormat);
							}
							break;
						}
						case 1:
						case 2:
							paragraphBase = ReadRun(reader, items, span, firstFlag, secondFlag);
							break;
						case 3:
							paragraphBase = ParseShape(reader, items, ref shapeStream);
							shape = paragraphBase as ShapeParagraph;
							// Inside an object that already has content, the shape is still
							// parsed, which consumes its XML and sets shape and shapeStream, but
							// it is not added as an item.
							if (insideObject && objectHasContent)
							{
								paragraphBase = null;
							}
							handled = true;
							break;
						case 4:
							paragraphBase = ReadParagraphFromXml(reader);
							handled = true;
							break;
						case 5:
							// Receives the stream and shape left by an earlier case 3, together
							// with the current character format.
							paragraphBase = ReadParagraph(reader, items, shapeStream, shape, characterFormat);
							handled = true;
							shapeStream = null;
							break;
						case 6:
						case 7:
							ReadBreak(reader, items);
							break;
						case 8:
							ParseFieldElement(reader, items);
							handled = true;
							break;
						case 9:
						case 10:
							ProcessFieldCharacter(reader, items);
							// The pending-field flag is cleared once the field character has been
							// processed.
							hasPendingField = false;
							break;
						case 11:
						case 12:
						{
							// Captures the current run format so the footnote's marker gets the
							// same character formatting as the surrounding text.
							WelriTec.Formatting.CharacterFormat markerFormat = null;
							if (characterFormat != null)
							{
								markerFormat = characterFormat;
							}
							paragraphBase = ReadFootnote(reader);
							if (markerFormat != null)
							{
								(paragraphBase as WelriTec.Fields.Footnote).MarkerCharacterFormat.ImportContainer(markerFormat);
							}
							break;
						}
						case 13:
						case 14:
							paragraphBase = CreateNoteMarkRange();
							break;
						case 15:
						{
							// Reads three attributes: the position the tab is relative to, its
							// alignment and its leader.
							WelriTec.Documents.TabRelativeToPosition tabRelative = ParseTabRelativeToPosition(reader.GetAttribute(WelriTec.BookmarkStart.DecodeString("", stringKey), namespaceUris[WelriTec.BookmarkStart.DecodeString("", stringKey)]));
							WelriTec.Documents.TabJustification tabAlignment = ParseTabJustification(reader.GetAttribute(WelriTec.BookmarkStart.DecodeString("", stringKey), namespaceUris[WelriTec.BookmarkStart.DecodeString("", stringKey)]));
							WelriTec.Documents.TabLeader tabLeader = ParseTabLeader(reader.GetAttribute(WelriTec.BookmarkStart.DecodeString("", stringKey), namespaceUris[WelriTec.BookmarkStart.DecodeString("", stringKey)]));
							// Only centered or right alignment produces an item: a tab-character
							// text range flagged IsPTab. Left alignment adds no text.
							if (tabAlignment == WelriTec.Documents.TabJustification.Centered || tabAlignment == WelriTec.Documents.TabJustification.Right)
							{
								paragraphBase = new WelriTec.Fields.TextRange(document);
								(paragraphBase as WelriTec.Fields.TextRange).IsPTab = true;
								ApplyTextFormat(paragraphBase as WelriTec.Fields.TextRange, "\t", characterFormat);
							}
							WelriTec.Documents.Paragraph tabParagraph = (items.Owner is WelriTec.Documents.SDTInlineContent)
								? ((WelriTec.Documents.SDTInlineContent)items.Owner).OwnerParagraph
								: (items.Owner as WelriTec.Documents.Paragraph);
							// For non-left alignment, a tab stop at position 0 is added to the
							// owning paragraph. The Contains check records each such paragraph
							// only once in paragraphs.
							if (tabParagraph != null && tabAlignment != WelriTec.Documents.TabJustification.Left)
							{
								WelriTec.Formatting.ParagraphFormat format = tabParagraph.Format;
								WelriTec.Tab tab = new WelriTec.Tab(document, 0f, tabAlignment, tabLeader);
								tab.TabRelativePosition = tabRelative;
								tab.IsPTab = true;
								format.Tabs.AddTab(tab);
								if (!paragraphs.Contains(tabParagraph))
								{
									paragraphs.Add(tabParagraph);
								}
							}
							break;
						}
						case 16:
							paragraphBase = new WelriTec.Fields.TextRange(document);
							// Produces a plain tab-character text range in the current format.
							ApplyTextFormat(paragraphBase as WelriTec.Fields.TextRange, "\t", characterFormat);
							break;
						case 17:
							paragraphBase = NormalizeImageName(reader, items);
							break;
						case 18:
							paragraphBase = new WelriTec.Fields.TextRange(document);
							// Inserts a single control character, U+001E, as text in the current
							// format.
							ApplyTextFormat(paragraphBase as WelriTec.Fields.TextRange, "\u001E", characterFormat);
							break;
						case 19:
							paragraphBase = new WelriTec.Fields.TextRange(document);
							// Inserts a single control character, U+001F, as text in the current
							// format.
							ApplyTextFormat(paragraphBase as WelriTec.Fields.TextRange, "\u001F", characterFormat);
							break;
						case 20:
						{
							// The attribute value is looked up in Comments(). An unknown key adds
							// no item.
							string key = reader.GetAttribute(WelriTec.BookmarkStart.DecodeString("", stringKey), namespaceUris[WelriTec.BookmarkStart.DecodeString("", stringKey)]);
							if (Comments().ContainsKey(key))
							{
								paragraphBase = Comments()[key];
								int commentId = (paragraphBase as WelriTec.Fields.Comment).Format.CommentId;
								// When Context() holds a range for this comment id, the comment is
								// linked to that range's start and end marks.
								if (Context().ContainsCommentRange(commentId))
								{
									CommentRange commentRange = Context().GetCommentRange(commentId);
									(paragraphBase as WelriTec.Fields.Comment).CommentMarkEnd = commentRange.GetEnd();
									(paragraphBase as WelriTec.Fields.Comment).CommentMarkStart = commentRange.GetStart();
								}
							}
							break;
						}
						case 21:
							insideObject = true;
							break;
						case 22:
							if (insideObject)
							{
								objectHasContent = true;
							}
							break;
						case 23:
							ReadEmbeddedContent(reader, items);
							break;
						case 24:
							paragraphBase = ReadContentSpan(reader, items);
							break;
						case 25:
						{
							// The table is created in the container of the paragraph that owns
							// items.
							WelriTec.Interface.ITable table = CreateTable(items.Owner.Owner);
							ReadTable(reader, table as WelriTec.Table);
							// A table with no rows that was placed in the container is removed. In
							// every other case the paragraph owning items is removed from the
							// container instead.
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
				// For elements whose reader did not consume them, one node is read. If that node
				// is a start element with a specific name, its subtree is copied and parsed
				// recursively.
				if (!handled)
				{
					reader.Read();
					if (reader.LocalName == WelriTec.BookmarkStart.DecodeString("", stringKey) && reader.IsStartElement())
					{
						// Setting inNestedContent makes the recursive call keep the current
						// characterFormat instead of resetting it. The flag is cleared again
						// afterwards.
						inNestedContent = true;
						System.IO.MemoryStream memoryStream = CopyNodeToStream(reader);
						// The stream is rewound after copying, so the new reader starts at the
						// beginning of the copied XML.
						memoryStream.Position = 0L;
						System.Xml.XmlReader xmlReader = XmlReaderFactory.Create(memoryStream);
						ReadParagraphItems(xmlReader, items);
						inNestedContent = false;
					}
				}
			}
			else if (reader.LocalName == WelriTec.BookmarkStart.DecodeString("", stringKey) && reader.NodeType == System.Xml.XmlNodeType.EndElement)
			{
				// An end element with this name closes the object context opened by case 21.
				insideObject = false;
				objectHasContent = false;
				reader.Read();
			}
			else
			{
				reader.Read();
			}
			SkipToElement(reader);
			// When a span is given, an item may still be built but is not added. Each added item
			// then gets its revision marks.
			if (paragraphBase != null && span == null)
			{
				AddItem(paragraphBase, items);
				ApplyRevisionMarks(paragraphBase);
				// If hasNestedGroup is set, a field-end mark follows the item. It becomes the end
				// of the current field, and that field is popped if the stack is not empty.
				if (hasNestedGroup)
				{
					WelriTec.Fields.FieldMark fieldEnd = new WelriTec.Fields.FieldMark(document, WelriTec.Documents.FieldMarkType.FieldEnd);
					if (FieldStack().Count > 0)
					{
						CurrentField().End = fieldEnd;
						FieldStack().Pop();
					}
					AddItem(fieldEnd, items);
					hasNestedGroup = false;
				}
			}
		}
		// Restores the format saved on entry, undoing any formatting read inside this call.
		characterFormat = formatStack.Pop();
	}

	/// <summary>
	/// Returns null for an empty element, so case 24 adds nothing. Otherwise it collects child
	/// elements until it reaches a node with the same local name as the starting element. Three
	/// child names are dispatched: properties to ReadContentSpanProperties, and the other two to
	/// field readers that receive the span and items.
	/// </summary>
	private ContentSpan ReadContentSpan(System.Xml.XmlReader reader, WelriTec.Collections.ParagraphItemCollection items)
	{
		int stringKey = 0;
		if (reader.IsEmptyElement)
		{
			return null;
		}
		ContentSpan span = new ContentSpan(document);
		string endName = reader.LocalName;
		reader.Read();
		SkipToElement(reader);
		// The loop compares only the local name, so any later node with the starting element's
		// name ends it.
		while (reader.LocalName != endName)
		{
			string localName = reader.LocalName;
			if (localName != null)
			{
				if (localName == WelriTec.BookmarkStart.DecodeString("", stringKey))
				{
					ReadContentSpanProperties(reader, span);
				}
				else if (localName == WelriTec.BookmarkStart.DecodeString("", stringKey))
				{
					ReadNestedFields(reader, span, items);
				}
				else if (localName == WelriTec.BookmarkStart.DecodeString("", stringKey))
				{
					ReadFieldChildren(reader, span, items);
				}
			}
			reader.Read();
		}
		return span;
	}

	/// <summary>
	/// Uses the same end-name loop as ReadContentSpan and sets alignment, base font size, raise,
	/// font size and a toggle on the span. Missing or empty attributes leave the corresponding
	/// value unchanged.
	/// </summary>
	private void ReadContentSpanProperties(System.Xml.XmlReader reader, ContentSpan span)
	{
		int stringKey = 0;
		if (reader.IsEmptyElement)
		{
			return;
		}
		string endName = reader.LocalName;
		reader.Read();
		SkipToElement(reader);
		while (reader.LocalName != endName)
		{
			string localName = reader.LocalName;
			if (localName != null)
			{
				if (localName == WelriTec.BookmarkStart.DecodeString("", stringKey))
				{
					string alignment = reader.GetAttribute(WelriTec.BookmarkStart.DecodeString("", stringKey), namespaceUris[WelriTec.BookmarkStart.DecodeString("", stringKey)]);
					if (!string.IsNullOrEmpty(alignment))
					{
						// The attribute text is converted by ParseRubyAlign before being stored on
						// the span.
						span.SetAlignment(ParseRubyAlign(alignment));
					}
				}
				else if (localName == WelriTec.BookmarkStart.DecodeString("", stringKey))
				{
					string baseFontSize = reader.GetAttribute(WelriTec.BookmarkStart.DecodeString("", stringKey), namespaceUris[WelriTec.BookmarkStart.DecodeString("", stringKey)]);
					if (!string.IsNullOrEmpty(baseFontSize))
					{
						// The value is parsed with the invariant culture so a decimal point works
						// on any locale, then halved: "24" becomes 12f.
						span.SetBaseFontSize(float.Parse(baseFontSize, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture) / 2f);
					}
				}
				else if (localName == WelriTec.BookmarkStart.DecodeString("", stringKey))
				{
					string raise = reader.GetAttribute(WelriTec.BookmarkStart.DecodeString("", stringKey), namespaceUris[WelriTec.BookmarkStart.DecodeString("", stringKey)]);
					if (!string.IsNullOrEmpty(raise))
					{
						// Halved like the other sizes, so "6" gives a raise of 3f.
						span.SetRaise(float.Parse(raise, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture) / 2f);
					}
				}
				else if (localName == WelriTec.BookmarkStart.DecodeString("", stringKey))
				{
					string fontSize = reader.GetAttribute(WelriTec.BookmarkStart.DecodeString("", stringKey), namespaceUris[WelriTec.BookmarkStart.DecodeString("", stringKey)]);
					if (!string.IsNullOrEmpty(fontSize))
					{
						// "21" parses to 21 and is stored as 10.5f.
						span.SetFontSize(float.Parse(fontSize, System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture) / 2f);
					}
				}
				else if (localName == WelriTec.BookmarkStart.DecodeString("", stringKey))
				{
					// ReadToggleValue decides the flag from the current element, and its result is
					// stored through SetDirty.
					span.SetDirty(ReadToggleValue(reader));
				}
			}
			reader.Read();
		}
	}
}
