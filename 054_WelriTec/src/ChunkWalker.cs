/*
 * Walks a document's chunk stream and hands each chunk to abstract hooks that a subclass
 * implements. Walk keeps the chunk in currentChunk and wraps WalkDocument between two calls on it.
 * WalkDocument calls BeginDocument, walks the footnote, annotation and endnote subdocuments in
 * that order, and calls BeginMainText. It then repeats ReadChunk and VisitBodyChunk until the
 * chunk's kind is DocumentEnd, and finishes with EndDocument. VisitBodyChunk handles section ends,
 * page and column breaks, and footnote and annotation references itself, and passes other types to
 * VisitChunk; after every dispatch, position is refreshed from the chunk.
 */
using System;
using WelriTec.Core;
using WelriTec.Documents;

[CLSCompliant(false)]
internal abstract class ChunkWalker
{
	protected abstract void EndDocument(DocumentChunk chunk);

	protected abstract void VisitSubdocument(SubdocumentReader reader, int index);

	/// <summary>
	/// Called three times by WalkDocument before BeginMainText, once each for Footnote, Annotation
	/// and Endnote.
	/// </summary>
	protected abstract void WalkSubdocument(IWordChunk chunk, WordSubdocument subdocument);

	/// <summary>
	/// Called once before each body dispatch; the main loop only ends when the chunk's Kind reports
	/// DocumentEnd, so an implementation has to move the chunk forward.
	/// </summary>
	protected abstract void ReadChunk(IWordChunk chunk);

	protected abstract void VisitDocumentChunk(DocumentChunk chunk);

	protected abstract void VisitBreak(DocumentChunk chunk, BreakType breakType);

	protected abstract void VisitSectionEnd(DocumentChunk chunk);

	protected abstract void VisitFieldStart(IWordChunk chunk);

	protected abstract void VisitTable(IWordChunk chunk);

	protected abstract void VisitTableRow(IWordChunk chunk);

	protected abstract void VisitTableCell(IWordChunk chunk);

	protected abstract void VisitImage(IWordChunk chunk);

	protected abstract void VisitParagraphEnd(IWordChunk chunk);

	protected abstract void VisitText(IWordChunk chunk);

	protected abstract void BeginDocument(DocumentChunk chunk);

	protected abstract void VisitLineBreak(IWordChunk chunk);

	protected abstract void VisitShape(IWordChunk chunk);

	protected abstract void VisitTable(IWordChunk chunk, TableInfo tableInfo);

	protected abstract void VisitShape(IWordChunk chunk, ShapeInfo shapeInfo);

	protected abstract void BeginMainText(DocumentChunk chunk);

	protected abstract void VisitSymbol(IWordChunk chunk);

	protected abstract void VisitFieldEnd(IWordChunk chunk);

	protected abstract void VisitPageNumber(IWordChunk chunk);

	protected abstract void VisitSpecialChunk(IWordChunk chunk);

	protected abstract void VisitAnnotationReference(DocumentChunk chunk);

	protected abstract void VisitInlineChunk(IWordChunk chunk);

	protected abstract void VisitFootnoteReference(DocumentChunk chunk);

	protected abstract void VisitFootnote(IWordChunk chunk);

	internal ChunkWalker()
	{
	}

	protected void Walk(DocumentChunk chunk)
	{
		currentChunk = chunk;
		currentChunk.__nd4735e3a265e16eee03f5971(null);
		WalkDocument(currentChunk);
		currentChunk.__nc2356069e9d1e79ca9243781();
	}

	protected virtual void WalkDocument(DocumentChunk chunk)
	{
		BeginDocument(chunk);
		WalkSubdocument(chunk, WordSubdocument.Footnote);
		WalkSubdocument(chunk, WordSubdocument.Annotation);
		WalkSubdocument(chunk, WordSubdocument.Endnote);
		BeginMainText(chunk);
		((object)chunk as CompoundDocumentFile).Release();
		// Gives position its starting value before the first body chunk is read.
		position = chunk.__n19581e27de7ced00ff1ce50b();
		while (chunk.Kind() != WordChunkType.DocumentEnd)
		{
			ReadChunk(chunk);
			VisitBodyChunk(chunk);
		}
		EndDocument(chunk);
	}

	protected virtual void VisitBodyChunk(IWordChunk chunk)
	{
		DocumentChunk documentChunk = chunk as DocumentChunk;
		WordChunkType chunkType = documentChunk.__n4e07408562bedb8b60ce05c1();
		switch (chunkType)
		{
		case WordChunkType.SectionEnd:
			VisitSectionEnd(documentChunk);
			break;
		case WordChunkType.PageBreak:
			VisitBreak(documentChunk, BreakType.PageBreak);
			break;
		case WordChunkType.ColumnBreak:
			VisitBreak(documentChunk, BreakType.ColumnBreak);
			break;
		case WordChunkType.Footnote:
			VisitFootnoteReference(documentChunk);
			break;
		case WordChunkType.Annotation:
			VisitAnnotationReference(documentChunk);
			break;
		default:
			VisitChunk(documentChunk);
			// Returns rather than breaks so the position update below is skipped, since VisitChunk
			// already sets position itself.
			return;
		}
		position = documentChunk.__n19581e27de7ced00ff1ce50b();
	}

	protected virtual void VisitChunk(IWordChunk chunk)
	{
		DocumentChunk documentChunk;
		switch (chunk.__n4e07408562bedb8b60ce05c1())
		{
		case WordChunkType.Text:
			documentChunk = chunk as DocumentChunk;
			// A text chunk that is a DocumentChunk and passes either check goes to
			// VisitFootnoteReference instead of VisitText; every other text chunk goes to
			// VisitText.
			if (documentChunk != null && (documentChunk.__n4ec9599fc203d176a301536c() || documentChunk.__n4523540f1504cd17100c4835()))
			{
				VisitFootnoteReference(documentChunk);
			}
			else
			{
				VisitText(chunk);
			}
			break;
		case WordChunkType.ParagraphEnd:
			VisitParagraphEnd(chunk);
			break;
		case WordChunkType.Image:
			VisitImage(chunk);
			break;
		case WordChunkType.Shape:
			VisitShape(chunk);
			break;
		case WordChunkType.Table:
			VisitTable(chunk);
			break;
		case WordChunkType.TableRow:
			VisitTableRow(chunk);
			break;
		case WordChunkType.TableCell:
			VisitTableCell(chunk);
			break;
		case WordChunkType.Footnote:
			// A footnote chunk of any other type reaches no hook, though position is still updated
			// below.
			if (chunk is FootnoteReader || chunk is EndnoteSource)
			{
				VisitFootnote(chunk);
			}
			break;
		case WordChunkType.FieldBeginMark:
			VisitFieldStart(chunk);
			break;
		case WordChunkType.FieldEndMark:
			VisitFieldEnd(chunk);
			break;
		case WordChunkType.LineBreak:
			VisitLineBreak(chunk);
			break;
		case WordChunkType.Symbol:
			documentChunk = chunk as DocumentChunk;
			// Same routing as for text: a DocumentChunk passing either check becomes a footnote
			// reference, not a symbol.
			if (documentChunk != null && (documentChunk.__n4ec9599fc203d176a301536c() || documentChunk.__n4523540f1504cd17100c4835()))
			{
				VisitFootnoteReference(documentChunk);
			}
			else
			{
				VisitSymbol(chunk);
			}
			break;
		case WordChunkType.CurrentPageNumber:
			VisitPageNumber(chunk);
			break;
		// Unlisted kinds are skipped without a hook call, but position is still updated.
		default:
			break;
		}
		position = chunk.__n19581e27de7ced00ff1ce50b();
	}

	protected DocumentChunk currentChunk;

	protected IDocumentHost chunkContext;

	/// <summary>
	/// The value recorded after the most recent dispatch, starting with the one read in
	/// WalkDocument.
	/// </summary>
	protected int position;
}
