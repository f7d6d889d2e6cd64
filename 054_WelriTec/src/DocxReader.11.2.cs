/*
 * Reads Word field markup from an XmlReader into a paragraph's item collection. ReadFieldsFromXml
 * reads field-character attributes from the current element and either re-reads the captured node
 * through ReadFieldXml or hands off to BeginField, ConvertToTableOfContents or ProcessFields.
 * ProcessFieldCharacter takes field text and either extends the field returned by fka() or creates
 * a new field and pushes it on the stack returned by fjz(). The methods share the fields
 * fieldBegun, fieldCharType, characterFormat, isFieldEnd and fieldCodeBuffer, so the result
 * depends on the order in which field markers and text arrive.
 */
using System;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using System.Collections.Generic;
using System.IO;
using WelriTec.Collections;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class DocxReader : IDisposable
{
	/// <summary>
	/// Looks the value up in a name-to-index table and switches on the index; a null value or one
	/// not in the table falls back to Center, as does any index outside 0 to 5.
	/// </summary>
	private RubyAlign ParseRubyAlign(string value)
	{
		if (value != null)
		{
			var dictionary = ElementIndexTable.mak;
			// The table is built on the first call and kept in a static field, so later calls
			// reuse it; each index matches the order of the Add calls.
			if (dictionary == null)
			{
				dictionary = new Dictionary<string, int>(6);
				dictionary.Add(BookmarkStart.b("", 16), 0);
				dictionary.Add(BookmarkStart.b("", 16), 1);
				dictionary.Add(BookmarkStart.b("", 16), 2);
				dictionary.Add(BookmarkStart.b("", 16), 3);
				dictionary.Add(BookmarkStart.b("", 16), 4);
				dictionary.Add(BookmarkStart.b("", 16), 5);
				ElementIndexTable.mak = dictionary;
			}
			int index;
			if (dictionary.TryGetValue(value, out index))
			{
				switch (index)
				{
					case 0:
						return RubyAlign.DistributeLetter;
					case 1:
						return RubyAlign.DistributeSpace;
					case 2:
						return RubyAlign.Left;
					case 3:
						return RubyAlign.Right;
					case 4:
						return RubyAlign.RightVertical;
					case 5:
						return RubyAlign.Center;
				}
			}
		}
		return RubyAlign.Center;
	}
	/// <summary>
	/// Steps through child nodes until the reader reaches a node whose local name equals the
	/// starting element's, passing each matching child to ReadParagraphItems with the first flag
	/// set; an empty element returns without moving the reader.
	/// </summary>
	private void ReadFieldBlock(XmlReader reader, BorderSettings border, ParagraphItemCollection items)
	{
		if (reader.IsEmptyElement)
		{
			return;
		}
		string elementName = reader.LocalName;
		reader.Read();
		SkipWhitespace(reader);
		while (reader.LocalName != elementName)
		{
			if (reader.LocalName == BookmarkStart.b("", 19))
			{
				ReadParagraphItems(reader, items, true, false, border);
			}
			reader.Read();
		}
	}
	/// <summary>
	/// Same walk as ReadFieldBlock, but matching children go to ReadParagraphItems with the second
	/// flag set instead of the first.
	/// </summary>
	private void ReadFieldRun(XmlReader reader, BorderSettings border, ParagraphItemCollection items)
	{
		if (reader.IsEmptyElement)
		{
			return;
		}
		string elementName = reader.LocalName;
		reader.Read();
		SkipWhitespace(reader);
		while (reader.LocalName != elementName)
		{
			if (reader.LocalName == BookmarkStart.b("", 13))
			{
				ReadParagraphItems(reader, items, false, true, border);
			}
			reader.Read();
		}
	}
	private void ProcessFieldCharacter(XmlReader reader, ParagraphItemCollection items)
	{
		string text = reader.ReadString();
		// Empty text adds nothing and leaves all field state unchanged.
		if (text == null || text == string.Empty)
		{
			return;
		}
		// The new field is compared with the current field just below, and it is only added to the
		// items when that branch is not taken.
		Field field = CreateField(text);
		// Taken while a field from fka() is open and no field is being begun; its text then
		// extends that field or becomes a text run.
		if (!fieldBegun && fka() != null && (!IsSupportedFormField() || field != fka()))
		{
			ParagraphBase paragraphBase = items.LastItem as ParagraphBase;
			IDocumentObject nextItem = SkipBookmarkSiblings(fka().NextSibling);
			int index = -1;
			// When only bookmarks follow the open field, the open field becomes the reference item
			// and sets the index later compared with the end of the list.
			if (fka() != null && nextItem == null)
			{
				paragraphBase = fka();
				if (fka().NextSibling == null)
				{
					index = items.IndexOf(fka());
				}
				else
				{
					index = items.IndexOf(items.LastItem);
				}
			}
			// After a separator, or inside a simple field, text following a merge field becomes
			// the field's display text rather than its code.
			if ((fieldCharType == FieldCharType.Seperate || fieldCharType == FieldCharType.SimpleField) && paragraphBase is MergeField)
			{
				Field currentField = fka();
				currentField.Text = currentField.Text + text;
				if (characterFormat != null)
				{
					fka().ApplyCharacterFormat(characterFormat);
				}
				return;
			}
			if (fka() != null && ((index >= 0 && index == items.Count - 1) || IsSupportedFormField()) && fieldCharType != FieldCharType.Seperate)
			{
				if ((characterFormat != null && fka().CharacterFormat.ᜄ(characterFormat)) || string.IsNullOrEmpty(fka().Code) || fka().Type == FieldType.FieldMergeField || fka().Type == FieldType.FieldTOC)
				{
					Field currentField = fka();
					currentField.Code = currentField.Code + text;
					// An unknown field is removed and rebuilt from its longer code, so CreateField
					// can pick a more specific type; the rebuilt field takes the lock flag, and
					// isFieldEnd is then cleared.
					if (fka().Type == FieldType.FieldUnknown)
					{
						Field unknownField = fjz().Pop();
						items.Remove(unknownField);
						unknownField = CreateField(unknownField.Code);
						if (characterFormat != null)
						{
							unknownField.ApplyCharacterFormat(characterFormat);
						}
						unknownField.IsLocked = isFieldEnd;
						isFieldEnd = false;
						items.Add(unknownField);
						// The rebuilt field is pushed only when it is not already the current
						// field, which keeps the stack from holding it twice.
						if (fka() != unknownField)
						{
							fjz().Push(unknownField);
						}
						return;
					}
					if (IsSupportedFormField())
					{
						items.Add(fka());
					}
					return;
				}
			}
			if (fka() != null && fieldCharType != FieldCharType.Seperate)
			{
				Field previousField = fka();
				string code = previousField.dui() + text;
				// Like the case above, but the rebuilt field goes back into its owner paragraph at
				// its old position and keeps the old field's code and character format.
				if (fka().Type == FieldType.FieldUnknown)
				{
					Field oldField = fjz().Pop();
					int position = oldField.amc();
					ParagraphItemCollection ownerItems = oldField.OwnerParagraph.Items;
					ownerItems.Remove(oldField);
					oldField = CreateField(code);
					oldField.Code = previousField.Code;
					oldField.CharacterFormat = previousField.CharacterFormat;
					oldField.IsLocked = isFieldEnd;
					isFieldEnd = false;
					ownerItems.Insert(position, oldField);
					if (fka() != oldField)
					{
						fjz().Push(oldField);
					}
				}
			}
			// A merge field takes the text as code, and the item directly after the field's
			// position is removed.
			if (fka().Type == FieldType.FieldMergeField)
			{
				fka().Code += text;
				int position = fka().amc();
				if (items.Count > position + 1)
				{
					items.RemoveAt(position + 1);
				}
				return;
			}
			// Any other text after the open field becomes a formatted text run.
			TextRange textRange = new TextRange(document);
			if (characterFormat != null)
			{
				textRange.ApplyCharacterFormat(characterFormat);
			}
			textRange.Text = text;
			AppendItem(textRange, items);
			return;
		}
		if (field.Type == FieldType.FieldMergeField)
		{
			// Clearing the buffer starts code collection afresh for the new merge field.
			fieldCodeBuffer.Remove(0, fieldCodeBuffer.Length);
			if (characterFormat != null)
			{
				field.ApplyCharacterFormat(characterFormat);
			}
			field.IsLocked = isFieldEnd;
			isFieldEnd = false;
			AppendItem(field, items);
			fjz().Push(field);
			return;
		}
		field.Code = text;
		FormField formField = items.LastItem as FormField;
		// A form field directly after another of the same type with different code is merged into
		// the earlier one instead of being added again.
		if (formField != null && formField.Type == field.Type && formField.Code != field.Code)
		{
			formField.Code = formField.Code + field.Code;
			return;
		}
		fieldCodeBuffer.Remove(0, fieldCodeBuffer.Length);
		if (characterFormat != null)
		{
			field.ApplyCharacterFormat(characterFormat);
		}
		field.IsLocked = isFieldEnd;
		isFieldEnd = false;
		AppendItem(field, items);
		ApplyCurrentRevision(field);
		// Form fields are added without being pushed, so later text does not treat them as the
		// open field.
		if (!(field is FormField))
		{
			fjz().Push(field);
		}
	}
	/// <summary>
	/// Returns the first sibling that is not a bookmark marker, or null when none follows.
	/// </summary>
	private IDocumentObject SkipBookmarkSiblings(IDocumentObject item)
	{
		while (item is BookmarkStart || item is BookmarkEnd)
		{
			item = item.NextSibling;
		}
		return item;
	}
	private void ReadFieldsFromXml(XmlReader reader, ParagraphItemCollection items)
	{
		string charType = reader.GetAttribute(BookmarkStart.b("", 0), attributeNames[BookmarkStart.b("", 0)]);
		string lockValue = reader.GetAttribute(BookmarkStart.b("", 0), attributeNames[BookmarkStart.b("", 0)]);
		if (charType == BookmarkStart.b("", 0) && lockValue != null)
		{
			// isFieldEnd is held until the next field is created, which copies it into IsLocked
			// and then clears it.
			isFieldEnd = IsKnownTableAttribute(lockValue);
		}
		if (charType == null)
		{
			return;
		}
		// The node is captured into a stream so it can be scanned first and then read again.
		Stream stream = CaptureNode(reader);
		if (FindTocElement(stream))
		{
			XmlReader xmlReader = XmlReaderFactory.ᜀ(stream);
			ReadFieldXml(xmlReader, items);
			return;
		}
		if (charType == BookmarkStart.b("", 0))
		{
			BeginField();
		}
		else if (charType == BookmarkStart.b("", 0))
		{
			ConvertToTableOfContents(items);
		}
		else if (charType == BookmarkStart.b("", 0))
		{
			ProcessFields(items);
		}
	}
	/// <summary>
	/// Reads the stream to the end unless the element is found first; either way the reader cannot
	/// be reused.
	/// </summary>
	private bool FindTocElement(Stream stream)
	{
		XmlReader xmlReader = XmlReaderFactory.ᜀ(stream);
		while (xmlReader.Read())
		{
			if (xmlReader.LocalName == BookmarkStart.b("", 12))
			{
				return true;
			}
		}
		return false;
	}
	private void ConvertToTableOfContents(ParagraphItemCollection items)
	{
		// Reaching the separator ends the begin phase, so later text is handled in the Seperate
		// state.
		fieldBegun = false;
		fieldCharType = FieldCharType.Seperate;
		ParagraphBase paragraphBase = items.LastItem as ParagraphBase;
		if (fka() != null)
		{
			paragraphBase = fka();
		}
		if ((paragraphBase is Field || paragraphBase is TextRange) && !(paragraphBase is MergeField))
		{
			bool flag = paragraphBase is Field && ((Field)paragraphBase).Type == FieldType.FieldTOC;
			bool flag2 = paragraphBase is TextRange;
			var text2 = fieldCodeBuffer.ToString();
			if (flag)
			{
				// A field that is not attached to an owner is left alone and gets no separator.
				if (paragraphBase.Owner == null)
				{
					return;
				}
				((Field)paragraphBase).ParseFieldCode(((Field)paragraphBase).dui());
				// The field is swapped for a TableOfContent built from its formatting string, and
				// the owning paragraph is marked as a contents paragraph.
				TableOfContent tableOfContent = new TableOfContent(document, fka().FormattingString);
				document.TOC = tableOfContent;
				tableOfContent.FormattingString = fka().FormattingString;
				items.Remove(paragraphBase);
				AppendItem(tableOfContent, items);
				if (items.OwnerBase is Paragraph)
				{
					((Paragraph)items.OwnerBase).IsTOCPara = true;
				}
				else
				{
					(items.OwnerBase as ParagraphBase).OwnerParagraph.IsTOCPara = true;
				}
				paragraphBase = tableOfContent.TOCField;
			}
			else if (!flag2)
			{
				Field field = paragraphBase as Field;
				if (field != null && field.FormattingString.Contains(text2))
				{
					// Buffered code is added to the formatting string only when that string
					// already contains the buffer's text.
					field.m_formattingString = field.m_formattingString + fieldCodeBuffer;
				}
			}
			// The separator mark is added after the field or text run and, for a field, stored as
			// its Separator.
			var fieldMark = new FieldMark(document, FieldMarkType.FieldSeparator);
			AppendParagraph(fieldMark, items);
			if (paragraphBase is Field)
			{
				((Field)paragraphBase).Separator = fieldMark;
			}
			return;
		}
		if (paragraphBase is MergeField && fieldCodeBuffer.Length > 0)
		{
			var mergeField = (MergeField)paragraphBase;
			string text = mergeField.FieldName;
			// The merge field is parsed again with the buffered code added to its value, the
			// earlier field name is restored if it was not empty, and the buffer is then cleared.
			mergeField.ParseFieldCode(mergeField.Value + fieldCodeBuffer.ToString());
			if (!string.IsNullOrEmpty(text))
			{
				mergeField.FieldName = text;
			}
			fieldCodeBuffer.Remove(0, fieldCodeBuffer.Length);
		}
	}
}
