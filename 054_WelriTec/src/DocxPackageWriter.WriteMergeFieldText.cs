/*
 * Writes merge fields, field marks and pictures through the shared writer, with element names
 * looked up in tagNames. A merge field takes one of two paths: text with no paragraph break
 * becomes one formatted run, and otherwise TextBefore gets its own run while the rest goes to
 * WriteParagraphItem. A field mark checks the field that FindTocParagraph returns to decide
 * whether to emit a run. On a field end it pops fieldStack and the pending-field stack, so those
 * stacks stay in step only while each end matches an earlier start. Pictures pass from
 * WritePicture3 to WritePictureWrap and then to the inline or the floating branch.
 */
using System;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal partial class DocxPackageWriter : IDisposable
{
	/// <summary>
	/// Writes TextBefore, Text and TextAfter as separate text pieces in one run that carries the
	/// field's character format. An empty Text writes nothing, even when TextBefore or TextAfter is
	/// set.
	/// </summary>
	private void WriteMergeFieldText(MergeField mergeField)
	{
		if (string.IsNullOrEmpty(mergeField.Text))
		{
			return;
		}
		writer.aezt(BookmarkStart.b(string.Empty, 10), tagNames[BookmarkStart.b(string.Empty, 10)]);
		WriteRunProperties(mergeField.CharacterFormat);
		if (!string.IsNullOrEmpty(mergeField.TextBefore))
		{
			writer.aezt(BookmarkStart.b(string.Empty, 10), tagNames[BookmarkStart.b(string.Empty, 10)]);
			writer.aezq(BookmarkStart.b(string.Empty, 10), BookmarkStart.b(string.Empty, 10), BookmarkStart.b(string.Empty, 10), BookmarkStart.b(string.Empty, 10));
			writer.aezt(mergeField.TextBefore);
			writer.aezq();
		}
		writer.aezt(BookmarkStart.b(string.Empty, 10), tagNames[BookmarkStart.b(string.Empty, 10)]);
		writer.aezq(BookmarkStart.b(string.Empty, 10), BookmarkStart.b(string.Empty, 10), BookmarkStart.b(string.Empty, 10), BookmarkStart.b(string.Empty, 10));
		writer.aezt(mergeField.Text);
		writer.aezq();
		if (!string.IsNullOrEmpty(mergeField.TextAfter))
		{
			writer.aezt(BookmarkStart.b(string.Empty, 10), tagNames[BookmarkStart.b(string.Empty, 10)]);
			writer.aezq(BookmarkStart.b(string.Empty, 10), BookmarkStart.b(string.Empty, 10), BookmarkStart.b(string.Empty, 10), BookmarkStart.b(string.Empty, 10));
			writer.aezt(mergeField.TextAfter);
			writer.aezq();
		}
		writer.aezq();
	}

	/// <summary>
	/// Unlike WriteMergeFieldText, this changes the merge field in place when the text spans
	/// paragraphs: Text becomes GetFormattedText plus TextAfter, and TextAfter is cleared, so later
	/// writes of the same field see the merged value.
	/// </summary>
	private void WriteMergeField2(MergeField mergeField)
	{
		if (string.IsNullOrEmpty(mergeField.Text))
		{
			return;
		}
		// Line breaks are normalized first so the paragraph-break search below sees a single form
		// of break.
		string text = NormalizeLineBreaks(mergeField.Text);
		int index = text.IndexOf(DocumentChars.ParagraphBreak);
		// With no paragraph break, all three parts go out as one run. For example, TextBefore "(",
		// Text "42" and TextAfter ")" become "(42)" before FormatText is applied to the whole
		// string.
		if (index == -1)
		{
			string combined = string.Concat(mergeField.TextBefore, mergeField.Text, mergeField.TextAfter);
			combined = mergeField.FormatText(combined);
			writer.aezt(BookmarkStart.b(string.Empty, 1), tagNames[BookmarkStart.b(string.Empty, 1)]);
			WriteRunProperties(mergeField.CharacterFormat);
			WriteTextSegment(combined, mergeField.CharacterFormat.IsDeleteRevision);
			writer.aezq();
			return;
		}
		// With multi-paragraph text, only TextBefore is written here, in its own run with the
		// field's format. WriteParagraphItem then receives the changed field.
		mergeField.Text = mergeField.GetFormattedText();
		if (!string.IsNullOrEmpty(mergeField.TextBefore))
		{
			writer.aezt(BookmarkStart.b(string.Empty, 1), tagNames[BookmarkStart.b(string.Empty, 1)]);
			WriteRunProperties(mergeField.CharacterFormat);
			writer.aezt(BookmarkStart.b(string.Empty, 1), tagNames[BookmarkStart.b(string.Empty, 1)]);
			writer.aezq(BookmarkStart.b(string.Empty, 1), BookmarkStart.b(string.Empty, 1), BookmarkStart.b(string.Empty, 1), BookmarkStart.b(string.Empty, 1));
			writer.aezt(mergeField.TextBefore);
			writer.aezq();
			writer.aezq();
		}
		if (!string.IsNullOrEmpty(mergeField.TextAfter))
		{
			mergeField.Text += mergeField.TextAfter;
			mergeField.TextAfter = string.Empty;
		}
		WriteParagraphItem(mergeField);
	}

	private void WriteFieldMark(FieldMark fieldMark)
	{
		Field field = FindTocParagraph(fieldMark) as Field;
		// Runs are skipped for database, next, skip-if, shape and file-name fields. A hyperlink is
		// skipped only when it lies in one paragraph and its Code equals its generated code text,
		// so other hyperlinks still get their marks.
		bool skipRun = field != null
			&& (field.Type == WelriTec.FieldType.FieldDatabase
				|| field.Type == WelriTec.FieldType.FieldNext
				|| field.Type == WelriTec.FieldType.FieldSkipIf
				|| field.Type == WelriTec.FieldType.FieldShape
				|| (field.Type == WelriTec.FieldType.FieldHyperlink && field.Code == field.GetFieldCodeText() && field.IsInSamePara)
				|| field.Type == WelriTec.FieldType.FieldFileName);
		if (!skipRun)
		{
			writer.aezr(BookmarkStart.b(string.Empty, 14), BookmarkStart.b(string.Empty, 14), tagNames[BookmarkStart.b(string.Empty, 14)]);
			// A mark with default formatting takes its field's formatting, which changes
			// fieldMark's own format.
			if (fieldMark.CharacterFormat.IsDefault && field != null)
			{
				fieldMark.CharacterFormat.ImportContainer(field.CharacterFormat);
				fieldMark.CharacterFormat.CopyFormatFrom(field.CharacterFormat);
			}
			// When a field is pending, its format takes precedence over the mark's own format,
			// including any format just copied above.
			CharacterFormat format = PeekPendingField() != null ? PeekPendingField().CharacterFormat : fieldMark.CharacterFormat;
			WriteRunProperties(format);
			writer.aezr(BookmarkStart.b(string.Empty, 14), BookmarkStart.b(string.Empty, 14), tagNames[BookmarkStart.b(string.Empty, 14)]);
			string charType = fieldMark.Type == default(WelriTec.Documents.FieldMarkType) ? BookmarkStart.b(string.Empty, 14) : BookmarkStart.b(string.Empty, 14);
			writer.aezq(BookmarkStart.b(string.Empty, 14), BookmarkStart.b(string.Empty, 14), tagNames[BookmarkStart.b(string.Empty, 14)], charType);
			writer.aezq();
			writer.aezq();
			// For a text form field at a mark whose Type is the enum default, the field value is
			// written after the mark run. This happens only outside RTF-detected documents and
			// when Range holds fewer than 3 items, or exactly 3 with default text.
			if (field != null && field.Type == WelriTec.FieldType.FieldFormTextInput && fieldMark.Type == default(WelriTec.Documents.FieldMarkType))
			{
				TextFormField textFormField = field as TextFormField;
				if (textFormField != null
					&& PeekPendingField().Document.DetectedFormatType != WelriTec.FileFormat.Rtf
					&& (textFormField.Range.Count < 3 || (textFormField.Range.Count == 3 && textFormField.IsDefaultText)))
				{
					WriteTextFieldValue(textFormField);
				}
			}
		}
		// These pops run after the writing, so PeekPendingField above still sees the field that
		// this end mark closes. They also run when the run was skipped, and an empty fieldStack is
		// left as it is.
		if (fieldMark.Type == WelriTec.Documents.FieldMarkType.FieldEnd && fieldStack != null && fieldStack.Count > 0)
		{
			fieldStack.Pop();
		}
		if (fieldMark.Type == WelriTec.Documents.FieldMarkType.FieldEnd && PeekPendingField() != null)
		{
			EnsurePendingFields().Pop();
		}
	}

	/// <summary>
	/// Returns true when the looked-up field is a same-paragraph hyperlink whose Code equals its
	/// generated code text. A field of any other kind repeats the lookup from that field, and the
	/// search returns false once no field is found.
	/// </summary>
	private bool HasHyperlinkField(ParagraphBase item)
	{
		Field field = FindTocParagraph(item) as Field;
		if (field == null)
		{
			return false;
		}
		if (field.Type == WelriTec.FieldType.FieldHyperlink && field.IsInSamePara)
		{
			return field.Code == field.GetFieldCodeText();
		}
		return HasHyperlinkField(field);
	}

	/// <summary>
	/// Applies the same hyperlink test to item itself, with no lookup. string.Equals returns true
	/// when both codes are null.
	/// </summary>
	private bool MatchesHyperlinkCode(ParagraphBase item)
	{
		Field field = item as Field;
		if (field == null || field.Type != WelriTec.FieldType.FieldHyperlink || !field.IsInSamePara)
		{
			return false;
		}
		string code = field.GetFieldCodeText();
		return string.Equals(field.Code, code);
	}

	/// <summary>
	/// Writes nothing for skipped items, for pictures without an image, for pictures whose owner
	/// holds the bookmark that ContainsBookmarkStart looks for, and for a width or height not above
	/// zero.
	/// </summary>
	private void WritePicture3(DocPicture picture)
	{
		if (picture.SkipDocxItem || !picture.HasImage)
		{
			return;
		}
		bool hasBookmark = ContainsBookmarkStart(picture);
		// The negated comparisons also reject NaN sizes, because NaN > 0 is false.
		if (hasBookmark || !(picture.Width > 0f) || !(picture.Height > 0f))
		{
			return;
		}
		writer.aezt(BookmarkStart.b(string.Empty, 4), tagNames[BookmarkStart.b(string.Empty, 4)]);
		WriteRunProperties(picture.CharacterFormat);
		// Shape pictures get extra elements around the wrap and WritePicture2 after it, all inside
		// the same run.
		if (picture.IsShape)
		{
			writer.aezt(BookmarkStart.b(string.Empty, 4), tagNames[BookmarkStart.b(string.Empty, 4)]);
			writer.aezt(BookmarkStart.b(string.Empty, 4), tagNames[BookmarkStart.b(string.Empty, 4)]);
			writer.aezr(BookmarkStart.b(string.Empty, 4), BookmarkStart.b(string.Empty, 4));
		}
		WritePictureWrap(picture);
		if (picture.IsShape)
		{
			writer.aezq();
			writer.aezt(BookmarkStart.b(string.Empty, 4), tagNames[BookmarkStart.b(string.Empty, 4)]);
			WritePicture2(picture);
			writer.aezq();
			writer.aezq();
		}
		writer.aezq();
	}

	/// <summary>
	/// Only Paragraph and SDTInlineContent owners are searched, and any other owner gives false.
	/// The whole item list is scanned, so a matching bookmark anywhere in the owner counts.
	/// </summary>
	private bool ContainsBookmarkStart(DocPicture picture)
	{
		WelriTec.Collections.ParagraphItemCollection items = null;
		if (picture.Owner is Paragraph)
		{
			items = (picture.Owner as Paragraph).Items;
		}
		else if (picture.Owner is SDTInlineContent)
		{
			items = (picture.Owner as SDTInlineContent).Items;
		}
		if (items == null)
		{
			return false;
		}
		foreach (ParagraphBase item in items)
		{
			BookmarkStart bookmarkStart = item as BookmarkStart;
			if (bookmarkStart != null && bookmarkStart.Name == BookmarkStart.b(string.Empty, 14))
			{
				return true;
			}
		}
		return false;
	}

	private void WritePictureWrap(DocPicture picture)
	{
		// A picture with null ImageBytes writes nothing here, even though WritePicture3 already
		// checked HasImage.
		if (picture.ImageBytes == null)
		{
			return;
		}
		writer.aezt(BookmarkStart.b(string.Empty, 16), tagNames[BookmarkStart.b(string.Empty, 16)]);
		// Behind wrapping sets IsUnderText before either branch runs. The flag is never cleared
		// here.
		if (picture.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Behind)
		{
			picture.IsUnderText = true;
		}
		// Inline pictures are written here, and every other wrapping style goes to WritePicture4.
		if (picture.TextWrappingStyle == WelriTec.Documents.TextWrappingStyle.Inline)
		{
			WritePictureExtents(picture);
		}
		else
		{
			WritePicture4(picture);
		}
		writer.aezq();
	}

	private void WritePictureExtents(DocPicture picture)
	{
		writer.aezt(BookmarkStart.b(string.Empty, 19), tagNames[BookmarkStart.b(string.Empty, 19)]);
		writer.aezt(BookmarkStart.b(string.Empty, 19), tagNames[BookmarkStart.b(string.Empty, 19)]);
		// The size is scaled by percent, multiplied by 12700 and rounded. For example, Width 100
		// at WidthScale 50 gives 100*50/100*12700 = 635000.
		int width = (int)Math.Round((double)(picture.Width * picture.WidthScale / 100f * 12700f));
		writer.aezr(BookmarkStart.b(string.Empty, 19), width.ToString());
		int height = (int)Math.Round((double)(picture.Height * picture.HeightScale / 100f * 12700f));
		writer.aezr(BookmarkStart.b(string.Empty, 19), height.ToString());
		writer.aezq();
		writer.aezt(BookmarkStart.b(string.Empty, 19), tagNames[BookmarkStart.b(string.Empty, 19)]);
		// Effect extents use the same factor with no scale, so 0.5 gives 6350. Math.Round rounds
		// midpoints to even, so 2.5 would become 2.
		int left = (int)Math.Round(picture.EffectExtentLeft * 12700f);
		writer.aezr(BookmarkStart.b(string.Empty, 19), left.ToString());
		int top = (int)Math.Round(picture.EffectExtentTop * 12700f);
		writer.aezr(BookmarkStart.b(string.Empty, 19), top.ToString());
		int right = (int)Math.Round(picture.EffectExtentRight * 12700f);
		writer.aezr(BookmarkStart.b(string.Empty, 19), right.ToString());
		int bottom = (int)Math.Round(picture.EffectExtentBottom * 12700f);
		writer.aezr(BookmarkStart.b(string.Empty, 19), bottom.ToString());
		writer.aezq();
		// Properties, the picture body and the relative size follow the extents in this order,
		// before the final aezq call.
		WriteDocxProperties(picture);
		WritePicture(picture);
		WriteRelativeSize(picture);
		writer.aezq();
	}

	private void WritePictureLock(DocPicture picture)
	{
		// A null picture writes nothing.
		if (picture == null)
		{
			return;
		}
		writer.aezr(BookmarkStart.b(string.Empty, 16), BookmarkStart.b(string.Empty, 16), tagNames[BookmarkStart.b(string.Empty, 16)]);
		writer.aezr(BookmarkStart.b(string.Empty, 16), BookmarkStart.b(string.Empty, 16), tagNames[BookmarkStart.b(string.Empty, 16)]);
		writer.aezr(BookmarkStart.b(string.Empty, 16), picture.LockAspectRatio ? BookmarkStart.b(string.Empty, 16) : BookmarkStart.b(string.Empty, 16));
		writer.aezq();
		writer.aezq();
	}
}
