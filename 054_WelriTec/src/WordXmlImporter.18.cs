/*
 * Imports Word XML field markup into paragraph item collections. BeginField marks a field as open.
 * ProcessItems closes it: it appends the end mark, rebuilds fields of unknown type through
 * CreateField, splits include-picture codes into merge fields, and reparses the field popped from
 * FieldStack. ReadFieldXml pushes form fields onto that same stack. The shared flags inField,
 * FieldState and characterFormat tie these steps together, so BeginField and ReadFieldXml run
 * before ProcessItems for the same field.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class WordXmlImporter : IDisposable
{
	#region Meth
	private void ProcessItems(ParagraphItemCollection items)
	{
		// Closing a field clears the open flag. FieldState stays at End only while this method
		// runs and is set to Unknown at its exit.
		inField = false;
		FieldState = FieldCharType.End;
		ParagraphBase item = items.LastItem as ParagraphBase;
		// An open field takes precedence over the collection's last item, because text and marks
		// may follow the field in the collection.
		if (GetCurrentField() != null)
		{
			item = GetCurrentField();
		}

		if (!(item is MergeField))
		{
			// A page or page-count field that is still the last item has no result yet. A
			// separator and an empty text run carrying the field's formatting are added so the
			// field ends up with code, separator and result.
			if (GetCurrentField() != null && items.Count > 0 && GetCurrentField() == items.LastItem
				&& (GetCurrentField().Type == FieldType.FieldNumPages || GetCurrentField().Type == FieldType.FieldPage))
			{
				FieldMark separator = new FieldMark(this.document, FieldMarkType.FieldSeparator);
				this.AppendToCollection(separator, items);
				if (item is Field)
				{
					(item as Field).Separator = separator;
				}
				TextRange emptyResult = new TextRange(this.document);
				emptyResult.Text = string.Empty;
				emptyResult.ApplyCharacterFormat(GetCurrentField().CharacterFormat);
				this.AppendToCollection(emptyResult, items);
			}

			FieldMark fieldEnd = new FieldMark(this.document, FieldMarkType.FieldEnd);
			this.AppendToCollection(fieldEnd, items);
			if (item is Field)
			{
				Field field = item as Field;
				field.End = fieldEnd;
				// An unknown field is rebuilt from the code text that op collects from the
				// paragraph, so CreateField can choose the concrete class. The new field then
				// takes the old field's index.
				if (field.Type == FieldType.FieldUnknown)
				{
					Paragraph paragraph = item.OwnerParagraph;
					if (paragraph != null)
					{
						string fieldCode = field.op(paragraph);
						Field newField = this.CreateField(fieldCode);
						newField.CharacterFormat.jcs(field.CharacterFormat);
						newField.IsLocked = field.IsLocked;
						int fieldIndex = paragraph.Items.IndexOf(field);
						if (newField is MergeField)
						{
							newField.ParseFieldCode(fieldCode);
							int endIndex = paragraph.Items.IndexOf(fieldEnd);
							string resultText = string.Empty;
							// inResult turns on at a separator mark and off at any other mark.
							// Only text between a separator and the next mark counts as the merge
							// field's displayed result.
							bool inResult = false;
							List<DocumentObject> list = new List<DocumentObject>();
							// The loop runs up to and including the end mark, so the old code
							// runs, separator and end are all removed. Bookmark starts and ends
							// are skipped, so they stay in the paragraph.
							for (int i = fieldIndex + 1; i <= endIndex; i++)
							{
								DocumentObject current = paragraph.Items[i];
								if (current.DocumentObjectType != DocumentObjectType.BookmarkEnd
									&& current.DocumentObjectType != DocumentObjectType.BookmarkStart)
								{
									list.Add(current);
								}
								if (current is FieldMark)
								{
									inResult = (current as FieldMark).Type == FieldMarkType.FieldSeparator;
								}
								if (current is TextRange && inResult)
								{
									resultText += (current as TextRange).Text;
								}
							}
							foreach (DocumentObject codeItem in list)
							{
								if (codeItem is Field)
								{
									paragraph.Items.ckb(codeItem);
								}
								else
								{
									paragraph.Items.Remove(codeItem);
								}
							}
							if (!string.IsNullOrEmpty(resultText))
							{
								(newField as MergeField).Text = resultText;
							}
							list.Clear();
							list = null;
						}
						else
						{
							newField.Code = field.Code;
							newField.End = field.End;
							if (field.Separator != null)
							{
								newField.Separator = field.Separator;
							}
						}
						// ckb receives the index taken before the removals above. This relies on
						// those removals coming only after fieldIndex.
						paragraph.Items.ckb(fieldIndex);
						paragraph.Items.Insert(fieldIndex, newField);
					}
				}
				else if (field.Type == FieldType.FieldIncludePicture)
				{
					// The document's bdf flag is switched off only while pl reads the code, then
					// restored to its earlier value.
					bool savedFlag = this.document.bdf;
					this.document.bdf = false;
					string code = field.pl();
					this.document.bdf = savedFlag;
					Regex regex = new Regex(WelriTec.BookmarkStart.b("", 10));
					string codeBeforeMatch = string.Empty;
					// New merge fields and trailing text are inserted directly after the field,
					// and insertIndex advances with each insertion to keep them in order.
					int insertIndex = items.IndexOf(field) + 1;
					foreach (Match match in regex.Matches(code))
					{
						if (string.IsNullOrEmpty(codeBeforeMatch))
						{
							// Only the text before the first match is kept. Later matches find
							// codeBeforeMatch already filled and leave it unchanged.
							codeBeforeMatch = code.Substring(0, match.Index);
						}
						if (match.Value.Contains(WelriTec.BookmarkStart.b("", 10)))
						{
							MergeField mergeField = new MergeField(this.document);
							mergeField.Type = FieldType.FieldMergeField;
							// The merge field's name is the match with its outer braces trimmed
							// and everything from the first backslash onward dropped. For example,
							// "{ X \\* Y }" gives "X".
							mergeField.Code = match.Value.TrimStart('{').TrimEnd('}').Split('\\')[0].Trim();
							mergeField.ParseFieldCode(mergeField.Code);
							items.Insert(insertIndex, mergeField);
							insertIndex++;
						}
						TextRange trailingText = new TextRange(this.document);
						trailingText.Text = code.Substring(match.Index + match.Length);
						if (!trailingText.Text.Contains(WelriTec.BookmarkStart.b("", 10)))
						{
							items.Insert(insertIndex, trailingText);
							insertIndex++;
						}
						field.Code = codeBeforeMatch;
						int end = insertIndex + 1;
						// Walks past the inserted items, removing text runs and stepping over
						// other items until a separator mark is reached.
						while (end < items.Count)
						{
							if (items[insertIndex + 1] is TextRange)
							{
								items.Remove(items[insertIndex + 1]);
							}
							else if (!(items[insertIndex + 1] is FieldMark))
							{
								insertIndex++;
							}
							else if ((items[insertIndex + 1] as FieldMark).Type == FieldMarkType.FieldSeparator)
							{
								break;
							}
							else
							{
								insertIndex++;
							}
							end++;
						}
					}
				}
			}
			this.characterFormat = null;
		}

		if (FieldStack != null && FieldStack.Count > 0)
		{
			// The most recently pushed field is reparsed from the code returned by pm. Date and
			// time fields also get a pf call.
			Field stackedField = FieldStack.Pop();
			stackedField.ParseFieldCode(stackedField.pm());
			if (stackedField.Type == FieldType.FieldDate || stackedField.Type == FieldType.FieldTime)
			{
				stackedField.pf();
			}
		}
		FieldState = FieldCharType.Unknown;
	}

	private void BeginField()
	{
		this.inField = true;
		this.FieldState = FieldCharType.Begin;
	}

	private Field CreateField(string fieldCode)
	{
		Field field = null;
		string trimmedCode = fieldCode.Trim();
		FieldType fieldType = FieldTypeParser.vjb(trimmedCode);
		// This branch depends on the enum order: any type that compares greater than
		// FieldMergeField is a form type or falls back to a plain Field.
		if (fieldType > FieldType.FieldMergeField)
		{
			if (fieldType == FieldType.FieldFormTextInput || fieldType == FieldType.FieldFormCheckBox || fieldType == FieldType.FieldFormDropDown)
			{
				// A form type reuses the field that is already open. Otherwise the upper-cased
				// code picks the form field class.
				if (this.GetCurrentField() != null)
				{
					field = this.GetCurrentField();
				}
				else
				{
					string upperCode = trimmedCode.ToUpper();
					if (upperCode == WelriTec.BookmarkStart.b("", 2) || upperCode == WelriTec.BookmarkStart.b("", 2))
					{
						field = new TextFormField(this.document);
					}
					else if (upperCode == WelriTec.BookmarkStart.b("", 2) || upperCode == WelriTec.BookmarkStart.b("", 2))
					{
						field = new DropDownFormField(this.document);
					}
					else if (upperCode == WelriTec.BookmarkStart.b("", 2) || upperCode == WelriTec.BookmarkStart.b("", 2))
					{
						field = new CheckBoxFormField(this.document);
					}
				}
			}
			else
			{
				field = new Field(this.document);
			}
		}
		else if (fieldType == FieldType.FieldIf)
		{
			field = new IfField(this.document);
		}
		else if (fieldType == FieldType.FieldMergeField)
		{
			field = new MergeField(this.document);
		}
		else
		{
			field = new Field(this.document);
		}

		// The code is appended, not assigned, so any code already on a reused open field is kept.
		field.Code += fieldCode;
		// A form field keeps the type set by its own class instead of the parsed type.
		if (!(field is FormField))
		{
			field.Type = fieldType;
		}
		return field;
	}

	private void AppendFieldEnd(ParagraphBase item, ParagraphItemCollection items)
	{
		int count = items.Count;
		// An end mark is only added when the item directly follows a field mark.
		if (!(item.PreviousSibling is FieldMark))
		{
			return;
		}
		FieldMark fieldMark = new FieldMark(this.document, FieldMarkType.FieldEnd);
		this.AddParagraphItem(fieldMark, items);
		(items[count - 3] as Field).End = fieldMark;
	}

	private void ReadFieldXml(XmlReader reader, ParagraphItemCollection items)
	{
		if (reader.IsEmptyElement)
		{
			return;
		}
		reader.MoveToContent();
		string elementName = reader.LocalName;
		reader.Read();
		this.SkipToElement(reader);
		// Reads child nodes until the reader returns to a node with the opening element's name. An
		// empty element returns at once, because it has no closing tag.
		while (reader.LocalName != elementName)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				string localName = reader.LocalName;
				if (localName == WelriTec.BookmarkStart.b("", 14) && !reader.IsEmptyElement)
				{
					Stream fieldStream = this.CopyNodeToStream(reader);
					FormField formField = this.ReadFormField(fieldStream);
					this.GetFieldStack().Push(formField);
					// The copied stream is read twice: once by ReadFormField and, after rewinding,
					// again for the field's properties.
					fieldStream.Position = 0L;
					XmlReader fieldReader = XmlReaderFactory.cmi(fieldStream);
					this.ReadFieldProperties(fieldReader, formField);
					if (this.characterFormat != null)
					{
						formField.ApplyCharacterFormat(this.characterFormat);
					}
					// A pending character format is used by one form field only, then cleared.
					this.characterFormat = null;
					if (items.OwnerBase is Paragraph)
					{
						this.AddParagraphItem(formField, items);
					}
				}
			}
			if (reader.NodeType == XmlNodeType.Whitespace)
			{
				this.SkipToElement(reader);
			}
		}
	}
	#endregion
}
