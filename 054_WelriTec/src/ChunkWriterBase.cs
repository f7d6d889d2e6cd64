/// <summary>
/// Drives a writer subclass through a chunk source by mapping each chunk type onto an abstract
/// write hook. ProcessChunk prepares the source, runs ProcessDocumentChunks and then calls Done.
/// The document pass writes the start, the footnote, annotation and endnote subdocuments and the
/// footnotes. It then loops over sections until the source reports DocumentEnd, and finally calls
/// StartDocument. Each section step either handles a section-level chunk or falls through to
/// ProcessBodyChunks, and currentOffset is refreshed from the source after every step.
/// </summary>
[System.CLSCompliant(false)]
internal abstract class ChunkWriterBase
{
	/// <summary>
	/// currentChunk is the source set by ProcessChunk; currentOffset holds the source offset
	/// recorded after the most recent dispatched step, for subclasses to read.
	/// </summary>
	protected ChunkSource currentChunk;
	protected ChunkState currentState;
	protected int currentOffset;
	protected abstract void StartDocument(ChunkSource source);
	protected abstract void WriteText(ChunkIteratorBase iterator, int offset);
	protected abstract void WriteSubdocument(PropertyContainer container, WelriTec.Core.WordSubdocument subdocument);
	protected abstract void WriteSectionBreak(PropertyContainer container);
	protected abstract void WriteDocumentEnd(ChunkSource source);
	protected abstract void WriteBreak(ChunkSource source, WelriTec.Documents.BreakType breakType);
	protected abstract void WriteSectionEnd(ChunkSource source);
	protected abstract void WriteFieldBegin(PropertyContainer container);
	protected abstract void WriteParagraphEnd(PropertyContainer container);
	protected abstract void WriteTableEnd(PropertyContainer container);
	protected abstract void WriteTableCell(PropertyContainer container);
	protected abstract void WriteImage(PropertyContainer container);
	protected abstract void WriteParagraphMark(PropertyContainer container);
	protected abstract void WriteTextRun(PropertyContainer container);
	protected abstract void WriteDocumentStart(ChunkSource source);
	protected abstract void WriteOffset(PropertyContainer container);
	protected abstract void WriteShape(PropertyContainer container);
	protected abstract void WriteStyle(PropertyContainer container, StyleSource styles);
	protected abstract void WriteTable(PropertyContainer container, TableSource table);
	protected abstract void WriteFootnotes(ChunkSource source);
	protected abstract void WriteColumnBreak(PropertyContainer container);
	protected abstract void StartChunkSubdocument(PropertyContainer container);
	protected abstract void WriteSubdocumentChunks(PropertyContainer container);
	protected abstract void WriteAnnotation(PropertyContainer container);
	protected abstract void WriteImages(ChunkSource source);
	protected abstract void WriteSymbol(PropertyContainer container);
	protected abstract void WriteParagraphs(ChunkSource source);
	protected abstract void WriteFootnote(PropertyContainer container);
	internal ChunkWriterBase()
	{
	}
	protected void ProcessChunk(ChunkSource parent)
	{
		currentChunk = parent;
		// Prepare must run before any hook reads the source, and Done only after the whole
		// document pass has returned.
		currentChunk.Prepare(null);
		ProcessDocumentChunks(currentChunk);
		currentChunk.Done();
	}
	protected virtual void ProcessDocumentChunks(ChunkSource parent)
	{
		WriteDocumentStart(parent);
		WriteSubdocument(parent, WelriTec.Core.WordSubdocument.Footnote);
		WriteSubdocument(parent, WelriTec.Core.WordSubdocument.Annotation);
		WriteSubdocument(parent, WelriTec.Core.WordSubdocument.Endnote);
		WriteFootnotes(parent);
		(parent as DocumentContext).Update();
		currentOffset = parent.GetCurrentOffset();
		// Each pass writes a section break and then dispatches one chunk; GetNextChunkType is
		// checked before every pass and the loop stops when it returns DocumentEnd.
		while (parent.GetNextChunkType() != WelriTec.Core.WordChunkType.DocumentEnd)
		{
			WriteSectionBreak(parent);
			ProcessSectionChunks(parent);
		}
		StartDocument(parent);
	}
	protected virtual void ProcessSectionChunks(PropertyContainer container)
	{
		ChunkSource source = container as ChunkSource;
		WelriTec.Core.WordChunkType chunkType = source.GetCurrentChunkType();
		// SectionEnd, PageBreak and ColumnBreak are handled at section level, the two breaks
		// through the one WriteBreak hook with a BreakType.
		switch (chunkType)
		{
			case WelriTec.Core.WordChunkType.SectionEnd:
				WriteSectionEnd(source);
				break;

			case WelriTec.Core.WordChunkType.PageBreak:
				WriteBreak(source, WelriTec.Documents.BreakType.PageBreak);
				break;

			case WelriTec.Core.WordChunkType.ColumnBreak:
				WriteBreak(source, WelriTec.Documents.BreakType.ColumnBreak);
				break;

			default:
				// Footnote chunks go to WriteParagraphs and Annotation chunks to WriteImages;
				// every other type is passed on as body content.
				if (chunkType == WelriTec.Core.WordChunkType.Footnote)
				{
					WriteParagraphs(source);
				}
				else if (chunkType == WelriTec.Core.WordChunkType.Annotation)
				{
					WriteImages(source);
				}
				else
				{
					ProcessBodyChunks(source);
					// Returning early skips the offset update below, since ProcessBodyChunks
					// records currentOffset itself.
					return;
				}
				break;
		}
		currentOffset = source.GetCurrentOffset();
	}
	protected virtual void ProcessBodyChunks(PropertyContainer container)
	{
		// Chunk types not listed here dispatch no hook, but currentOffset is still refreshed at
		// the end.
		switch (container.GetCurrentChunkType())
		{
			case WelriTec.Core.WordChunkType.Text:
			{
				ChunkSource textSource = container as ChunkSource;
				// Text is written as whole paragraphs when the source has paragraphs or one is
				// open, and as a bare run otherwise, including when the container is not a
				// ChunkSource.
				if (textSource != null && (textSource.HasParagraphs() || textSource.IsParagraphOpen()))
				{
					WriteParagraphs(textSource);
				}
				else
				{
					WriteTextRun(container);
				}
				break;
			}

			case WelriTec.Core.WordChunkType.ParagraphEnd:
				WriteParagraphMark(container);
				break;

			case WelriTec.Core.WordChunkType.Image:
				WriteImage(container);
				break;

			case WelriTec.Core.WordChunkType.Shape:
				WriteShape(container);
				break;

			case WelriTec.Core.WordChunkType.Table:
				WriteParagraphEnd(container);
				break;

			case WelriTec.Core.WordChunkType.TableRow:
				WriteTableEnd(container);
				break;

			case WelriTec.Core.WordChunkType.TableCell:
				WriteTableCell(container);
				break;

			case WelriTec.Core.WordChunkType.Footnote:
				// Footnote chunks reach WriteFootnote only from a footnote or endnote iterator;
				// from any other container they are dropped.
				if (container is FootnoteChunkIterator || container is EndnoteChunkIterator)
				{
					WriteFootnote(container);
				}
				break;

			case WelriTec.Core.WordChunkType.FieldBeginMark:
				WriteFieldBegin(container);
				break;

			case WelriTec.Core.WordChunkType.FieldEndMark:
				StartChunkSubdocument(container);
				break;

			case WelriTec.Core.WordChunkType.LineBreak:
				WriteOffset(container);
				break;

			case WelriTec.Core.WordChunkType.Symbol:
			{
				ChunkSource symbolSource = container as ChunkSource;
				// Symbols follow the same paragraph test as text, falling back to
				// WriteColumnBreak.
				if (symbolSource != null && (symbolSource.HasParagraphs() || symbolSource.IsParagraphOpen()))
				{
					WriteParagraphs(symbolSource);
				}
				else
				{
					WriteColumnBreak(container);
				}
				break;
			}

			case WelriTec.Core.WordChunkType.CurrentPageNumber:
				WriteSubdocumentChunks(container);
				break;
		}
		currentOffset = container.GetCurrentOffset();
	}
}
