/*
 * Converts document-model runs, fields, form fields, OLE markers, tables and pictures into output
 * written to the sink returned by GetActiveTarget(). Each export method first loads the element's
 * character properties into the sink's character sprms and then appends text, field marks, cell or
 * row ends, or pictures. Fields and form fields are pushed onto the shared fieldStack, and only
 * merge and NEXT fields are popped here. StyleId is shared across nested ExportTable calls and
 * tracks table depth. bookmarkNames2 collects bookmark names that are written after each table
 * row.
 */
using Spire.CompoundFile.Doc;

internal sealed partial class DocumentExporter
{
	private void ExportTextRun(WelriTec.Fields.TextRange textRange)
	{
		// The font index and character properties go into the shared character sprms before any
		// branch appends text, so every branch writes with this run's formatting.
		WriteFontIndex(textRange.CharacterFormat.CharStyleName, false);
		CharacterSprmHelper.ExportCharacterProperties(textRange.CharacterFormat, GetActiveTarget().GetCharacterSprms());
		WelriTec.Fields.MergeField mergeField = textRange as WelriTec.Fields.MergeField;
		// A merge field with text that is empty or only whitespace skips both merge branches and
		// falls through to the blank check or plain text.
		if (mergeField != null && mergeField.ConvertedToText && mergeField.IsToTextOfMergeFieldEvent && textRange.Text.Trim().Length > 0)
		{
			ExportMergeFieldText(textRange);
		}
		else if (mergeField != null && mergeField.ConvertedToText && textRange.Text.Trim().Length > 0)
		{
			ExportMergeFieldRange(textRange);
		}
		else if (textRange.Text == BlankText.Value)
		{
			GetActiveTarget().AppendChunk(WelriTec.Core.WordChunkType.Footnote);
		}
		else
		{
			WriteText(textRange.Text, textRange.SafeText);
		}
		// Clearing the character sprms keeps this run's formatting from carrying into the next
		// element written to the sink.
		GetActiveTarget().GetCharacterSprms().GetSprms().Clear();
	}

	private void WriteText(string text, bool isSafeText)
	{
		if (isSafeText)
		{
			GetActiveTarget().AppendSafeText(text);
			return;
		}
		GetActiveTarget().AppendText(text);
	}

	private void ExportField(WelriTec.Fields.Field field)
	{
		fieldStack.Push(field);
		if (field is WelriTec.Fields.IfField)
		{
			(field as WelriTec.Fields.IfField).UpdateResult();
		}
		WriteFontIndex(field.CharacterFormat.CharStyleName, false);
		CharacterSprmHelper.ExportCharacterProperties(field.CharacterFormat, GetActiveTarget().GetCharacterSprms());
		string switches = field.ConvertSwitchesToString();
		string fieldName = GetMergeFieldName(field);
		string fieldValue = GetFieldValue(field, fieldName);
		string fieldText = string.Empty;
		// Hyperlinks always have their code rebuilt from name, value and switches. Other fields
		// use their stored Code and are rebuilt only when it is null or empty.
		if (field.Type == WelriTec.FieldType.FieldHyperlink)
		{
			fieldText = BuildFieldText(field, fieldName, fieldValue, switches);
		}
		else if (string.IsNullOrEmpty(field.Code))
		{
			fieldText = BuildFieldText(field, fieldName, fieldValue, switches);
		}
		else
		{
			fieldText = field.Code;
		}
		// Index and TOC entries return before the field end and the pop below, so they stay on
		// fieldStack.
		if (field.Type == WelriTec.FieldType.FieldIndexEntry)
		{
			GetActiveTarget().AppendIndexEntry(fieldText);
			return;
		}
		if (field.Type == WelriTec.FieldType.FieldTOCEntry)
		{
			WriteFieldBegin(fieldText);
			return;
		}
		bool isMergeField = field.Type == WelriTec.FieldType.FieldMergeField || field.Type == WelriTec.FieldType.FieldNext;
		GetActiveTarget().AppendFieldStart(fieldText, field, isMergeField);
		// Only merge and NEXT fields get their result and field end written here. Other fields
		// leave just the field start.
		if (!isMergeField)
		{
			return;
		}
		WelriTec.Fields.MergeField mergeField = field as WelriTec.Fields.MergeField;
		// Each text item is written with its own character formatting. With no items, the whole
		// field value is written once with the field's formatting.
		if (mergeField != null && mergeField.TextItems.Count > 0)
		{
			int count = mergeField.TextItems.Count;
			for (int i = 0; i < count; i++)
			{
				WelriTec.Fields.TextRange textItem = mergeField.TextItems[i] as WelriTec.Fields.TextRange;
				CharacterSprmHelper.ExportCharacterProperties(textItem.CharacterFormat, GetActiveTarget().GetCharacterSprms());
				GetActiveTarget().AppendText(textItem.Text);
			}
		}
		else
		{
			CharacterSprmHelper.ExportCharacterProperties(field.CharacterFormat, GetActiveTarget().GetCharacterSprms());
			GetActiveTarget().AppendSafeText(fieldValue);
		}
		GetActiveTarget().AppendFieldEnd();
		// The count check prevents an exception when the stack is already empty.
		if (fieldStack.Count > 0)
		{
			fieldStack.Pop();
		}
	}

	private void ExportOleObject(WelriTec.Fields.Field field)
	{
		if (!(field.Owner is WelriTec.Fields.DocOleObject))
		{
			return;
		}
		WelriTec.Fields.DocOleObject oleObject = field.Owner as WelriTec.Fields.DocOleObject;
		int objectId = 0;
		// The OLE storage name is used as the object id only when it parses as an integer. The
		// IsOle flag is set either way.
		if (int.TryParse(oleObject.OleStorageName, out objectId))
		{
			GetActiveTarget().GetCharacterSprms().SetObjectId(objectId);
		}
		GetActiveTarget().GetCharacterSprms().SetIsOle(true);
	}

	private void ExportMergeFieldText(WelriTec.Interface.ITextRange textRange)
	{
		// The field-result flag is saved and restored around the writes, so the surrounding text
		// keeps its previous state.
		bool wasFieldResult = GetActiveTarget().GetCharacterSprms().GetIsFieldResult();
		GetActiveTarget().GetCharacterSprms().SetIsFieldResult(true);
		WelriTec.Fields.MergeField mergeField = textRange as WelriTec.Fields.MergeField;
		// TextBefore and TextAfter are written only when they are non-null and not empty.
		if (mergeField.TextBefore != null && mergeField.TextBefore != "")
		{
			GetActiveTarget().AppendText(mergeField.TextBefore);
		}
		GetActiveTarget().AppendText(mergeField.Text);
		if (mergeField.TextAfter != null && mergeField.TextAfter != "")
		{
			GetActiveTarget().AppendText(mergeField.TextAfter);
		}
		GetActiveTarget().GetCharacterSprms().SetIsFieldResult(wasFieldResult);
	}

	private void ExportMergeFieldRange(WelriTec.Interface.ITextRange textRange)
	{
		bool wasFieldResult = GetActiveTarget().GetCharacterSprms().GetIsFieldResult();
		GetActiveTarget().GetCharacterSprms().SetIsFieldResult(true);
		WelriTec.Fields.MergeField mergeField = textRange as WelriTec.Fields.MergeField;
		if (mergeField.TextBefore != null && mergeField.TextBefore != "")
		{
			GetActiveTarget().AppendText(mergeField.TextBefore);
		}
		try
		{
			// The merged text is stored back into the field. If GetMergedText throws, the catch
			// writes the field's existing Text instead.
			mergeField.Text = mergeField.GetMergedText();
			GetActiveTarget().AppendText(mergeField.Text);
		}
		catch
		{
			GetActiveTarget().AppendText(mergeField.Text);
		}
		if (mergeField.TextAfter != null && mergeField.TextAfter != "")
		{
			GetActiveTarget().AppendText(mergeField.TextAfter);
		}
		GetActiveTarget().GetCharacterSprms().SetIsFieldResult(wasFieldResult);
	}

	private void ExportFormField(WelriTec.Fields.FormField formField)
	{
		int stringIndex = 6;
		// The form field is pushed but not popped here.
		fieldStack.Push(formField);
		FormField2 formFieldData = null;
		// Form field data is built and filled only when the field has FFData. Otherwise
		// formFieldData stays null, and the method returns after writing the start.
		if (formField.HasFFData)
		{
			formFieldData = new FormField2(formField.Type);
			FormFieldMapper.ReadFormFieldData(formFieldData, formField);
		}
		string fieldText = FieldTypeNames.GetFieldName(formField.Type);
		CharacterSprmHelper.ExportCharacterProperties(formField.CharacterFormat, GetActiveTarget().GetCharacterSprms());
		string switches = formField.ConvertSwitchesToString();
		// With a non-empty Value, the code becomes the type name, the ClipboardData string, the
		// value, the same string again and the switches, joined in that order.
		if (formField.Value != null && formField.Value.Length != 0)
		{
			string[] parts = new string[5];
			parts[0] = fieldText;
			parts[1] = Spire.CompoundFile.Doc.ClipboardData.GetString("", stringIndex);
			parts[2] = formField.Value;
			parts[3] = Spire.CompoundFile.Doc.ClipboardData.GetString("", stringIndex);
			parts[4] = switches;
			fieldText = string.Concat(parts);
		}
		// The result is wrapped on both sides in the same ClipboardData string used above.
		fieldText = string.Concat(Spire.CompoundFile.Doc.ClipboardData.GetString("", stringIndex), fieldText, Spire.CompoundFile.Doc.ClipboardData.GetString("", stringIndex));
		GetActiveTarget().AppendFormFieldStart(fieldText, formFieldData);
		if (formFieldData == null || formField.FormFieldType != WelriTec.FormFieldType.TextInput)
		{
			return;
		}
		WelriTec.Fields.TextFormField textFormField = formField as WelriTec.Fields.TextFormField;
		// When the text input's range is empty or equals that string, it is set to the default
		// text. This happens only if the default text is non-empty.
		if (textFormField.TextRange.Text.Length == 0 || textFormField.TextRange.Text == Spire.CompoundFile.Doc.ClipboardData.GetString("", stringIndex))
		{
			if (formFieldData.DefaultText().Length > 0)
			{
				textFormField.TextRange.Text = formFieldData.DefaultText();
			}
		}
	}

	private void ExportTable(WelriTec.Interface.ITable table)
	{
		GetActiveTarget().GetTableSprms().GetSprms().Clear();
		if (table != null)
		{
			// A named table style is applied before any rows are read, so the rows and cells carry
			// the style's formatting.
			if (!string.IsNullOrEmpty((table as WelriTec.Table).TableStyleName))
			{
				(table as WelriTec.Table).ApplyStyle();
			}
			int rowCount = table.Rows.Count;
			for (int rowIndex = 0; rowIndex < rowCount; rowIndex++)
			{
				// StyleId is the current table depth. For example, an outer table raises it from 0
				// to 1 for each row, and a table nested in one of its cells raises it to 2. The
				// decrement at the end of each row restores the outer value.
				StyleId++;
				WelriTec.TableRow row = table.Rows[rowIndex];
				int cellCount = row.Cells.Count;
				for (int cellIndex = 0; cellIndex < cellCount; cellIndex++)
				{
					WelriTec.TableCell cell = row.Cells[cellIndex];
					GetActiveTarget().GetCharacterSprms().GetSprms().Clear();
					GetActiveTarget().GetTableSprms().SetTableDepth(StyleId);
					// A nested table written inside this cell clears the table sprms when it
					// finishes, so the depth is set again below before the cell end is appended.
					WriteRegion((WelriTec.Collections.BodyRegionCollection)cell.ChildObjects, true);
					CharacterSprmHelper.ExportCharacterProperties(cell.CharacterFormat, GetActiveTarget().GetCharacterSprms());
					WriteFontIndex(cell.CharacterFormat.CharStyleName, false);
					GetActiveTarget().GetTableSprms().SetTableDepth(StyleId);
					GetActiveTarget().AppendCellEnd(StyleId);
				}
				// Depth 1 marks an ordinary row end. Any deeper level sets the nested-table and
				// nested-row-end flags instead.
				if (StyleId == 1)
				{
					GetActiveTarget().GetTableSprms().SetInTable(true);
					GetActiveTarget().GetTableSprms().SetIsRowEnd(true);
					GetActiveTarget().GetTableSprms().SetTableDepth(StyleId);
				}
				else
				{
					GetActiveTarget().GetTableSprms().SetInTable(true);
					GetActiveTarget().GetTableSprms().SetTableDepth(StyleId);
					GetActiveTarget().GetTableSprms().SetInNestedTable(true);
					GetActiveTarget().GetTableSprms().SetIsNestedRowEnd(true);
				}
				ExportTableRow(GetActiveTarget(), row, table);
				GetActiveTarget().AppendRowEnd(StyleId, cellCount);
				// Bookmark names collected in bookmarkNames2 are written after the row end.
				// bookmarkNames is reset for the next row.
				FlushDeferredTexts();
				bookmarkNames.Clear();
				StyleId--;
			}
		}
		GetActiveTarget().GetTableSprms().GetSprms().Clear();
		GetActiveTarget().GetParagraphSprms().GetSprms().Clear();
		GetActiveTarget().GetCharacterSprms().GetSprms().Clear();
	}

	private void FlushDeferredTexts()
	{
		// Each collected name is appended as a bookmark in list order, and then the list is
		// emptied so no name is written twice.
		int count = bookmarkNames2.Count;
		for (int i = 0; i < count; i++)
		{
			GetActiveTarget().AppendBookmark(bookmarkNames2[i]);
		}
		bookmarkNames2.Clear();
	}

	private void ExportTableRow(ChunkSink sink, WelriTec.TableRow row, WelriTec.Interface.ITable table)
	{
		// When the row format carries sprms and none are invalid, they are copied directly.
		// Otherwise the row properties are built by WriteTableRow, and the depth is reset
		// afterward.
		if (!row.RowFormat.HasInvalidSprms && row.RowFormat.Sprms != null)
		{
			RowFormatWriter.WriteRowFormat(GetActiveTarget().GetTableSprms(), row.RowFormat);
			CharacterSprmHelper.ExportCharacterProperties(row.CharacterFormat, sink.GetCharacterSprms());
			return;
		}
		bool hasRowDescriptor = row.RowFormat.RowDescriptor != null;
		WriteTableRow(GetActiveTarget(), row, table, hasRowDescriptor);
		sink.GetTableSprms().SetTableDepth(StyleId);
	}

	private void ExportPicture(WelriTec.Interface.IPicture picture)
	{
		WelriTec.Fields.DocPicture docPicture = picture as WelriTec.Fields.DocPicture;
		// The header flag is set when the active target is a header part or a header text box
		// writer.
		docPicture.IsHeaderPicture = GetActiveTarget() is HeaderPart || GetActiveTarget() is HeaderTextBoxWriter;
		// Sizes are multiplied by 20 and rounded, so a height of 36.4 becomes 728.
		int height = (int)System.Math.Round(picture.Height * 20f);
		int width = (int)System.Math.Round(picture.Width * 20f);
		// A picture is written as floating if its own wrapping is not inline, or if its shape base
		// reports a non-inline wrapping style.
		if (docPicture.TextWrappingStyle != WelriTec.Documents.TextWrappingStyle.Inline)
		{
			ExportFloatingPicture(docPicture, height, width);
			return;
		}
		if (docPicture.ShapeBase != null && docPicture.ShapeBase.GetShapeFormat().GetWrappingStyle() != WelriTec.Documents.TextWrappingStyle.Inline)
		{
			ExportFloatingPicture(docPicture, height, width);
			return;
		}
		WritePicture(docPicture, height, width);
	}

	private void ExportFloatingPicture(WelriTec.Fields.DocPicture picture, int height, int width)
	{
		// The picture's paragraph is written before the floating shape is appended.
		WriteParagraph((WelriTec.Fields.ParagraphBase)picture);
		int top = (int)System.Math.Round(picture.VerticalPosition * 20f);
		int left = (int)System.Math.Round(picture.HorizontalPosition * 20f);
		WatermarkSettings settings = new WatermarkSettings();
		settings.SetHorizontalOrigin(picture.HorizontalOrigin);
		settings.SetVerticalOrigin(picture.VerticalOrigin);
		settings.SetLeft(left);
		settings.SetTop(top);
		// WidthScale and HeightScale are percentages. A width of 2000 at a scale of 50 gives 2000
		// / 100 * 50 = 1000.
		settings.SetWidth((int)(width / 100f * picture.WidthScale));
		settings.SetHeight((int)(height / 100f * picture.HeightScale));
		settings.SetWrappingType(picture.TextWrappingType);
		// Behind wrapping always places the picture behind text. Other styles use the picture's
		// IsUnderText value.
		if (picture.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Behind)
		{
			settings.SetIsBehindText(true);
		}
		else
		{
			settings.SetIsBehindText(picture.IsUnderText);
		}
		// This case covers pictures routed here only because their shape base is non-inline. For
		// those, the shape's wrapping style replaces the picture's own inline style.
		if (picture.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Inline && picture.ShapeBase != null && picture.ShapeBase.GetShapeFormat().GetWrappingStyle() != WelriTec.Documents.TextWrappingStyle.Inline)
		{
			settings.SetWrappingStyle(picture.ShapeBase.GetShapeFormat().GetWrappingStyle());
		}
		else
		{
			settings.SetWrappingStyle(picture.TextWrappingStyle);
		}
		settings.SetHorizontalAlignment(picture.HorizontalAlignment);
		settings.SetVerticalAlignment(picture.VerticalAlignment);
		settings.SetShapeId(picture.ShapeId);
		settings.SetRotation(0);
		settings.SourcePath(picture.AlternativeText);
		GetActiveTarget().AppendPicture(picture, settings);
		// Embedded body content is written as text boxes tied to the shape id just set on the
		// settings.
		if (picture.EmbedBody != null)
		{
			WriteBodyTextBoxes(picture.EmbedBody, settings.GetShapeId());
		}
	}
}
