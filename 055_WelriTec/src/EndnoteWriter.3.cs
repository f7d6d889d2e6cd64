/*
 * Writes the endnote subdocument and records positions in the endnote position table. The start
 * marker adds the current position. The end marker adds the current position and the position
 * three beyond it, then writes a paragraph mark. Advance moves the endnote counter forward.
 */
using System;
using WelriTec.Core;

[CLSCompliant(false)]
internal class EndnoteWriter : SubdocumentWriter
{
	internal EndnoteWriter(WordDocumentWriter writer)
		: base(writer)
	{
		subdocument = WordSubdocument.Endnote;
	}

	public override void WriteStartMarker()
	{
		WordContext.Tables().EndnotePositions().Add(WordContext.CurrentPosition().EndnotePosition());
	}

	public override void WriteEndMarker()
	{
		WordContext.Tables().EndnotePositions().Add(WordContext.CurrentPosition().EndnotePosition());
		WordContext.Tables().EndnotePositions().Add(WordContext.CurrentPosition().EndnotePosition() + 3);
		WriteCharacter('\r');
	}

	protected override void Advance(int count)
	{
		ChunkPosition position = WordContext.CurrentPosition();
		position.SetEndnotePosition(position.EndnotePosition() + count);
	}
}
