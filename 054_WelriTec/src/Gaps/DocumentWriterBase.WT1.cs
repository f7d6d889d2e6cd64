// Base of the .doc text import (SubdocumentWriters and its subdocument writers), written from its callers.
using System;
using WelriTec.Core;

/// <summary>
/// Holds the document being built and the points where a body reader hands chunks to the writer
/// (the end of a body, comments, notes, text boxes, shapes, pictures, finished paragraphs). The
/// reader that walks a chunk stream into a body, <c>nae(DocumentChunkReader, Body)</c>, and the
/// character and paragraph format appliers it uses stand in no folder yet.
/// </summary>
internal abstract class DocumentWriterBase
{
	// The document being built; set first by ConvertDocument and WriteWithDocument.
	protected WelriTec.Document mzz;

	// False until the body reader has started a paragraph of the current body.
	protected bool paragraphStarted;

	protected void nae(WelriTec.Document document)
	{
		this.mzz = document;
	}

	/// <summary>
	/// True when the chunk ends the body being read; the end of the document ends every body.
	/// </summary>
	protected virtual bool IsSectionEnd(DocumentChunkReader chunk, WordChunkType chunkType)
	{
		return chunkType == WordChunkType.DocumentEnd;
	}

	// The main text adds the comment met at an annotation reference; a subdocument adds none.
	protected virtual void WriteComments(DocumentChunkReader chunk)
	{
	}

	// The main text adds the footnote or endnote met at a note reference; a subdocument adds none.
	protected virtual void WriteFootnotes(DocumentChunkReader chunk)
	{
	}

	protected virtual void SkipChunk(DocumentChunkReader chunk)
	{
	}

	protected virtual void WriteTextBox(DocumentChunkReader chunk, ShapeProperties2 properties)
	{
	}

	protected virtual void WritePictureBody(PartBase part, WelriTec.Fields.DocPicture picture)
	{
	}

	protected virtual void WriteShape(int shapeIndex, ShapeItem shape)
	{
	}

	protected virtual void WriteParagraph(DocumentChunkReader chunk, WelriTec.Documents.Paragraph paragraph)
	{
	}

	/// <summary>
	/// True when the chunk was a watermark and has been applied to the document; only header
	/// stories carry the watermark.
	/// </summary>
	protected virtual bool CanWrite(DocumentChunkReader chunk)
	{
		return false;
	}
}
