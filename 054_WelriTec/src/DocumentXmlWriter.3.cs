/*
 * Writes body content as XML, sending each region to a writer by its type and recursing into
 * structured document tags. Paragraphs are written item by item, using flags and stacks shared
 * across calls: fieldResultOpen, inFieldResult, formFieldWritten, inStructuredSection, fieldStates
 * and elementStates. Because that state persists, a field opened in one paragraph can keep
 * filtering items in later paragraphs until its closing mark arrives.
 */
using System;
using System.Drawing.Imaging;
using WelriTec.Fields;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Collections;
using WelriTec.Formatting;

internal partial class DocumentXmlWriter
{
		/// <summary>
		/// Regions of any other type are ignored, and the contents of a tag are written in order by
		/// recursion, so nested tags flatten into their items.
		/// </summary>
		private void WriteBodyRegion(BodyRegion region)
		{
			if (region.DocumentObjectType == DocumentObjectType.StructureDocumentTag)
			{
				Body sDTContent = ((StructureDocumentTag)region).SDTContent;
				for (int i = 0; i < sDTContent.Items.Count; i++)
				{
					BodyRegion item = sDTContent.Items[i];
					WriteBodyRegion(item);
				}
			}
			else if (region.DocumentObjectType == DocumentObjectType.Paragraph)
			{
				WriteParagraph((Paragraph)region);
			}
			else if (region.DocumentObjectType == DocumentObjectType.Table)
			{
				WriteTable((Table)region);
			}
		}

		private void WriteParagraph(Paragraph paragraph)
		{
			currentParagraph = paragraph;
			ParagraphBase leadingBreak = null;
			// A break at index 0 is written before the paragraph, except inside a table cell, and
			// is kept so it is not written again as the trailing break.
			if (paragraph.Items.Count > 0 && paragraph.Items[0].DocumentObjectType == DocumentObjectType.Break && !paragraph.IsInCell)
			{
				leadingBreak = paragraph.Items[0];
				WriteBreak(leadingBreak);
			}
			ParagraphBase trailingBreak = null;
			WriteListParagraph(paragraph);
			WritePendingElement();
			bool textWritten = false;
			// With a watermark active, an empty paragraph in a header or footer gets neither mark
			// formatting nor content, unless that header or footer writes a picture watermark. The
			// header or footer is found directly or through the table holding the cell.
			if (paragraph.Items.Count == 0)
			{
				if (paragraph.Document.Watermark.Type != WatermarkType.NoWatermark)
				{
					HeaderFooter headerFooter;
					TableCell cell = paragraph.OwnerTextBody as TableCell;
					if (cell != null)
					{
						headerFooter = cell.OwnerRow.OwnerTable.OwnerTextBody as HeaderFooter;
					}
					else
					{
						headerFooter = paragraph.OwnerTextBody as HeaderFooter;
					}
					if (headerFooter == null)
					{
						WriteParagraphMarkFormat(paragraph.BreakCharacterFormat);
					}
					else
					{
						WatermarkBase watermark = headerFooter.Watermark;
						if (watermark != null && headerFooter.WriteWatermark && watermark.Type == WatermarkType.PictureWatermark)
						{
							WritePictureInParagraph(((PictureWatermark)watermark).WordPicture, paragraph);
						}
					}
				}
				else
				{
					WriteParagraphMarkFormat(paragraph.BreakCharacterFormat);
				}
			}
			bool pageRefSeen = false;
			bool separatorSeen = false;
			foreach (ParagraphBase current in paragraph.Items)
			{
				// Every item is skipped until a separator or end mark clears this flag; that mark
				// then falls through to the checks below.
				if (fieldResultOpen)
				{
					if (current.DocumentObjectType != DocumentObjectType.FieldMark)
					{
						continue;
					}
					FieldMarkType markType = ((FieldMark)current).Type;
					if (markType != FieldMarkType.FieldEnd && markType != FieldMarkType.FieldSeparator)
					{
						continue;
					}
					fieldResultOpen = false;
				}
				// Text is written only after a separator and before any page-reference field, and
				// pictures are always written. For items separator, "3", PAGEREF, "x", end, only
				// "3" is written, then the end mark closes the element.
				if (inFieldResult)
				{
					if (current.DocumentObjectType == DocumentObjectType.FieldMark && ((FieldMark)current).Type == FieldMarkType.FieldEnd)
					{
						xmlWriter.WriteEndElement();
						inFieldResult = false;
						pageRefSeen = false;
						separatorSeen = false;
					}
					else if (current.DocumentObjectType == DocumentObjectType.FieldMark && ((FieldMark)current).Type == FieldMarkType.FieldSeparator)
					{
						separatorSeen = true;
					}
					else
					{
						if (!pageRefSeen && current.DocumentObjectType == DocumentObjectType.TextRange && separatorSeen)
						{
							textWritten = true;
							WriteTextRange(current as TextRange);
						}
						else if (current.DocumentObjectType == DocumentObjectType.Picture)
						{
							WritePicture(current as DocPicture);
						}
						else if (current is Field && ((Field)current).Type == FieldType.FieldPageRef)
						{
							pageRefSeen = true;
						}
						continue;
					}
				}
				// Items are skipped up to the form field's end mark, which clears the flag and is
				// then handled below.
				if (formFieldWritten)
				{
					if (current.DocumentObjectType != DocumentObjectType.FieldMark || ((FieldMark)current).Type != FieldMarkType.FieldEnd)
					{
						continue;
					}
					formFieldWritten = false;
				}
				// Inside a structured section only field marks are examined, so that nesting can
				// still be tracked.
				if (inStructuredSection && current.DocumentObjectType != DocumentObjectType.FieldMark)
				{
					continue;
				}
				if (current.DocumentObjectType != DocumentObjectType.FieldMark)
				{
					WriteParagraph(current, ref textWritten, ref trailingBreak);
					continue;
				}
				FieldMarkType type = ((FieldMark)current).Type;
				if (inStructuredSection && type == FieldMarkType.FieldSeparator)
				{
					inStructuredSection = false;
				}
				else if (fieldStates.Count > 0 && type == FieldMarkType.FieldEnd)
				{
					fieldStates.Pop();
					inStructuredSection = fieldStates.Count > 0 ? fieldStates.Peek() : false;
				}
			}
			// Non-empty paragraphs where nothing set textWritten still get their mark formatting
			// here.
			if (paragraph.Items.Count > 0 && !textWritten)
			{
				WriteParagraphMarkFormat(paragraph.BreakCharacterFormat);
			}
			// elementOpen ends up holding the last value popped.
			while (elementStates.Count > 0)
			{
				xmlWriter.WriteEndElement();
				elementOpen = elementStates.Pop();
			}
			xmlWriter.WriteEndElement();
			// The trailing break, if set while writing items, goes after the paragraph closes,
			// unless it is the same object as the leading break.
			if (trailingBreak != null && trailingBreak != leadingBreak)
			{
				WriteBreak(trailingBreak);
			}
			xmlWriter.WriteRaw(BookmarkStart.DecodeString("", 0));
		}
}
