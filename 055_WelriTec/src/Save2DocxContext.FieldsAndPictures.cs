/*
 * Writes merge fields, field marks and pictures as elements on the shared xmlWriter. Merge fields
 * become runs; text with a line break is handed to ExportParagraph. Field marks become fldChar
 * runs except inside certain field types, and each end mark pops the field stacks, so start and
 * end marks must stay balanced. Pictures are written either as shapes or as drawing elements,
 * which are then laid out inline or anchored.
 */
using System;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal partial class Save2DocxContext
{
	#region Private methods

	private void WriteMergeField(MergeField item)
	{
		// Stays -1 when the normalized text has no line break, which picks the single-run branch.
		int findPos = -1;
		// Checked before the result text is computed, so an item with empty Text writes nothing at
		// all.
		if (string.IsNullOrEmpty(item.Text))
		{
			return;
		}
		xmlWriter.WriteStartElement(_W_p, _W_r);
		WriteRunProperties(item.CharacterFormat);
		if (!string.IsNullOrEmpty(item.TextBefore))
		{
			xmlWriter.WriteStartElement(_W_p, _W_ins);
			xmlWriter.WriteAttributeString(_W_p, _W_id, _W_val, _W_preserve);
			xmlWriter.WriteString(item.TextBefore);
			xmlWriter.WriteEndElement();
		}
		// Overwrites the item's stored Text with the computed result, so this method changes the
		// model as well as writing it.
		item.Text = item.GetResultText();
		string text = NormalizeLineEndings(item.Text);
		findPos = text.IndexOf(ControlChar.LineBreak);
		if (findPos == -1)
		{
			WriteTextRun(item.Text, item.CharacterFormat.IsDeleteRevision);
			if (!String.IsNullOrEmpty(item.TextAfter))
			{
				xmlWriter.WriteStartElement(_W_p, _W_ins);
				xmlWriter.WriteAttributeString(_W_p, _W_id, _W_val, _W_preserve);
				xmlWriter.WriteString(item.TextAfter);
				xmlWriter.WriteEndElement();
			}
		}
		else
		{
			// Text after the field is added to the end of the multi-line text, so ExportParagraph
			// receives it in one piece; TextAfter is then cleared on the item.
			if (!string.IsNullOrEmpty(item.TextAfter))
			{
				item.Text += item.TextAfter;
				item.TextAfter = String.Empty;
			}
			ExportParagraph((ParagraphBase)item);
		}

		xmlWriter.WriteEndElement();
	}

	private void WriteFieldMark(FieldMark item)
	{
		// A null field, or any type outside the listed exceptions, produces a fldChar run for this
		// mark.
		Field field = FindTocStart((ParagraphBase)item) as Field;
		if (field == null
			|| (field.Type != FieldType.FieldDatabase
			&& field.Type != FieldType.FieldNext
			&& field.Type != FieldType.FieldSkipIf
			&& field.Type != FieldType.FieldShape
			&& field.Type != FieldType.FieldHyperlink
			&& field.Type != FieldType.FieldFileName
			&& field.Type != FieldType.FieldIncludePicture))
		{
			xmlWriter.WriteStartElement(_W_p, _W_r, _W_val);
			// A mark with default formatting takes the enclosing field's formatting, so the mark's
			// run matches the field.
			if (item.CharacterFormat.IsDefault && field != null)
			{
				item.CharacterFormat.ImportContainer(field.CharacterFormat);
				item.CharacterFormat.CopyFormat(field.CharacterFormat);
			}
			CharacterFormat format = GetCurrentField() != null ? GetCurrentField().CharacterFormat : item.CharacterFormat;
			WriteRunProperties(format);
			xmlWriter.WriteStartElement(_W_p, _W_fldChar, _W_val);
			// The default FieldMarkType value is written as a separator; every other mark type is
			// written as an end.
			string fldCharType = item.Type == default(FieldMarkType) ? _FldCharType_Separate : _FldCharType_End;
			xmlWriter.WriteAttributeString(_W_p, _W_fldCharType, _W_val, fldCharType);
			xmlWriter.WriteEndElement();
			xmlWriter.WriteEndElement();

			if (field != null && field.Type == FieldType.FieldFormTextInput && item.Type == default(FieldMarkType))
			{
				TextFormField textField = field as TextFormField;
				// The text form field is written only for non-RTF source documents and only when
				// the field's range holds fewer than three items.
				if (textField != null
					&& GetCurrentField().Document.DetectedFormatType != FileFormat.Rtf
					&& textField.Range.Count < 3)
				{
					WriteTextFormField(textField);
				}
			}
		}

		// The pops run even when no run was written above, so the stacks still shrink for skipped
		// field types.
		if (item.Type == FieldMarkType.FieldEnd)
		{
			if (fieldStack != null && fieldStack.Count > 0)
			{
				fieldStack.Pop();
			}
			if (GetCurrentField() != null)
			{
				GetCurrentFieldStack().Pop();
			}
		}
	}

	/// <summary>
	/// Walks outward through enclosing fields until it reaches a hyperlink field, then reports
	/// whether that field's code equals its nested code; it returns false if no enclosing field is
	/// found.
	/// </summary>
	private bool IsHyperlinkField(ParagraphBase item)
	{
		Field field = FindTocStart(item) as Field;
		if (field == null)
		{
			return false;
		}
		if (field.Type != FieldType.FieldHyperlink)
		{
			return IsHyperlinkField((ParagraphBase)field);
		}
		return field.Code == field.NestedFieldCode;
	}

	private void WritePicture3(DocPicture item)
	{
		if (item.SkipDocxItem || !item.HasImage)
		{
			return;
		}
		// A picture whose paragraph holds a bookmark start named Bookmark_End is not written.
		bool result = HasBookmark(item);
		if (result)
		{
			return;
		}
		if (item.Height > 0 && item.Width > 0)
		{
			xmlWriter.WriteStartElement(_W_p, _W_pict);
			WriteRunProperties(item.PictureCharacterFormat);
			if (item.IsShape)
			{
				WritePicture(item);
			}
			else
			{
				WriteImageElement(item);
			}
			xmlWriter.WriteEndElement();
		}
	}

	/// <summary>
	/// Only pictures owned by a Paragraph or an SDTInlineContent are searched; any other owner
	/// returns false.
	/// </summary>
	private bool HasBookmark(DocPicture docPicture)
	{
		if (docPicture == null)
			return false;
		ParagraphItemCollection paraItemCollection = null;
		if (docPicture.Owner is Paragraph)
		{
			paraItemCollection = (docPicture.Owner as Paragraph).Items;
		}
		else if (docPicture.Owner is SDTInlineContent)
		{
			paraItemCollection = (docPicture.Owner as SDTInlineContent).Items;
		}
		else
		{
			return false;
		}
		foreach (DocumentObject docObj in paraItemCollection)
		{
			BookmarkStart bookmark = docObj as BookmarkStart;
			if (bookmark != null && bookmark.Name == Bookmark_End)
			{
				return true;
			}
		}
		return false;
	}

	private void WriteImageElement(DocPicture item)
	{
		if (item.ImageBytes == null)
		{
			return;
		}
		xmlWriter.WriteStartElement(_W_p, _W_drawing);
		// Behind-text wrapping sets IsUnderText before the anchor is written.
		if (item.TextWrappingStyle == TextWrappingStyle.Behind)
		{
			item.IsUnderText = true;
		}
		if (item.TextWrappingStyle == TextWrappingStyle.Inline)
		{
			WritePictureSize(item);
		}
		else
		{
			WriteAnchor(item);
		}

		xmlWriter.WriteEndElement();
	}

	private void WritePictureSize(DocPicture item)
	{
		xmlWriter.WriteStartElement(_Wp_wp, _Wp_inline);
		xmlWriter.WriteStartElement(_Wp_wp, _Wp_extent);
		// Converts points to EMU, at 12700 per point, after applying the percent scale; for
		// example, a width of 100 with a scale of 50 gives 100*50/100*12700 = 635000.
		int width = (int)Math.Round(item.Width * item.WidthScale / 100 * 12700);
		xmlWriter.WriteAttributeString(_Wp_cx, width.ToString());
		int height = (int)Math.Round(item.Height * item.HeightScale / 100 * 12700);
		xmlWriter.WriteAttributeString(_Wp_cy, height.ToString());
		xmlWriter.WriteEndElement();

		double rotation = item.PictureShape.GetShapeProperties().GetRotation().GetValue() / 8;
		// The effect extent is written only for a positive rotation when the picture has no
		// DocxProps.
		if (rotation > 0 && item.DocxProps.Count == 0)
		{
			long wrapWidth = 0, wrapHeight = 0;
			item.PictureShape.CalculWrapSize(rotation, ref wrapWidth, ref wrapHeight);
			xmlWriter.WriteStartElement(_Wp_wp, _Wp_effectExtent);
			xmlWriter.WriteAttributeString("l", wrapWidth.ToString());
			xmlWriter.WriteAttributeString("t", wrapWidth.ToString());
			xmlWriter.WriteAttributeString("r", wrapHeight.ToString());
			xmlWriter.WriteAttributeString("b", wrapHeight.ToString());
			xmlWriter.WriteEndElement();
		}

		WriteDocxProperties(item);
		WritePicture2(item);
		xmlWriter.WriteEndElement();
	}

	#endregion
}
