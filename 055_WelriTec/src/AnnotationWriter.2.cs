/*
 * Writes the annotation subdocument and records character positions in the annotation position
 * table held by WordContext. The start marker records one position. The end marker records two
 * positions and then writes a paragraph mark. Advance moves the annotation counter forward.
 */
using System;
using WelriTec.Core;

[CLSCompliant(false)]
internal class AnnotationWriter : SubdocumentWriter
{
	internal AnnotationWriter(WordDocumentWriter writer)
		: base(writer)
	{
		subdocument = WordSubdocument.Annotation;
	}

	public override void WriteEndMarker()
	{
		WordContext.Tables().AnnotationPositions().Add(WordContext.CurrentPosition().AnnotationPosition());
		// Both entries are read before the carriage return is written, so a current position of 10
		// gives the entries 10 and 13.
		WordContext.Tables().AnnotationPositions().Add(WordContext.CurrentPosition().AnnotationPosition() + 3);
		WriteCharacter('\r');
	}

	public override void WriteStartMarker()
	{
		WordContext.Tables().AnnotationPositions().Add(WordContext.CurrentPosition().AnnotationPosition());
		WriteChunk(WordChunkType.Annotation);
	}

	protected override void Advance(int count)
	{
		ChunkPosition position = WordContext.CurrentPosition();
		position.SetAnnotationPosition(position.AnnotationPosition() + count);
	}
}
