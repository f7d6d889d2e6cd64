using System;
using System.IO;
using WelriTec.Collections;
using WelriTec.Core;
using WelriTec.Documents;

internal abstract class NamedStream : Stream
{
	private string name;

	public NamedStream(string A_0)
	{
		name = A_0;
	}

	public virtual void CopyTo(NamedStream target)
	{
		if (target == null)
		{
			throw new ArgumentNullException(ColumnCollection.b("", 17));
		}
		byte[] array = new byte[32768];
		long position = Position;
		int num;
		while ((num = Read(array, 0, 32768)) > 0)
		{
			target.Write(array, 0, num);
		}
	}

	public string Name
	{
		get
		{
			return name;
		}
		protected set
		{
			name = value;
		}
	}
}
#if WELRITEC_13_UNUSED_VISITOR // DocumentVisitor (the .doc chunk visitor over ChunkReaderBase/ChunkBase, declared nowhere), ElementHolderBase, ElementHolder: nothing built derives from, makes or names them; the classes deriving from a DocumentVisitor (RouteBuilder, SceneVisitor, ...) are out and mean other visitors
[CLSCompliant(false)]
internal abstract class DocumentVisitor
{
	protected DocumentChunk currentChunk;

	protected IDocumentPropertiesHolder context;

	protected int chunkOffset;

	protected abstract void VisitDocumentEnd(DocumentChunk chunk);

	protected abstract void VisitChunk(ChunkBase chunk, int index);

	protected abstract void VisitSubdocument(ChunkReaderBase reader, WordSubdocument subdocument);

	protected abstract void BeginChunk(ChunkReaderBase reader);

	protected abstract void VisitSectionBreak(DocumentChunk chunk);

	protected abstract void VisitBreak(DocumentChunk chunk, BreakType breakType);

	protected abstract void VisitSectionEnd(DocumentChunk chunk);

	protected abstract void VisitFieldBegin(ChunkReaderBase reader);

	protected abstract void VisitTable(ChunkReaderBase reader);

	protected abstract void VisitTableRow(ChunkReaderBase reader);

	protected abstract void VisitTableCell(ChunkReaderBase reader);

	protected abstract void VisitImage(ChunkReaderBase reader);

	protected abstract void VisitParagraphEnd(ChunkReaderBase reader);

	protected abstract void VisitUnknownSpan(ChunkReaderBase reader);

	protected abstract void BeginDocument(DocumentChunk chunk);

	protected abstract void VisitLineBreak(ChunkReaderBase reader);

	protected abstract void VisitShape(ChunkReaderBase reader);

	protected abstract void VisitElement(ChunkReaderBase reader, ElementHolder holder);

	protected abstract void VisitPicture(ChunkReaderBase reader, PictureShape2 picture);

	protected abstract void VisitChunkContent(DocumentChunk chunk);

	protected abstract void VisitSpecialChar(ChunkReaderBase reader);

	protected abstract void VisitFootnoteNode(ChunkReaderBase reader);

	protected abstract void VisitPageNumber(ChunkReaderBase reader);

	protected abstract void VisitSectionStart(ChunkReaderBase reader);

	protected abstract void VisitAnnotation(DocumentChunk chunk);

	protected abstract void VisitSymbol(ChunkReaderBase reader);

	protected abstract void VisitFootnote(DocumentChunk chunk);

	protected abstract void VisitNoteReference(ChunkReaderBase reader);

	internal DocumentVisitor()
	{
	}

	protected void ProcessDocument(DocumentChunk chunk)
	{
		currentChunk = chunk;
		currentChunk.Save(null);
		VisitDocument(currentChunk);
		currentChunk.Flush();
	}

	protected virtual void VisitDocument(DocumentChunk chunk)
	{
		BeginDocument(chunk);
		VisitSubdocument((ChunkReaderBase)chunk, WordSubdocument.Footnote);
		VisitSubdocument((ChunkReaderBase)chunk, WordSubdocument.Annotation);
		VisitSubdocument((ChunkReaderBase)chunk, WordSubdocument.Endnote);
		VisitChunkContent(chunk);
		(chunk as DocumentWriter).RestorePosition();
		chunkOffset = chunk.GetCurrentOffset();
		while (chunk.ReadChunkType() != WordChunkType.DocumentEnd)
		{
			BeginChunk((ChunkReaderBase)chunk);
			ProcessChunkType((ChunkReaderBase)chunk);
		}
		VisitDocumentEnd(chunk);
	}

	protected virtual void ProcessChunkType(ChunkReaderBase reader)
	{
		DocumentChunk obj = reader as DocumentChunk;
		switch (obj.GetChunkType())
		{
		case WordChunkType.SectionEnd:
			VisitSectionEnd(obj);
			break;
		case WordChunkType.PageBreak:
			VisitBreak(obj, BreakType.PageBreak);
			break;
		case WordChunkType.ColumnBreak:
			VisitBreak(obj, BreakType.ColumnBreak);
			break;
		case WordChunkType.Annotation:
			VisitAnnotation(obj);
			break;
		case WordChunkType.Footnote:
			VisitFootnote(obj);
			break;
		default:
			ProcessChunk((ChunkReaderBase)obj);
			return;
		}
		chunkOffset = obj.GetCurrentOffset();
	}

	protected virtual void ProcessChunk(ChunkReaderBase reader)
	{
		DocumentChunk textChunk = null;
		DocumentChunk symbolChunk = null;
		switch (reader.GetChunkType())
		{
		case WordChunkType.Text:
			if (reader is DocumentChunk)
			{
				textChunk = reader as DocumentChunk;
				if (textChunk.ShouldSkipTextEnd())
				{
					VisitFootnote(textChunk);
				}
				else if (textChunk.ShouldSkipTextStart())
				{
					VisitFootnote(textChunk);
				}
				else
				{
					VisitUnknownSpan(reader);
				}
			}
			else
			{
				VisitUnknownSpan(reader);
			}
			break;
		case WordChunkType.ParagraphEnd:
			VisitParagraphEnd(reader);
			break;
		case WordChunkType.Image:
			VisitImage(reader);
			break;
		case WordChunkType.Shape:
			VisitShape(reader);
			break;
		case WordChunkType.Table:
			VisitTable(reader);
			break;
		case WordChunkType.TableRow:
			VisitTableRow(reader);
			break;
		case WordChunkType.TableCell:
			VisitTableCell(reader);
			break;
		case WordChunkType.Footnote:
			if (reader is FootnoteChunkReader)
			{
				VisitNoteReference(reader);
			}
			else if (reader is AnnotationReader)
			{
				VisitNoteReference(reader);
			}
			break;
		case WordChunkType.FieldBeginMark:
			VisitFieldBegin(reader);
			break;
		case WordChunkType.FieldEndMark:
			VisitFootnoteNode(reader);
			break;
		case WordChunkType.LineBreak:
			VisitLineBreak(reader);
			break;
		case WordChunkType.Symbol:
			if (reader is DocumentChunk)
			{
				symbolChunk = reader as DocumentChunk;
				if (symbolChunk.ShouldSkipTextEnd())
				{
					VisitFootnote(symbolChunk);
				}
				else if (symbolChunk.ShouldSkipTextStart())
				{
					VisitFootnote(symbolChunk);
				}
				else
				{
					VisitSpecialChar(reader);
				}
			}
			else
			{
				VisitSpecialChar(reader);
			}
			break;
		case WordChunkType.CurrentPageNumber:
			VisitPageNumber(reader);
			break;
		}
		chunkOffset = reader.GetCurrentOffset();
	}
}
[CLSCompliant(false)]
internal class ElementHolderBase
{
	protected ElementBase element;

	internal ElementHolderBase()
	{
		InitElement();
	}

	protected internal virtual void InitElement()
	{
		throw new NotImplementedException(ColumnCollection.b("", 5));
	}

	internal ElementBase Element
	{
		get
		{
			return element;
		}
	}
}
[CLSCompliant(false)]
internal class ElementHolder : ElementHolderBase
{
	internal ElementHolder()
	{
	}

	protected internal override void InitElement()
	{
		element = new StyleElement();
	}

	internal StyleElement Style
	{
		get
		{
			return Element as StyleElement;
		}
	}
}
#endif
internal abstract class StoredRecord : RecordBase3
{
	private int index;

	private bool isComplete;

	internal abstract void Load(Stream A_0);

	internal abstract StoredRecord Clone();

	internal int Index
	{
		get
		{
			return index;
		}
		set
		{
			index = value;
		}
	}

	internal bool IsComplete
	{
		get
		{
			return isComplete;
		}
	}

	internal StoredRecord(int A_0, bool A_1)
	{
		index = A_0;
		isComplete = A_1;
	}
}
