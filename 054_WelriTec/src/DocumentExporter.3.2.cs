/*
 * Writes the document's model into the writer context returned by this.Context(), one kind of
 * object per method: header/footer stories, text runs, fields, merge fields, form fields, tables
 * and rows, and pictures. Most methods first export the object's character format into
 * Context().Target(), then call one of the context's insert or write methods, and clear the
 * target's entries where a later run must not inherit them. Fields are pushed onto fieldStack as
 * they are written. While ProcessTable writes a row, bookmarkId is one higher, and that value sets
 * TabCount and the row's format flags.
 */
using System;
using System.Collections;
using Spire.CompoundFile.Doc;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Core;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

internal sealed partial class DocExporter
{
	/// <summary>
	/// Ensures there is at least one section, then gives every empty header/footer story of every
	/// section one empty Paragraph.
	/// </summary>
	private void FillHeadersFooters()
	{
		if (this.document.Sections.Count == 0)
		{
			this.document.AddSection();
		}
		// The enumerator is walked by hand and disposed in the finally block, so it is released
		// even when adding a paragraph throws.
		IEnumerator enumerator = this.document.Sections.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				Section section2 = (Section)enumerator.Current;
				// Casts 0 through 5 to HeaderFooterType, so exactly six stories per section are
				// checked.
				for (int i = 0; i < 6; i++)
				{
					if (section2.HeadersFooters[(HeaderFooterType)i].ChildObjects.Count == 0)
					{
						Paragraph item = new Paragraph(this.document);
						section2.HeadersFooters[(HeaderFooterType)i].ChildObjects.Add(item);
					}
				}
			}
		}
		finally
		{
			IDisposable disposable;
			if ((disposable = (enumerator as IDisposable)) != null)
			{
				disposable.Dispose();
			}
		}
	}

	private void ProcessTextRange(TextRange textRange)
	{
		// A style bookmark and the character properties are written first, so they apply to
		// whichever of the four text paths follows.
		this.WriteBookmark(textRange.CharacterFormat.CharStyleName, false);
		CharacterSprmHelper.ExportCharacterProperties(textRange.CharacterFormat, this.Context().Target());
		MergeField mergeField = textRange as MergeField;
		// The merge-field paths are taken only for a MergeField with ConvertedToText and visible
		// text: text of "  " trims to length 0 and falls through to plain text writing.
		bool convertedText = mergeField != null && mergeField.ConvertedToText && textRange.Text.Trim().Length > 0;
		if (convertedText && mergeField.IsToTextOfMergeFieldEvent)
		{
			this.WriteMergeFieldText(textRange);
		}
		else if (convertedText)
		{
			this.ProcessMergeFieldRange(textRange);
		}
		else if (textRange.Text != ControlCodes.StartOfTextValue)
		{
			// Text equal to ControlCodes.StartOfTextValue inserts a Footnote chunk instead of
			// characters.
			this.WriteText(textRange.Text, textRange.SafeText);
		}
		else
		{
			this.Context().InsertChunk(WordChunkType.Footnote);
		}
		// Clears the exported character properties so the next run starts without them.
		this.Context().Target().Entries.ClearEntries();
	}

	private void WriteText(string text, bool safeText)
	{
		// Text marked safe is inserted as one piece; any other text goes through
		// WriteMultilineText.
		if (safeText)
		{
			this.Context().InsertText(text);
			return;
		}
		this.Context().WriteMultilineText(text);
	}

	private void ProcessField(Field field)
	{
		this.fieldStack.Push(field);
		if (field is IfField)
		{
			(field as IfField).cuc();
		}
		this.WriteBookmark(field.CharacterFormat.CharStyleName, false);
		CharacterSprmHelper.ExportCharacterProperties(field.CharacterFormat, this.Context().Target());
		string switches = field.ConvertSwitchesToString();
		string fieldName = this.GetMergeFieldName(field);
		string fieldValue = this.GetFieldValue(field, fieldName);
		string text;
		// A stored field code is reused, except for hyperlinks and fields with an empty code,
		// whose code BuildFieldText assembles.
		if (field.Type != FieldType.FieldHyperlink && !string.IsNullOrEmpty(field.Code))
		{
			text = field.Code;
		}
		else
		{
			text = this.BuildFieldText(field, fieldName, fieldValue, switches);
		}
		// Index entries are written together with their result, and TOC entries only get a field
		// begin; both return before InsertField.
		if (field.Type == FieldType.FieldIndexEntry)
		{
			this.Context().WriteFieldWithResult(text);
			return;
		}
		if (field.Type == FieldType.FieldTOCEntry)
		{
			this.WriteFieldBegin(text);
			return;
		}
		// Only MergeField and Next fields continue past InsertField to write a result; every other
		// type returns right after it.
		bool addSpace = field.Type == FieldType.FieldMergeField || field.Type == FieldType.FieldNext;
		this.Context().InsertField(text, field, addSpace);
		if (!addSpace)
		{
			return;
		}
		MergeField mergeField = field as MergeField;
		// A merge field's TextItems are written as the result, each with its own character format;
		// otherwise fieldValue is written with the field's format.
		if (mergeField != null && mergeField.TextItems.Count > 0)
		{
			TextRange textRange = null;
			int num = 0;
			int count = mergeField.TextItems.Count;
			while (num < count)
			{
				textRange = (mergeField.TextItems[num] as TextRange);
				CharacterSprmHelper.ExportCharacterProperties(textRange.CharacterFormat, this.Context().Target());
				this.Context().WriteMultilineText(textRange.Text);
				num++;
			}
		}
		else
		{
			CharacterSprmHelper.ExportCharacterProperties(field.CharacterFormat, this.Context().Target());
			this.Context().InsertText(fieldValue);
		}
		this.Context().IsEmpty();
		if (this.fieldStack.Count > 0)
		{
			this.fieldStack.Pop();
		}
	}

	private void ProcessOleField(Field field)
	{
		// Only fields owned by a DocOleObject are handled; a numeric storage name such as "12"
		// also sets the target's Ordinal to 12, while HasFormula is set in both branches.
		DocOleObject docOleObject = field.Owner as DocOleObject;
		if (docOleObject == null)
		{
			return;
		}
		int embedStoreID = 0;
		if (int.TryParse(docOleObject.OleStorageName, out embedStoreID))
		{
			this.Context().Target().Ordinal = embedStoreID;
			this.Context().Target().HasFormula = true;
		}
		else
		{
			this.Context().Target().HasFormula = true;
		}
	}

	private void WriteMergeFieldText(ITextRange textRange)
	{
		// The result of egg() is saved, ego(true) holds for the writes below, and ego is then
		// restored to the saved value.
		bool found = this.Context().Target().egg();
		this.Context().Target().ego(true);
		MergeField mergeField = textRange as MergeField;
		// TextBefore and TextAfter are written only when non-null and non-empty.
		if (mergeField.TextBefore != null && mergeField.TextBefore != "")
		{
			this.Context().WriteMultilineText(mergeField.TextBefore);
		}
		this.Context().WriteMultilineText(mergeField.Text);
		if (mergeField.TextAfter != null && mergeField.TextAfter != "")
		{
			this.Context().WriteMultilineText(mergeField.TextAfter);
		}
		this.Context().Target().ego(found);
	}

	private void ProcessMergeFieldRange(ITextRange textRange)
	{
		bool found = this.Context().Target().egg();
		this.Context().Target().ego(true);
		MergeField mergeField = textRange as MergeField;
		if (mergeField.TextBefore != null && mergeField.TextBefore != "")
		{
			this.Context().WriteMultilineText(mergeField.TextBefore);
		}
		try
		{
			// Text is replaced by the result of dfe(); if dfe throws, the assignment does not
			// happen and the existing Text is written instead.
			mergeField.Text = mergeField.dfe();
			this.Context().WriteMultilineText(mergeField.Text);
		}
		catch
		{
			this.Context().WriteMultilineText(mergeField.Text);
		}
		if (mergeField.TextAfter != null && mergeField.TextAfter != "")
		{
			this.Context().WriteMultilineText(mergeField.TextAfter);
		}
		this.Context().Target().ego(found);
	}

	private void ProcessFormField(FormField formField)
	{
		this.fieldStack.Push(formField);
		FormFieldRecord formFieldData = null;
		// A FormFieldRecord is built and filled only when HasFFData is set; otherwise null is
		// passed to InsertFormField.
		if (formField.HasFFData)
		{
			formFieldData = new FormFieldRecord(formField.Type);
			FormFieldFiller.unv(formFieldData, formField);
		}
		string text = FieldTypeNames.ToStr(formField.Type);
		CharacterSprmHelper.ExportCharacterProperties(formField.CharacterFormat, this.Context().Target());
		string value = formField.ConvertSwitchesToString();
		// The value and the switches are appended, each after a separator, only when Value is
		// non-empty; the whole code is then wrapped in the same separator.
		if (formField.Value != null && formField.Value.Length > 0)
		{
			string text2 = text;
			text = string.Concat(new string[]
			{
				text2,
				ClipboardData.b("", 8),
				formField.Value,
				ClipboardData.b("", 8),
				value
			});
		}
		text = ClipboardData.b("", 8) + text + ClipboardData.b("", 8);
		this.Context().InsertFormField(text, formFieldData);
		// After insertion, a text input whose run is empty, or holds only the separator, takes the
		// record's default text if that text is non-empty.
		if (formFieldData != null && formField.FormFieldType == FormFieldType.TextInput)
		{
			TextRange textRange = (formField as TextFormField).TextRange;
			if ((textRange.Text.Length == 0 || textRange.Text == ClipboardData.b("", 8)) && formFieldData.DefaultText().Length > 0)
			{
				textRange.Text = formFieldData.DefaultText();
			}
		}
	}

	private void ProcessTable(ITable table)
	{
		// Format sprms are cleared before the rows and, with the other two property sets, again
		// afterwards, so table formatting does not leak to the next item.
		this.Context().GetFormat().Sprms.ClearEntries();
		if (table != null)
		{
			if (!string.IsNullOrEmpty((table as Table).TableStyleName))
			{
				(table as Table).ApplyStyle();
			}
			int rowCount = table.Rows.Count;
			for (int i = 0; i < rowCount; i++)
			{
				// Raised for each row and lowered after it, so any table written while the cells
				// are processed sees a higher value.
				this.bookmarkId++;
				TableRow row = table.Rows[i];
				int count = row.Cells.Count;
				for (int j = 0; j < count; j++)
				{
					TableCell tableCell = row.Cells[j];
					this.Context().Target().Entries.ClearEntries();
					this.Context().GetFormat().TabCount = this.bookmarkId;
					// Cell contents go through WriteRegionItems before the cell's own character
					// format and bookmark are written and the cell is closed.
					this.WriteRegionItems(tableCell.ChildObjects, true);
					CharacterSprmHelper.ExportCharacterProperties(tableCell.CharacterFormat, this.Context().Target());
					this.WriteBookmark(tableCell.CharacterFormat.CharStyleName, false);
					this.Context().GetFormat().TabCount = this.bookmarkId;
					this.Context().WriteCellEnd(this.bookmarkId);
				}
				// When bookmarkId is 1, the row format gets Bold and BoldCs; any other value gets
				// Bold, Hidden and Vanish.
				if (this.bookmarkId == 1)
				{
					this.Context().GetFormat().Bold = true;
					this.Context().GetFormat().BoldCs = true;
					this.Context().GetFormat().TabCount = this.bookmarkId;
				}
				else
				{
					this.Context().GetFormat().Bold = true;
					this.Context().GetFormat().TabCount = this.bookmarkId;
					this.Context().GetFormat().Hidden = true;
					this.Context().GetFormat().Vanish = true;
				}
				this.ProcessRow(this.Context(), row, table);
				this.Context().WriteRowEnd(this.bookmarkId, count);
				// After the row end, which is given the cell count, the bookmarks listed in
				// associatedStrings are removed and bookmarkNames is emptied.
				this.FlushTextBuffer();
				this.bookmarkNames.Clear();
				this.bookmarkId--;
			}
		}
		this.Context().GetFormat().Sprms.ClearEntries();
		this.Context().GetOtherProps().Entries.ClearEntries();
		this.Context().Target().Entries.ClearEntries();
	}

	private void FlushTextBuffer()
	{
		// Removes each bookmark named in associatedStrings from the context, then empties the
		// list.
		for (int i = 0; i < this.associatedStrings.Count; i++)
		{
			this.Context().RemoveBookmark(this.associatedStrings[i]);
		}
		this.associatedStrings.Clear();
	}

	private void ProcessRow(IDocumentEditor editor, TableRow row, ITable table)
	{
		// Rows with valid sprms are applied through RowFormatApplier.unn; otherwise WriteTableRow
		// builds the row, told whether a RowDescriptor exists.
		if (row.RowFormat.Sprms != null && !row.RowFormat.HasInvalidSprms)
		{
			RowFormatApplier.unn(this.Context().GetFormat(), row.RowFormat);
			CharacterSprmHelper.ExportCharacterProperties(row.CharacterFormat, editor.Target());
			return;
		}
		this.WriteTableRow(this.Context(), row, table, row.RowFormat.RowDescriptor != null);
		editor.GetFormat().TabCount = this.bookmarkId;
	}

	private void ProcessPicture(IPicture picture)
	{
		DocPicture docPicture = picture as DocPicture;
		// Marked as a header picture when the context is a ChunkWriterBase or a
		// PictureAwareWriter.
		docPicture.IsHeaderPicture = this.Context() is ChunkWriterBase || this.Context() is PictureAwareWriter;
		// Height and width are multiplied by 20 and rounded; a height of 36.5 gives 730.
		int num = (int)Math.Round((double)(picture.Height * 20f));
		int num2 = (int)Math.Round((double)(picture.Width * 20f));
		// An inline picture goes through WritePicture only when it has no ShapeBase or its shape
		// is also inline; every other picture goes through WritePicture2.
		if (docPicture.TextWrappingStyle == TextWrappingStyle.Inline && (docPicture.ShapeBase == null || docPicture.ShapeBase.lnk().GetWrapStyle() == TextWrappingStyle.Inline))
		{
			this.WritePicture(docPicture, num, num2);
		}
		else
		{
			this.WritePicture2(docPicture, num, num2);
		}
	}

	private void WritePicture2(DocPicture picture, int height, int width)
	{
		this.WriteParagraphBase(picture);
		int num = (int)Math.Round((double)(picture.VerticalPosition * 20f));
		int num2 = (int)Math.Round((double)(picture.HorizontalPosition * 20f));
		PictureFormat pictureFormat = new PictureFormat();
		pictureFormat.SetHorizontalOrigin(picture.HorizontalOrigin);
		pictureFormat.SetVerticalOrigin(picture.VerticalOrigin);
		pictureFormat.SetLeft(num2);
		pictureFormat.SetTop(num);
		// Width and height are percentage-scaled and truncated: width 730 at WidthScale 50 gives
		// 365.
		pictureFormat.SetWidth((int)((float)width / 100f * picture.WidthScale));
		pictureFormat.SetHeight((int)((float)height / 100f * picture.HeightScale));
		pictureFormat.SetWrapType(picture.TextWrappingType);
		// The Behind style always sets behind-text; any other style uses IsUnderText.
		if (picture.TextWrappingStyle == TextWrappingStyle.Behind)
		{
			pictureFormat.SetBehindText(true);
		}
		else
		{
			pictureFormat.SetBehindText(picture.IsUnderText);
		}
		// An inline picture whose shape is not inline takes the shape's wrap style.
		if (picture.TextWrappingStyle == TextWrappingStyle.Inline && picture.ShapeBase != null && picture.ShapeBase.lnk().GetWrapStyle() != TextWrappingStyle.Inline)
		{
			pictureFormat.SetWrapStyle(picture.ShapeBase.lnk().GetWrapStyle());
		}
		else
		{
			pictureFormat.SetWrapStyle(picture.TextWrappingStyle);
		}
		pictureFormat.SetHorizontalAlignment(picture.HorizontalAlignment);
		pictureFormat.SetVerticalAlignment(picture.VerticalAlignment);
		pictureFormat.SetId(picture.ShapeId);
		pictureFormat.hoh(0);
		pictureFormat.SetPictureName(picture.AlternativeText);
		this.Context().InsertPicture(picture, pictureFormat);
		if (picture.EmbedBody != null)
		{
			// The embedded body is written under the picture's shape id.
			this.WriteBodyItems(picture.EmbedBody, pictureFormat.GetId());
		}
	}
	// The field code written when the field keeps none: its type name, then the hyperlink target, the name, the value and the switches
	// (DocumentExporter.7.2 BuildFieldText; 055 DocumentExporter.7 BuildFieldString).
	private string BuildFieldText(Field field, string fieldName, string fieldValue, string switches)
	{
		// An expression field starts from an empty code instead of its type name.
		string text = ClipboardData.b("", 10) + FieldTypeNames.ToStr(field.Type) + ClipboardData.b("", 10);
		if (field.Type == FieldType.FieldExpression)
		{
			text = "";
		}
		// A hyperlink puts its switches before the name and the value, preceded by its Value when
		// a local reference exists, with that reference last.
		if (field.Type == FieldType.FieldHyperlink && switches.Length != 0)
		{
			if (field.LocalReference != null && field.LocalReference != string.Empty)
			{
				text = text + ClipboardData.b("", 10) + field.Value;
				text = text + ClipboardData.b("", 10) + switches;
				text = text + ClipboardData.b("", 10) + field.LocalReference;
			}
			else
			{
				text = text + ClipboardData.b("", 10) + switches;
			}
		}
		if (fieldName.Length != 0)
		{
			text = text + ClipboardData.b("", 10) + fieldName;
		}
		// Value is omitted when equal to fieldName, so a merge field whose name and value match
		// shows the name once.
		if (field.Value != null && field.Value.Length != 0 && fieldName != field.Value)
		{
			text = text + ClipboardData.b("", 10) + field.Value;
		}
		if (field.Type != FieldType.FieldHyperlink && switches.Length != 0)
		{
			text = text + ClipboardData.b("", 10) + switches;
		}
		return text;
	}
}
