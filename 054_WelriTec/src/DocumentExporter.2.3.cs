/*
 * Writes a document's body, headers and structure tags as a stream of chunks, sending paragraphs,
 * tables and nested tags through the sink returned by GetActiveTarget. WriteRegion and
 * WriteStructureTag write a paragraph's end marker only when the next item starts, so the last
 * paragraph of a region is closed by the caller, as WriteHeaderRegion does. WriteParagraph2 writes
 * a paragraph and hands each inline item to WriteInlineItem, which picks one export method per
 * item type. AddEmptyHeaderParagraphs fills empty header and footer slots with blank paragraphs.
 */
using System;
using System.Collections;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Core;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

internal sealed partial class DocumentExporter
{

	/// <summary>
	/// WriteRegion never ends the last item, so a ParagraphEnd is added here when the region is not
	/// empty and its last item is not a Table. For example, a header holding one paragraph has
	/// Count 1, so it gets an end marker, while an empty header gets none.
	/// </summary>
	private void WriteHeaderRegion(HeaderPart A_0, BodyRegionCollection A_1, HeaderType A_2)
	{
		A_0.jrm(A_2);
		WriteRegion(A_1, false);
		if (A_1.Count >= 1 && !(A_1[A_1.Count - 1] is Table))
		{
			((PictureWriterBase)A_0).__n5feceb66ffc86f38d952786c(WordChunkType.ParagraphEnd);
		}
	}

	/// <summary>
	/// The region's chunks are written between the two BodyWriter calls, so that order must be
	/// kept.
	/// </summary>
	private void WriteBody(BodyWriter A_0, Body A_1)
	{
		A_0.__nb17ef6d19c7a5b1ee83b907c();
		WriteRegion((BodyRegionCollection)(object)A_1.ChildObjects, false);
		A_0.__n4523540f1504cd17100c4835();
	}

	/// <summary>
	/// A_1 makes each item start with a style call using StyleId. iDocumentObject keeps the
	/// previous item between loop passes. chunkSink is read once before the loop, while the style
	/// calls ask GetActiveTarget again each time.
	/// </summary>
	private void WriteRegion(BodyRegionCollection A_0, bool A_1)
	{
		IDocumentObject iDocumentObject = null;
		ChunkSink chunkSink = GetActiveTarget();
		int count = A_0.Count;
		for (int i = 0; i < count; i++)
		{
			// Work for the previous item runs only when another item follows it, which is why the
			// last item of a region gets no end marker here.
			if (i != 0)
			{
				if (A_1)
				{
					GetActiveTarget().__n4e07408562bedb8b60ce05c1().mgx(StyleId);
				}
				if (iDocumentObject is IParagraph)
				{
					Paragraph previous = iDocumentObject as Paragraph;
					// A paragraph that was skipped because RemoveEmpty is set and its text is
					// empty also gets no end marker.
					if (!previous.RemoveEmpty || previous.Text != string.Empty)
					{
						chunkSink.__n5feceb66ffc86f38d952786c(WordChunkType.ParagraphEnd);
					}
				}
				// Page and column breaks after a paragraph go through WriteParagraphBreak only
				// when the sink is a ChunkState.
				if (chunkSink is ChunkState && iDocumentObject is IParagraph)
				{
					if ((iDocumentObject as Paragraph).Format.PageBreakAfter)
					{
						WriteParagraphBreak(iDocumentObject as Paragraph, BreakType.PageBreak);
					}
					if ((iDocumentObject as IParagraph).Format.IsColumnBreakAfter)
					{
						WriteParagraphBreak(iDocumentObject as Paragraph, BreakType.ColumnBreak);
					}
				}
			}
			if (A_1)
			{
				chunkSink.__n4e07408562bedb8b60ce05c1().mis(true);
				GetActiveTarget().__n4e07408562bedb8b60ce05c1().mgx(StyleId);
			}
			iDocumentObject = A_0[i];
			if (iDocumentObject is IParagraph)
			{
				Paragraph paragraph = iDocumentObject as Paragraph;
				if (!paragraph.RemoveEmpty || paragraph.Text != string.Empty)
				{
					WriteParagraph2(iDocumentObject as IParagraph);
					// The last item has no following pass, so its page break is written here
					// instead. For example, with Count 3 and i 2, the test 3 == 2 + 1 holds.
					if (paragraph.Format.PageBreakAfter && A_0.Count == i + 1)
					{
						chunkSink.__n5feceb66ffc86f38d952786c(WordChunkType.ParagraphEnd);
						ChunkWriter.__n5feceb66ffc86f38d952786c(WordChunkType.PageBreak);
					}
				}
			}
			else if (iDocumentObject is ITable)
			{
				ExportTable(iDocumentObject as ITable);
			}
			else if (iDocumentObject is StructureDocumentTag)
			{
				// flag is true when the tag's content ends with a paragraph. That paragraph is
				// closed only if a sibling follows it.
				bool flag = WriteStructureTag(iDocumentObject as StructureDocumentTag, A_1);
				if (iDocumentObject.NextSibling != null && flag)
				{
					chunkSink.__n5feceb66ffc86f38d952786c(WordChunkType.ParagraphEnd);
				}
			}
		}
	}

	/// <summary>
	/// Runs the same loop as WriteRegion over the tag's content items. The result starts as whether
	/// the last item is a Paragraph. Each nested tag's result replaces it, and it is reset to false
	/// once an end marker has been written for that tag.
	/// </summary>
	private bool WriteStructureTag(StructureDocumentTag A_0, bool A_1)
	{
		ChunkSink chunkSink = null;
		BodyRegionCollection items = A_0.SDTContent.Items;
		bool endsWithParagraph = items.LastItem is Paragraph;
		IDocumentObject iDocumentObject = null;
		chunkSink = GetActiveTarget();
		for (int i = 0; i < items.Count; i++)
		{
			if (i != 0)
			{
				if (A_1)
				{
					GetActiveTarget().__n4e07408562bedb8b60ce05c1().mgx(StyleId);
				}
				if (iDocumentObject is IParagraph)
				{
					Paragraph previous = iDocumentObject as Paragraph;
					if (!previous.RemoveEmpty || previous.Text != string.Empty)
					{
						chunkSink.__n5feceb66ffc86f38d952786c(WordChunkType.ParagraphEnd);
					}
				}
				if (chunkSink is ChunkState && iDocumentObject is IParagraph)
				{
					if ((iDocumentObject as Paragraph).Format.PageBreakAfter)
					{
						WriteParagraphBreak(iDocumentObject as Paragraph, BreakType.PageBreak);
					}
					if ((iDocumentObject as IParagraph).Format.IsColumnBreakAfter)
					{
						WriteParagraphBreak(iDocumentObject as Paragraph, BreakType.ColumnBreak);
					}
				}
			}
			if (A_1)
			{
				chunkSink.__n4e07408562bedb8b60ce05c1().mis(true);
				GetActiveTarget().__n4e07408562bedb8b60ce05c1().mgx(StyleId);
			}
			iDocumentObject = items[i];
			if (iDocumentObject is IParagraph)
			{
				Paragraph paragraph = iDocumentObject as Paragraph;
				if (!paragraph.RemoveEmpty || paragraph.Text != string.Empty)
				{
					WriteParagraph2(iDocumentObject as IParagraph);
					if (paragraph.Format.PageBreakAfter && items.Count == i + 1)
					{
						chunkSink.__n5feceb66ffc86f38d952786c(WordChunkType.ParagraphEnd);
						ChunkWriter.__n5feceb66ffc86f38d952786c(WordChunkType.PageBreak);
					}
				}
			}
			else if (iDocumentObject is ITable)
			{
				ExportTable(iDocumentObject as ITable);
			}
			else if (iDocumentObject is StructureDocumentTag)
			{
				endsWithParagraph = WriteStructureTag(iDocumentObject as StructureDocumentTag, A_1);
				if (iDocumentObject.NextSibling != null && endsWithParagraph)
				{
					chunkSink.__n5feceb66ffc86f38d952786c(WordChunkType.ParagraphEnd);
					endsWithParagraph = false;
				}
			}
		}
		return endsWithParagraph;
	}

	/// <summary>
	/// When A_0 is set and the paragraph at A_2 holds only a cell-group BookmarkEnd, its name goes
	/// into bookmarkNames2 and the method returns true. Any other case returns false and records
	/// nothing.
	/// </summary>
	private bool CollectBookmarkName(bool A_0, ParagraphCollection A_1, int A_2)
	{
		if (!A_0)
		{
			return false;
		}
		IDocumentObject iDocumentObject = A_1[A_2];
		if (iDocumentObject is Paragraph)
		{
			Paragraph paragraph = iDocumentObject as Paragraph;
			if (paragraph.Items.Count == 1 && paragraph.Items[0] is BookmarkEnd && (paragraph.Items[0] as BookmarkEnd).IsCellGroupBkmk)
			{
				bookmarkNames2.Add((paragraph.Items[0] as BookmarkEnd).Name);
				return true;
			}
		}
		return false;
	}

	private void WriteParagraph2(IParagraph A_0)
	{
		// This is checked before any writing. When it holds and pictures are pending, the pictures
		// are written hidden between a start and end bookmark that share one name.
		bool flag = A_0 == GetLastParagraph();
		WriteParagraph(A_0);
		int j = A_0.Items.Count;
		for (int i = 0; i < j; i++)
		{
			ParagraphBase paragraphBase = A_0.Items[i];
			WriteInlineItem(paragraphBase, A_0);
		}
		if (flag && GetPictures().Count > 0)
		{
			WriteBookmarkStart(new BookmarkStart(document, "_MsoSelectedText"));
			HidePictures();
			WriteBookmarkEnd(new BookmarkEnd(document, "_MsoSelectedText"));
		}
		GetActiveTarget().__nd4735e3a265e16eee03f5971().eez().vhh();
	}

	private void HidePictures()
	{
		// Each picture's Hidden flag is set on the picture object itself before it is exported, so
		// the change stays on the document's pictures.
		int count = GetPictures().Count;
		for (int i = 0; i < count; i++)
		{
			DocPicture docPicture = GetPictures()[i];
			docPicture.PictureCharacterFormat.Hidden = true;
			ExportPicture(docPicture);
		}
	}

	private void WriteInlineItem(ParagraphBase A_0, IParagraph A_1)
	{
		TextRange textRange = A_0 as TextRange;
		// Form fields are tested before the general IField branch, so they never reach
		// ExportField.
		if (A_0 is FormField)
		{
			ExportFormField(A_0 as FormField);
			return;
		}
		// A field with ConvertedToText set falls through to the later branches, so it is exported
		// like any other item of its type.
		if (A_0 is IField && !(A_0 as Field).ConvertedToText)
		{
			ExportField(A_0 as Field);
			return;
		}
		if (textRange != null)
		{
			ExportTextRun(textRange);
		}
		else if (A_0 is DocPicture && (A_0 as DocPicture).ImageBytes != null)
		{
			ExportPicture(A_0 as DocPicture);
		}
		else if (A_0 is BookmarkStart)
		{
			WriteBookmarkStart(A_0 as BookmarkStart);
		}
		else if (A_0 is BookmarkEnd)
		{
			WriteBookmarkEnd(A_0 as BookmarkEnd);
		}
		else if (A_0 is Symbol)
		{
			WriteSymbol(A_0 as Symbol);
		}
		else if (A_0 is ITextBox)
		{
			WriteTextBox(A_0 as TextBox);
		}
		else if (A_0 is ShapeItem)
		{
			WriteShape(A_0 as ShapeItem);
		}
		else if (A_0 is FieldMark)
		{
			WriteFieldMark(A_0 as FieldMark);
		}
		else if (A_0 is Comment)
		{
			WriteComment2(A_0 as Comment);
		}
		else if (A_0 is Footnote)
		{
			WriteFootnote(A_0 as Footnote);
		}
		else if (A_0 is Break)
		{
			WriteBreak(A_0 as Break, A_1 as Paragraph);
		}
		else if (A_0 is WatermarkBase)
		{
			WriteWatermark(A_0 as WatermarkBase);
		}
		else if (A_0 is TableOfContent)
		{
			WriteTableOfContents(A_0 as TableOfContent);
		}
		else if (A_0 is CommentMark)
		{
			WriteCommentMark(A_0 as CommentMark);
		}
		else if (A_0 is DocOleObject)
		{
			BuildOleFieldValue(A_0 as DocOleObject);
		}
		else if (A_0 is StructureDocumentTagInline)
		{
			// Inline tag content is exported recursively, using the same owning paragraph.
			ParagraphItemCollection items = (A_0 as StructureDocumentTagInline).SDTContent.Items;
			for (int i = 0; i < items.Count; i++)
			{
				WriteInlineItem(items[i], A_1);
			}
		}
	}

	private void WriteEscher()
	{
		DocumentDrawings escher = document.Escher;
		// When document.Escher is null, nothing is written.
		if (escher != null)
		{
			((PictureWriterBase)activeTarget).__n5feceb66ffc86f38d952786c(escher);
		}
	}

	private void AddEmptyHeaderParagraphs()
	{
		// A document with no sections gets one added, so the loop below always has at least one
		// section to fill.
		if (document.Sections.Count == 0)
		{
			document.AddSection();
		}
		IEnumerator enumerator = document.Sections.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				Section current = (Section)enumerator.Current;
				// The six header and footer slots are indexed 0 to 5. Each slot with no child
				// objects gets one blank Paragraph.
				for (int i = 0; i < 6; i++)
				{
					if (current.HeadersFooters[i].ChildObjects.Count == 0)
					{
						Paragraph item = new Paragraph(document);
						current.HeadersFooters[i].ChildObjects.Add(item);
					}
				}
			}
		}
		finally
		{
			// Disposes the enumerator when it implements IDisposable, as a foreach loop would.
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
	}
}
