/*
 * Turns document elements (text ranges, fields, merge fields, form fields, OLE objects, tables and
 * pictures) into calls on the writer that GetActiveWriter returns. Most methods first pass the
 * element's character format to CharacterFormatWriter.ᜀ and then write text or field codes.
 * WriteField and WriteFormField push onto fieldStack, and only the merge-field path in WriteField
 * pops it. WriteMergeFieldText and WriteFormattedText save a writer flag, set it to true for their
 * output, and restore it afterwards. WriteTable walks rows and cells and recurses into WriteRegion
 * for cell content, using layoutIndex and two bookmark lists as shared state.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using WelriTec.Collections;
using WelriTec.Interface;
using WelriTec.Fields;
using WelriTec.Fields.Shapes;
using WelriTec;
using WelriTec.Core;
using WelriTec.Documents;

internal sealed partial class DocumentConverter
{
	#region Methods
	/// <summary>
	/// Merge fields already converted to text, with non-blank text, take one of the two formatted
	/// paths. Other text is written as it is, and text equal to DocumentConstants.fun becomes a
	/// footnote chunk.
	/// </summary>
	private void WriteTextRange(TextRange textRange)
	{
		this.AppendBookmarkIndex(textRange.CharacterFormat.CharStyleName, false);
		CharacterFormatWriter.ᜀ(textRange.CharacterFormat, this.GetActiveWriter().ᜆ());
		MergeField mergeField = textRange as MergeField;
		// Whitespace-only converted text such as "  " trims to length 0, so it falls through to
		// the plain write path.
		bool hasConvertedText = mergeField != null && mergeField.ConvertedToText && textRange.Text.Trim().Length > 0;
		// The event flag is checked first, so that text is written with only TextBefore and
		// TextAfter added, with no case, number or date formatting.
		if (hasConvertedText && mergeField.IsToTextOfMergeFieldEvent)
		{
			this.WriteMergeFieldText(textRange);
		}
		else if (hasConvertedText)
		{
			this.WriteFormattedText(textRange);
		}
		else if (textRange.Text != DocumentConstants.fun)
		{
			this.WriteText(textRange.Text, textRange.SafeText);
		}
		else
		{
			this.GetActiveWriter().ᜀ(WordChunkType.Footnote);
		}
		this.GetActiveWriter().ᜆ().ᜢ().ᜄ();
	}

	/// <summary>
	/// Only the SafeText flag picks the writer call, and the text is passed through unchanged.
	/// </summary>
	private void WriteText(string text, bool isSafeText)
	{
		if (isSafeText)
		{
			this.GetActiveWriter().ᜃ(text);
			return;
		}
		this.GetActiveWriter().ᜀ(text);
	}

	/// <summary>
	/// The index entry, TOC entry and non-merge paths return before the pop at the end, so for
	/// those types the field stays on fieldStack.
	/// </summary>
	private void WriteField(Field field)
	{
		this.fieldStack.Push(field);
		if (field is IfField)
		{
			((IfField)field).ᜈ();
		}
		this.AppendBookmarkIndex(field.CharacterFormat.CharStyleName, false);
		CharacterFormatWriter.ᜀ(field.CharacterFormat, this.GetActiveWriter().ᜆ());
		string switches = field.ConvertSwitchesToString();
		string mergeFieldName = this.GetMergeFieldName(field);
		string fieldText = this.GetFieldText(field, mergeFieldName);
		string code = string.Empty;
		// A stored Code is reused as it is, except for hyperlinks, which always have their code
		// rebuilt. A null or empty Code also forces a rebuild.
		if (field.Type != FieldType.FieldHyperlink && !string.IsNullOrEmpty(field.Code))
		{
			code = field.Code;
		}
		else
		{
			code = this.BuildFieldCode(field, mergeFieldName, fieldText, switches);
		}
		if (field.Type == FieldType.FieldIndexEntry)
		{
			this.GetActiveWriter().ᜄ(code);
			return;
		}
		if (field.Type == FieldType.FieldTOCEntry)
		{
			this.WriteField(code);
			return;
		}
		// Only MERGEFIELD and NEXT fields get result text written here, and the same flag is also
		// passed to the writer call.
		bool isMergeField = field.Type == FieldType.FieldMergeField || field.Type == FieldType.FieldNext;
		this.GetActiveWriter().ᜀ(code, field, isMergeField);
		if (!isMergeField)
		{
			return;
		}
		MergeField mergeField = field as MergeField;
		// When text items exist, each is written with its own character format; otherwise the
		// computed field text is written with the field's format.
		if (mergeField != null && mergeField.TextItems.Count > 0)
		{
			int count = mergeField.TextItems.Count;
			for (int i = 0; i < count; i++)
			{
				TextRange item = mergeField.TextItems[i] as TextRange;
				CharacterFormatWriter.ᜀ(item.CharacterFormat, this.GetActiveWriter().ᜆ());
				this.GetActiveWriter().ᜀ(item.Text);
			}
		}
		else
		{
			CharacterFormatWriter.ᜀ(field.CharacterFormat, this.GetActiveWriter().ᜆ());
			this.GetActiveWriter().ᜃ(fieldText);
		}
		this.GetActiveWriter().ᜋ();
		if (this.fieldStack.Count > 0)
		{
			this.fieldStack.Pop();
		}
	}

	/// <summary>
	/// Nothing is written when the owner isn't a DocOleObject. A storage name such as "123" is
	/// passed as 123, while a non-numeric name skips that call but still reaches the final call.
	/// </summary>
	private void WriteOleObject(Field field)
	{
		DocOleObject oleObject = field.Owner as DocOleObject;
		if (oleObject == null)
		{
			return;
		}
		int storageId = 0;
		if (int.TryParse(oleObject.OleStorageName, out storageId))
		{
			this.GetActiveWriter().ᜆ().ᜄ(storageId);
		}
		this.GetActiveWriter().ᜆ().ᜈ(true);
	}

	private void WriteMergeFieldText(ITextRange textRange)
	{
		// The flag is read here so the caller's setting can be restored once the merge text has
		// been written.
		bool previousState = this.GetActiveWriter().ᜆ().ᜥ();
		this.GetActiveWriter().ᜆ().ᜉ(true);
		MergeField mergeField = textRange as MergeField;
		if (mergeField.TextBefore != null && mergeField.TextBefore != "")
		{
			this.GetActiveWriter().ᜀ(mergeField.TextBefore);
		}
		this.GetActiveWriter().ᜀ(mergeField.Text);
		if (mergeField.TextAfter != null && mergeField.TextAfter != "")
		{
			this.GetActiveWriter().ᜀ(mergeField.TextAfter);
		}
		this.GetActiveWriter().ᜆ().ᜉ(previousState);
	}

	/// <summary>
	/// Case formatting is written back into mergeField.Text, so the field itself keeps the changed
	/// text after this call.
	/// </summary>
	private void WriteFormattedText(ITextRange textRange)
	{
		bool previousState = this.GetActiveWriter().ᜆ().ᜥ();
		this.GetActiveWriter().ᜆ().ᜉ(true);
		MergeField mergeField = textRange as MergeField;
		if (mergeField.TextFormat == TextFormat.Uppercase)
		{
			mergeField.Text = mergeField.Text.ToUpper();
		}
		else if (mergeField.TextFormat == TextFormat.Lowercase)
		{
			mergeField.Text = mergeField.Text.ToLower();
		}
		else if (mergeField.TextFormat == TextFormat.FirstCapital)
		{
			// FirstCapital uppercases only the first character, so "john smith" becomes "John
			// smith".
			string text = mergeField.Text;
			mergeField.Text = text[0].ToString().ToUpper() + text.Remove(0, 1);
		}
		else if (mergeField.TextFormat == TextFormat.Titlecase)
		{
			// Empty words from doubled spaces are kept in the array, so rejoining puts back the
			// same number of separators between words.
			string[] words = mergeField.Text.Split(new char[] { ' ' });
			for (int i = 0; i < words.Length; i++)
			{
				string word = words[i];
				if (word != string.Empty)
				{
					words[i] = word[0].ToString().ToUpper() + word.Remove(0, 1);
				}
			}
			mergeField.Text = "";
			for (int i = 0; i < words.Length; i++)
			{
				mergeField.Text += words[i];
				if (i < words.Length - 1)
				{
					mergeField.Text += BookmarkStart.b("", 2);
				}
			}
		}
		if (mergeField.TextBefore != null && mergeField.TextBefore != "")
		{
			this.GetActiveWriter().ᜀ(mergeField.TextBefore);
		}
		try
		{
			// NumberFormat takes precedence over DateFormat. The number is parsed with the
			// invariant culture and divided by 100 when the format contains the checked string, so
			// 50 is formatted as 0.5.
			if (mergeField.NumberFormat != "")
			{
				mergeField.Text = mergeField.Text.Replace(BookmarkStart.b("", 2), BookmarkStart.b("", 2)).Replace(BookmarkStart.b("", 2), "");
				double number = double.Parse(mergeField.Text, CultureInfo.InvariantCulture);
				if (mergeField.NumberFormat.Contains(BookmarkStart.b("", 2)))
				{
					number /= 100d;
				}
				this.GetActiveWriter().ᜀ(number.ToString(mergeField.NumberFormat, CultureInfo.InvariantCulture));
			}
			else if (mergeField.DateFormat != "")
			{
				// Dates are parsed and formatted with the current culture, so the same text can
				// give different results on different machines.
				DateTime date = DateTime.Parse(mergeField.Text);
				this.GetActiveWriter().ᜀ(date.ToString(mergeField.DateFormat, DateTimeFormatInfo.CurrentInfo));
			}
			else
			{
				this.GetActiveWriter().ᜀ(mergeField.Text);
			}
		}
		catch
		{
			// Any parse or format failure falls back to writing the text already adjusted for
			// case.
			this.GetActiveWriter().ᜀ(mergeField.Text);
		}
		if (mergeField.TextAfter != null && mergeField.TextAfter != "")
		{
			this.GetActiveWriter().ᜀ(mergeField.TextAfter);
		}
		this.GetActiveWriter().ᜆ().ᜉ(previousState);
	}

	/// <summary>
	/// Form field data is built only when HasFFData is set; otherwise it stays null, and the writer
	/// call below receives null.
	/// </summary>
	private void WriteFormField(FormField formField)
	{
		this.fieldStack.Push(formField);
		spr᩼ formFieldData = null;
		if (formField.HasFFData)
		{
			formFieldData = new spr᩼(formField.Type);
			FormFieldConverter.ExportFormField(formFieldData, formField);
		}
		string code = FieldTypeNames.ᜀ(formField.Type);
		CharacterFormatWriter.ᜀ(formField.CharacterFormat, this.GetActiveWriter().ᜆ());
		string switches = formField.ConvertSwitchesToString();
		// With a non-empty Value, the type name, value and switches are joined by a separator
		// string, and the whole code is then wrapped in that same string on both sides.
		if (formField.Value != null && formField.Value.Length != 0)
		{
			code = string.Concat(new string[]
			{
				code,
				BookmarkStart.b("", 11),
				formField.Value,
				BookmarkStart.b("", 11),
				switches
			});
		}
		code = string.Concat(BookmarkStart.b("", 11), code, BookmarkStart.b("", 11));
		this.GetActiveWriter().ᜀ(code, formFieldData);
		// Only text-input fields with data continue. Their range text is replaced by the data's
		// string when the range is empty or equals the separator and that string is non-empty.
		if (formFieldData == null || formField.FormFieldType != FormFieldType.TextInput)
		{
			return;
		}
		TextFormField textFormField = formField as TextFormField;
		string text = textFormField.TextRange.Text;
		if ((text.Length == 0 || text == BookmarkStart.b("", 11)) && formFieldData.ᜆ().Length > 0)
		{
			textFormField.TextRange.Text = formFieldData.ᜆ();
		}
	}

	/// <summary>
	/// layoutIndex is raised before each row and lowered after it, so it returns to its start
	/// value. Starting from 0, every row of the table is written with index 1.
	/// </summary>
	private void WriteTable(ITable table)
	{
		this.GetActiveWriter().ᜇ().ᜭ().ᜄ();
		if (table != null)
		{
			if (!string.IsNullOrEmpty((table as Table).TableStyleName))
			{
				(table as Table).ᜏ();
			}
			int rowCount = table.Rows.Count;
			for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
			{
				this.layoutIndex++;
				TableRow row = table.Rows[rowIndex];
				int cellCount = row.Cells.Count;
				for (int cellIndex = 0; cellIndex < cellCount; cellIndex++)
				{
					TableCell cell = row.Cells[cellIndex];
					this.GetActiveWriter().ᜆ().ᜢ().ᜄ();
					this.GetActiveWriter().ᜇ().ᜃ(this.layoutIndex);
					// Cell content is written before the cell's own character format and bookmark
					// index are applied.
					this.WriteRegion((BodyRegionCollection)cell.ChildObjects, true);
					CharacterFormatWriter.ᜀ(cell.CharacterFormat, this.GetActiveWriter().ᜆ());
					this.AppendBookmarkIndex(cell.CharacterFormat.CharStyleName, false);
					this.GetActiveWriter().ᜇ().ᜃ(this.layoutIndex);
					this.GetActiveWriter().ᜂ(this.layoutIndex);
				}
				// Rows at index 1 set a different pair of writer flags than rows at deeper
				// indexes.
				if (this.layoutIndex != 1)
				{
					this.GetActiveWriter().ᜇ().ᜏ(true);
					this.GetActiveWriter().ᜇ().ᜃ(this.layoutIndex);
					this.GetActiveWriter().ᜇ().dht(true);
					this.GetActiveWriter().ᜇ().ᜈ(true);
				}
				else
				{
					this.GetActiveWriter().ᜇ().ᜏ(true);
					this.GetActiveWriter().ᜇ().ᜂ(true);
					this.GetActiveWriter().ᜇ().ᜃ(this.layoutIndex);
				}
				this.WriteTableRow(this.GetActiveWriter(), row, table);
				this.GetActiveWriter().ᜀ(this.layoutIndex, cellCount);
				// After each row, buffered bookmark names are sent to the writer and both bookmark
				// lists are cleared, so names don't carry over into the next row.
				this.ClearBuffers();
				this.bookmarkNames.Clear();
				this.layoutIndex--;
			}
		}
		// These closing calls run even when table is null.
		this.GetActiveWriter().ᜇ().ᜭ().ᜄ();
		this.GetActiveWriter().ᜈ().ᜢ().ᜄ();
		this.GetActiveWriter().ᜆ().ᜢ().ᜄ();
	}

	/// <summary>
	/// Sends each entry of bookmarkNames2 to the writer in list order, then empties the list.
	/// </summary>
	private void ClearBuffers()
	{
		int count = this.bookmarkNames2.Count;
		for (int i = 0; i < count; i++)
		{
			this.GetActiveWriter().ᜂ(this.bookmarkNames2[i]);
		}
		this.bookmarkNames2.Clear();
	}

	private void WriteTableRow(sprḀ writer, TableRow row, ITable table)
	{
		// Rows with valid stored sprms are written straight from those sprms, which skips the
		// layoutIndex call made on the other path.
		if (!row.RowFormat.HasInvalidSprms && row.RowFormat.Sprms != null)
		{
			RowFormatSprmCodec.WriteRowSprms(this.GetActiveWriter().ᜇ(), row.RowFormat);
			CharacterFormatWriter.ᜀ(row.CharacterFormat, writer.ᜆ());
			return;
		}
		bool hasRowDescriptor = row.RowFormat.RowDescriptor != null;
		this.WriteTableRow(this.GetActiveWriter(), row, table, hasRowDescriptor);
		writer.ᜇ().ᜃ(this.layoutIndex);
	}

	/// <summary>
	/// Width and height are multiplied by 20 and rounded, so a width of 72 gives 1440. Only inline
	/// pictures whose shape is null or has ctp() equal to 0 go through WritePictureShape, and all
	/// others take the floating path.
	/// </summary>
	private void WritePicture(IPicture picture)
	{
		DocPicture docPicture = picture as DocPicture;
		// IsHeaderPicture is set on the picture itself, based only on the type of the active
		// writer.
		docPicture.IsHeaderPicture = this.GetActiveWriter() is HeaderFooterWriter || this.GetActiveWriter() is sprᵦ;
		int height = (int)Math.Round(picture.Height * 20f);
		int width = (int)Math.Round(picture.Width * 20f);
		if (docPicture.TextWrappingStyle != TextWrappingStyle.Inline)
		{
			this.WriteFloatingPicture(docPicture, height, width);
			return;
		}
		if (docPicture.ShapeBase == null || docPicture.ShapeBase.ᜁ().ctp() == 0)
		{
			this.WritePictureShape(docPicture, height, width);
			return;
		}
		this.WriteFloatingPicture(docPicture, height, width);
	}
	#endregion
}
